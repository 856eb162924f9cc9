/*
 * Plain data carriers for NemoSDK callbacks. CallbackData pairs a callback kind with up to two
 * untyped payloads. Each other class wraps the typed values of one kind of SDK event, so they
 * travel as a single object. None of them contain logic, so checking their contents is left to
 * whoever reads them.
 */
using System;
using NemoSDK;

namespace VideoApp
{
    public class CallbackData
    {
        /// <summary>
        /// Identifies which SDK callback produced this record, and so decides which data class the
        /// two payload properties must be cast to.
        /// </summary>
        public CallBackFunc FuncName { get; set; }

        /// <summary>
        /// Untyped payload that the reader must cast to the matching data class; a wrong cast
        /// throws InvalidCastException at run time.
        /// </summary>
        public Object CallbackParamas { get; set; }

        /// <summary>
        /// Second untyped payload, read and cast the same way as CallbackParamas.
        /// </summary>
        public Object AnotherParamas { get; set; }
    }

    public class SdkErrorData
    {
        public SDKError Error { get; set; }     //会议控制返回的会议错误码
    }

    public class LoginData
    {
        public SDKLoginState State { get; set; }        //SDKLoginState 登录状态
        public SDKError Error { get; set; }     //SDKError
        public SDKLoginInfo Info { get; set; }
    }

    public class CallStateData
    {
        public SDKCallStateInfo CallStateInfo { get; set; }
    }
    
    public class AddCalleeSateData
    {
        public SDKAddCalleeSate State { get; set; }
    }

    public class VideoStreamsData
    {
        /// <summary>
        /// Streams and ParticipantNumber are set independently, so nothing here ties the count to
        /// the array length.
        /// </summary>
        public SDKVideoStreamInfo[] Streams { get; set; }
        public Int32 ParticipantNumber { get; set; }
    }
    public class DeviceEventData 
    {
       public SDKDeviceEventParam EvtParam { get; set; }
    }
    public class VideoInputLockedStateData 
    {
        /// <summary>
        /// Pairs a video input's string id with whether that input is locked.
        /// </summary>
        public string DeviceId { get; set; }
        public bool Locked { get; set; }
    }

    public class IncomingCallData
    {
        public SDKIncomingCallInfo CallInfo { get; set; }
    }

    public class ContentStateData
    {
        public SDKContentState State { get; set; }
    }

    public class ConfManagmentStateData
    {
        public SDKConfManagmentState State { get; set; }
    }

    public class RosterInfoData
    {
        public SDKRosterInfo Info { get; set; }
    }
    public class MicArrayBestMicChangedData
    {
        public int MicIndex { get; set; }
    }

    public class NetworkTopologyDetectionFinishedData
    {
    }

    public class MicDataByAEReadyData
    {
        public SDKAudioData AudioData { get; set; }
    }

    public class NetworkIndicatorLevelData 
    {
        public int lvl { get; set; }
    }

    public class NetworkStateChangedData 
    {
        public bool Connected { get; set; }
    }

    public class CaptionNotifyData 
    {
        public SDKCaptionNotify CapNotify { get; set; }
    }

    public class LogUploadResultData 
    {
        public Int32 errorCode { get; set; }
        public bool result { get; set; }
    }

    public class LogUploadProgress 
    {
        public Int32 progress { get; set; }
    }

    public class Whiteboard 
    {
        public Int32 width { get; set; }
        public Int32 height { get; set; }
    }

    public class HoldMediaData 
    {
        public Int32 callIndex { get; set; }
        public bool onHold { get; set; }
    }

    public class OnInOutReminderData
    {
        public SDKReminderInfo[] reminderUserList { get; set; }
    }

}
