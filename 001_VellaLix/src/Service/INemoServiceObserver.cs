/*
 * Defines the one callback contract the service layer reports back through: an implementer must
 * supply every member of the six inherited callback interfaces plus the SDK event members declared
 * here. The inline comments group the events into call, recording, content, video, audio and
 * device sections. Most members take a single managed info object. Some pass bare values such as a
 * call index, flags or strings, and several take no arguments at all.
 */
using System;
using System.Collections.Generic;
using VellaLix.Module.DataCenter;
using VellaLix.Module.Log;
using VellaLix.Module.RestAPI;
using VellaLix.Module.WebSocket;
using WinXYSDK;

namespace VellaLix.Service
{
    /// <summary>
    /// What the service reports to its caller: the REST, log-upload, local-store and web-socket
    /// results (the base interfaces, raised by RestAPI, LogUploader, DatabaseMgr and the three
    /// web-socket managers, which all get this observer), and the media SDK events that
    /// NemoServiceImpl passes on (the members below, with the arguments it passes).
    /// </summary>
    public interface INemoServiceObserver : IRestAPICallBacks, ILogUploaderCallbacks, IDatabaseMgrCallbacks,
        IAccessMgrCallbacks, IWhiteboardMgrCallbacks, IAnnotationMgrCallbacks
    {
        // call
        void onCallStateUpdated(CallStateChangedInfoManaged info);
        void onCallException(CallExceptionInfoManaged info);
        void onCallInvitation(IncomingCallInfoManaged info);
        void onConfCall(IncomingCallInfoManaged info);
        void onCallReplace(CallReplaceInfoManaged info);
        void onCallEventReport(CallEventReportInfoManaged info);
        /// <summary>
        /// The name starts with a capital O, unlike most members, so an implementing method has to
        /// match that exact casing.
        /// </summary>
        void OnNeedChangeCallMode(CallModeInfoManaged info);
        void onInformation(int callIndex, string information);
        void onHoldMedia(int callIndex, bool onHold);
        void onLiveStatusNotification(int callIndex, bool isStart, string uri);
        void onConfereeStateChanged(ConfereeStateInfoManaged info);
        void onConfMgmtStateChanged(ConfMgmtInfoManaged info);
        void onIMNotification(IMNotificationManaged info);
        void onBroadcastRecv(string info);
        void onInspectionInfoChange(InspectionInfoManaged info);
        void onAiFaceRecv(AIParamManaged info);
        void onInOutReminder(InOutReminderManaged inOutObj);
        /// <summary>
        /// The outcome arrives as a string error code, not as a number or a flag.
        /// </summary>
        void onSocksProxyValidateCompleted(string errorCode);
        void onNetworkIndicatorLevel(int level);
        /// <summary>
        /// Takes no arguments; the call itself is the whole report.
        /// </summary>
        void onUdpBlockReport();

        // recording
        void onOperateRecordAck(string ackData);
        void onRecordingStateChanged(RecordStateChangedManaged info);
        void onRecordingStateNotification(RecordStateNotifyManaged info);

        // content, whiteboard, annotation
        void onDualStreamStateChanged(int callIndex, DualStreamStateManaged state, DualStreamModeManaged mode, string reason);
        void onWhiteboardStateChanged(WhiteboardStateInfoManaged info);
        void onAnnotationStateChanged(AnnotationStateInfoManaged info);
        /// <summary>
        /// Like OnNeedChangeCallMode, the name starts with a capital O. The three flags are
        /// separate parameters, so more than one can be true in the same call.
        /// </summary>
        void OnAppWindowCaptureState(bool isClosed, bool isOccluded, bool isPaused);

        // video and layout
        void onVideoStreamChanged(LayoutChangedInfoManaged info);
        void onVideoStreamInfo(VideoStreamInfoManagedAnnotation info);
        void onRosterChanged(RosterInfoManaged rosterInfo);
        void onVideoSourceRequested(VideoStreamRequestInfoManaged info);
        void onVideoSourceReleased(SourceIDInfoManaged info);
        void onVideoInputException(VideoExceptionInfoManaged info);
        /// <summary>
        /// One callback reports both conditions, so a handler should test each flag on its own.
        /// </summary>
        void onVideoInputAbnormalDetected(bool bFrozen, bool bPureColor);
        void onVideoCaptureEvent(VideoCaptureDevEventManaged evt, VideoCaptureDevEventParamManaged param);
        void onSurveillanceLayoutInfoChanged(string layoutStr);
        void onExStreamStateChanged(ExStreamStateManaged info);
        void onExStreamVideoReceived(ExStreamVideoInfoManaged info);
        void onExStreamVideoRemoved(ExStreamVideoInfoManaged info);
        void onMediaFileEvent(MediaFileEventArgMananged arg);

        // audio
        void onAudioSourceRequested(SourceIDInfoManaged info);
        void onAudioSourceReleased(SourceIDInfoManaged info);
        void onAudioVolumeChanged(AudioDeviceTypeManaged type, bool changedBySelf);
        void onHowlingDetected(bool detected);
        void onMicClippingDetected();
        void onMicArrayBestMicChanged(MicArrayBestMicInfoManaged info);
        void onMicConnectionStatusChanged(MicConnectionStatusManaged statusParam);
        /// <summary>
        /// The audio block comes as a raw pointer with dataLen and format fields rather than as a
        /// managed array. To read it as an array, an implementation has to copy from dataPtr, for
        /// example with Marshal.Copy.
        /// </summary>
        void onMicDataByAEReady(bool isFloat, uint samplesPerSec, uint numChannels, uint bitsPerSample,
            uint containerSize, ulong timeStamp, IntPtr dataPtr, uint dataLen);
        void onCurrentSpeakers(IList<SpeakersInfoPutManaged> speakersList);

        // devices and camera
        void onMediaDeviceChanged(MediaDevEventParamManaged evtParam);
        void onMediaDeviceError(MediaDevErrorParamManaged errParam);
        void onCameraCardHasContent(bool hasContent);
        void onStartMotor(CameraOperateManaged info);
        /// <summary>
        /// Unlike onStartMotor, these stop events carry no data.
        /// </summary>
        void onStopMotor();
        void onStopTiltCamera();
        void onStopZoom();
    }
}
