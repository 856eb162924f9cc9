// Stand-in for the native media SDK (WinXYSDK): the events the SDK raises to its host (NemoServiceImpl implements
// them). The stand-in raises them on its own callback thread, in the order they happen.
using System;
using System.Collections.Generic;

namespace WinXYSDK
{
    public interface IWinXYSDKCallbacks
    {
        /// <summary>Signalling the SDK wants sent to the access server.</summary>
        void onCallMsgSendRequest(byte[] info, bool isSurv);
        void onCallException(CallExceptionInfoManaged info);
        void onCallStateUpdated(CallStateChangedInfoManaged info);
        void onOperateRecordAck(string ackData);
        void onRecordingStateChanged(RecordStateChangedManaged info);
        void onRecordingStateNotification(RecordStateNotifyManaged info);
        void onIMNotification(IMNotificationManaged info);
        void onCallInvitation(IncomingCallInfoManaged info);
        void onVideoInputException(VideoExceptionInfoManaged info);
        void onConfCall(IncomingCallInfoManaged info);
        void onLiveStatusNotification(Int32 callIndex, bool isStart, string uri);
        void onConfereeStateChanged(ConfereeStateInfoManaged info);
        void onCallEventReport(CallEventReportInfoManaged info);
        void onCallReplace(CallReplaceInfoManaged info);
        void onWhiteboardStateChanged(WhiteboardStateInfoManaged info);
        void onAnnotationStateChanged(AnnotationStateInfoManaged info);
        void onSocksProxyValidateCompleted(string errorCode);
        void onMicDataByAEReady(bool isFloat, UInt32 samplesPerSec, UInt32 numChannels, UInt32 bitsPerSample,
            UInt32 containerSize, UInt64 timeStamp, IntPtr dataPtr, UInt32 dataLen);
        void onConfMgmtStateChanged(ConfMgmtInfoManaged info);
        void onVideoSourceRequested(VideoStreamRequestInfoManaged info);
        void onVideoSourceReleased(SourceIDInfoManaged info);
        void onAudioSourceRequested(SourceIDInfoManaged info);
        void onAudioSourceReleased(SourceIDInfoManaged info);
        void onAudioSinkRequested(SourceIDInfoManaged info);
        void onAudioSinkReleased(SourceIDInfoManaged info);
        void onCDRReport(CDREventInfoManaged info);
        void onEventReport(EventReportInfoManaged info);
        void onVideoStreamChanged(LayoutChangedInfoManaged info);
        void onHoldMedia(Int32 callIndex, bool onHold);
        void onHowlingDetected(bool detected);
        void onNetworkIndicatorLevel(Int32 level);
        void onRosterChanged(RosterInfoManaged rosterInfo);
        void onFileReady();
        void onRecordExpired();
        void onFaceDetected();
        void onMotionDetected();
        void onHowlingDetected();
        void onAiFaceRecv(AIParamManaged info);
        void onBroadcastRecv(string info);
        void onInspectionInfoChange(InspectionInfoManaged info);
        void onMicClippingDetected();
        void onSetMicVolumeRequest(MicVolumeInfoManaged info);
        void onMicArrayBestMicChanged(MicArrayBestMicInfoManaged info);
        void onUdpBlockReport();
        void onStartMotor(CameraOperateManaged info);
        void onStopMotor();
        void onStopTiltCamera();
        void onStopZoom();
        void onUploadFile();
        void onEVBiasChange();
        void onEVBiasReset();
        void onVideoStatusChange();
        void onRelayInfoChanged();
        void onMediaException();
        void onDummyKeyFrameRequest();
        void onMediaFileEvent(MediaFileEventArgMananged arg);
        void onDualStreamStateChanged(Int32 callIndex, DualStreamStateManaged state, DualStreamModeManaged mode, string reason);
        void onExStreamStateChanged(ExStreamStateManaged info);
        void onExStreamVideoReceived(ExStreamVideoInfoManaged info);
        void onExStreamVideoRemoved(ExStreamVideoInfoManaged info);
        void onInformation(Int32 callIndex, string information);
        void onSurveillanceLayoutInfoChanged(string layoutStr);
        void onVideoInputAbnormalDetected(bool bFrozen, bool bPureColor);
        void onVideoStreamInfo(VideoStreamInfoManagedAnnotation info);
        void onInOutReminder(InOutReminderManaged inOutObj);
        void OnNeedChangeCallMode(CallModeInfoManaged info);
        void onCurrentSpeakers(IList<SpeakersInfoPutManaged> speakersList);
    }
}
