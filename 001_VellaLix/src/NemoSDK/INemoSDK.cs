/*
 * The app-facing facade of the meeting service. A host program (002_VideoApp's VideoMeeting, the example)
 * creates it with NemoSDKFactory.Create (the only way: the implementation is internal), starts it with its proxies and login server, logs in with the SDK
 * auto-register login, joins or creates meetings, and learns what happens through INemoSDKCallback.
 * Calls return at once; their results arrive as callbacks on the service's threads.
 */
using System.Windows;

namespace NemoSDK
{
    public interface INemoSDK
    {
        /// <summary>
        /// Sets the proxies ("" or a port of -1 clears one) and the login server
        /// ("http://host:port" or "host"; empty keeps the stored one). Call once, before Login.
        /// </summary>
        void Start(string httpProxy, int httpProxyPort, string udpProxy, int udpProxyPort, string loginServer);

        /// <summary>
        /// SDK auto-register login: the account userId of the app shareExtID, shown as displayName.
        /// Answered by OnLoginState; LOGIN_SUCCESS once the access server (the calls' signalling) is being opened.
        /// </summary>
        void Login(string userId, string displayName, string shareExtID);

        /// <summary>Logs out (hanging up a running call first); answered by OnLoginState LOGGED_OUT.</summary>
        void Logout();

        /// <summary>Calls the meeting number; its states arrive through OnCallState.</summary>
        void JoinMeeting(string meetingNumber, string displayName, string password);

        /// <summary>
        /// Asks the cloud for a new meeting named meetingName and joins it as displayName; the meeting's
        /// number is in the SDKCallStateInfo of the following OnCallState callbacks.
        /// A refusal arrives through OnSDKError.
        /// </summary>
        void CreateConference(string meetingName, string displayName);

        /// <summary>Ends the current call (OnCallState CALL_DISCONNECTING, then CALL_DIS_CONNECTED).</summary>
        void Hangup();

        /// <summary>Starts/stops sharing the screen in the current call; answered by OnContentState.</summary>
        void StartShare();
        void StopShare();

        void SetCameraMute(bool mute);
        void SetMicMute(bool mute);
        void SetSpeakerMute(bool mute);

        SDKMediaDevInfo[] GetDevList(SDKMediaDevType type);
        void ChooseDev(SDKMediaDevType type, SDKCameraOrdinal ordinal, string devId);

        /// <summary>The view of a stream OnVideoStreams named (SDKVideoStreamInfo.sourceId); null if none.</summary>
        FrameworkElement GetVideoElement(string sourceId);

        /// <summary>The view of the local camera; null if none.</summary>
        FrameworkElement GetLocalVideoElement();

        /// <summary>
        /// Hangs up a running call and releases the service; the facade is unusable afterwards. To end the
        /// login too, call Logout first and wait for its OnLoginState.
        /// </summary>
        void Shutdown();
    }

    /// <summary>
    /// What the facade reports to the host program, one method per CallBackFunc kind whose data
    /// CallbackData.cs carries (002_VideoApp), with the arguments of that data class. Not reported:
    /// conference management, in/out reminders and captions (the service's events carry nothing), mic data
    /// and the document-camera whiteboard (the app does not take them). Called on the service's threads
    /// (Hangup's CALL_DISCONNECTING on the caller's): hand UI work to the UI thread.
    /// </summary>
    public interface INemoSDKCallback
    {
        void OnSDKError(SDKError error);
        /// <summary>LOGIN_SUCCESS with info (error null); LOGIN_FAILED with error (info null);
        /// LOGGED_OUT after Logout (error null, or the cloud's refusal).</summary>
        void OnLoginState(SDKLoginState state, SDKError error, SDKLoginInfo info);
        void OnCallState(SDKCallStateInfo callStateInfo);
        void OnAddCalleeSate(SDKAddCalleeSate state);
        /// <summary>The remote streams of the call; participantNumber counts the parties, this one included.</summary>
        void OnVideoStreams(SDKVideoStreamInfo[] streams, int participantNumber);
        void OnDeviceEvent(SDKDeviceEventParam evtParam);
        void OnIncomingCall(SDKIncomingCallInfo callInfo);
        void OnContentState(SDKContentState state);
        void OnRosterInfo(SDKRosterInfo info);
        void OnNetworkIndicatorLevel(int lvl);
        void OnLogUploadResult(int errorCode, bool result);
        void OnLogUploadProgress(int progress);
        void OnHoldMedia(int callIndex, bool onHold);
    }
}
