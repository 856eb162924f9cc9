// Stand-in for the native media SDK (WinXYSDK): the events the stand-in raises to its host (NemoServiceImpl
// implements them, and the SDK's other events too), on its own callback thread, in the order they happen.
using System;

namespace WinXYSDK
{
    public interface IWinXYSDKCallbacks
    {
        /// <summary>Signalling the SDK wants sent to the access server.</summary>
        void onCallMsgSendRequest(byte[] info, bool isSurv);
        void onCallStateUpdated(CallStateChangedInfoManaged info);
        void onOperateRecordAck(string ackData);
        void onRecordingStateChanged(RecordStateChangedManaged info);
        void onCallInvitation(IncomingCallInfoManaged info);
        void onConfereeStateChanged(ConfereeStateInfoManaged info);
        void onWhiteboardStateChanged(WhiteboardStateInfoManaged info);
        void onAnnotationStateChanged(AnnotationStateInfoManaged info);
        void onSocksProxyValidateCompleted(string errorCode);
        void onVideoStreamChanged(LayoutChangedInfoManaged info);
        void onRosterChanged(RosterInfoManaged rosterInfo);
        void onMediaFileEvent(MediaFileEventArgMananged arg);
        void onDualStreamStateChanged(Int32 callIndex, DualStreamStateManaged state, DualStreamModeManaged mode, string reason);
        void onInformation(Int32 callIndex, string information);
    }
}
