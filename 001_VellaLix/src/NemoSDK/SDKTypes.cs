/*
 * The data the facade hands to the host program: device records and the payloads of INemoSDKCallback.
 * Each carries what the facade fills from the service's event; 002_VideoApp's CallbackData wraps them.
 */
namespace NemoSDK
{
    public enum SDKMediaDevType
    {
        SDKAV_SOURCE_VIDEO,
        SDKAV_SOURCE_AUDIO_OUT,
        SDKAV_SOURCE_AUDIO_IN
    }

    /// <summary>Which camera a video device is chosen for; the SDK has one, the web camera.</summary>
    public enum SDKCameraOrdinal
    {
        SDKCameraUp
    }

    public class SDKMediaDevInfo
    {
        public string devName;
        /// <summary>What ChooseDev takes to pick this device.</summary>
        public string devId;
    }

    public enum SDKCallState
    {
        CALL_CONNECTED,
        CALL_CONNECTING,
        CALL_DIS_CONNECTED,
        CALL_DISCONNECTING
    }

    public class SDKCallStateInfo
    {
        public int callIndex;
        public SDKCallState state;
        /// <summary>Why the call ended (the SDK's reason or the hang-up reason); empty otherwise.</summary>
        public string reason;
        /// <summary>The meeting number called (JoinMeeting's, or the one CreateConference got).</summary>
        public string meetingNumber;
    }

    /// <summary>
    /// An error of the service: for a cloud request code is the service's result (a RestAPIResults value) and
    /// msg its name; for other failures code is -1 and msg says what failed.
    /// </summary>
    public class SDKError
    {
        public int code;
        public string msg;
    }

    public enum SDKLoginState
    {
        LOGIN_SUCCESS,
        LOGIN_FAILED,
        LOGGED_OUT
    }

    public class SDKLoginInfo
    {
        public string userId;
        public string displayName;
        /// <summary>The account's own call URI, as the cloud gave it.</summary>
        public string callUri;
    }

    /// <summary>A callee invited into the call: state is "CALLING" or "CANCELED".</summary>
    public class SDKAddCalleeSate
    {
        public int callIndex;
        public string uri;
        public string state;
    }

    public class SDKVideoStreamInfo
    {
        /// <summary>What GetVideoElement takes.</summary>
        public string sourceId;
        public string displayName;
    }

    /// <summary>The device list of this type changed (a device came or went).</summary>
    public class SDKDeviceEventParam
    {
        public SDKMediaDevType devType;
    }

    public class SDKIncomingCallInfo
    {
        public int callIndex;
        public string remoteName;
        public string remoteUri;
    }

    public enum SDKContentState
    {
        CONTENT_IDLE,
        CONTENT_STARTED
    }

    public class SDKRosterInfo
    {
        public int callIndex;
        public int participantCount;
    }

    // Named by 002_VideoApp's CallbackData.cs only; the service's events of these kinds carry nothing
    // the facade could fill, so the facade does not report them.
    public class SDKConfManagmentState { }
    public class SDKAudioData { }
    public class SDKCaptionNotify { }
    public class SDKReminderInfo { }
}
