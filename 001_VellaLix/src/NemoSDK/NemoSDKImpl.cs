/*
 * The facade over the meeting service (INemoService, created as an app SDK device). It turns the app's calls
 * into service calls, keeps the one call the app is in (its index comes from onCallStateUpdated), and, as the
 * service's observer, turns the service's events into INemoSDKCallback calls with the SDK types. As the service's
 * client it opens the access server once the server config arrives after login, hands the pushed signalling to
 * the SDK and closes the socket on logout. Events the app has no use for are taken and dropped (the empty members
 * at the end).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using log4net;
using VellaLix.Module.DataCenter;
using VellaLix.Module.RestAPI;
using VellaLix.Module.WebSocket;
using VellaLix.Service;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;
using WinXYSDK;

namespace NemoSDK
{
    /// <summary>
    /// App calls and service events arrive on different threads. The mutable fields are therefore
    /// changed under mLock, and the service and the app are called with that lock released, so
    /// neither side can deadlock against the other through it.
    /// </summary>
    internal class NemoSDKImpl : INemoSDK, INemoServiceObserver
    {
        /// <summary>
        /// The logger is named by the class's short name, without its namespace.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(NemoSDKImpl).Name);

        /// <summary>
        /// Both the service's hangup and the CALL_DISCONNECTING that Hangup reports itself carry
        /// this reason, so the app sees the same reason in both.
        /// </summary>
        private const string HANGUP_REASON = "LOCAL_HANGUP";

        /// <summary>
        /// May be null; Notify then drops every event instead of failing.
        /// </summary>
        private readonly INemoSDKCallback mCallback;
        /// <summary>
        /// Created once in the constructor with this object as its observer, so every service event
        /// lands in one of the public on-members below.
        /// </summary>
        private readonly INemoService mService;
        /// <summary>
        /// Guards the user fields, mCallIndex, mMeetingNumber, mConferenceDisplayName, mLoginInfo
        /// and mDevIds.
        /// </summary>
        private readonly object mLock = new object();

        /// <summary>
        /// Login fills these three fields (nulls become empty), and the auto-register request is
        /// sent from them.
        /// </summary>
        private string mExtId = string.Empty;
        private string mUserId = string.Empty;
        /// <summary>
        /// Used as the fallback name when JoinMeeting or CreateConference get an empty display
        /// name, and for the login info when the cloud's profile has no name.
        /// </summary>
        private string mDisplayName = string.Empty;

        /// <summary>The call the app is in, -1 when none.</summary>
        private int mCallIndex = -1;
        /// <summary>
        /// The number JoinMeeting last dialled, copied into every call state reported afterwards,
        /// whichever call index the state is for; CreateConference's meetings set it too, because
        /// their join goes through JoinMeeting.
        /// </summary>
        private string mMeetingNumber = string.Empty;

        /// <summary>Display name for the meeting CreateConference asked for, until the cloud answers.</summary>
        private string mConferenceDisplayName = null;

        /// <summary>The login to tell the app of once the server config has come and the access server is being opened.</summary>
        private SDKLoginInfo mLoginInfo = null;

        /// <summary>The device ids of each type as last read, to tell which list a device event changed.</summary>
        private readonly Dictionary<MediaDevTypeManaged, string[]> mDevIds = new Dictionary<MediaDevTypeManaged, string[]>();

        /// <summary>
        /// Only creates the service; nothing is configured or sent until Start and Login are
        /// called.
        /// </summary>
        public NemoSDKImpl(INemoSDKCallback callback, string appDataPath)
        {
            mCallback = callback;
            // With this object as the observer, REST, access-server, database and drawing-board
            // callbacks all come back here.
            mService = NemoServiceFactory.createNemoService(this, appDataPath, false, WinDeviceType.APPSDK);
        }

        #region INemoSDK
        /// <summary>
        /// Every step runs inside one Run, so an unparsable login server reaches the app as
        /// OnSDKError instead of throwing at the caller. The proxies are set before the address is
        /// parsed, so they stay set even when the address fails.
        /// </summary>
        public void Start(string httpProxy, int httpProxyPort, string udpProxy, int udpProxyPort, string loginServer)
        {
            log.Info(string.Format("Start httpProxy:{0}:{1}, udpProxy:{2}:{3}, loginServer:{4}", httpProxy, httpProxyPort, udpProxy, udpProxyPort, loginServer));
            Run("Start", () =>
            {
                // A proxy is cleared when its host is null or empty or its port is zero or less:
                // ("proxy", 0) becomes setWebProxy("", -1).
                bool noHttpProxy = string.IsNullOrEmpty(httpProxy) || httpProxyPort <= 0;
                mService.setWebProxy(noHttpProxy ? "" : httpProxy, noHttpProxy ? -1 : httpProxyPort);
                bool noUdpProxy = string.IsNullOrEmpty(udpProxy) || udpProxyPort <= 0;
                mService.setMediaProxy(noUdpProxy ? "" : udpProxy, noUdpProxy ? -1 : udpProxyPort);
                // A null or empty login server leaves the address the service already has.
                if (!string.IsNullOrEmpty(loginServer))
                {
                    mService.setServerAddress(ToAddress(loginServer));
                }
            });
        }

        /// <summary>
        /// "scheme://host:port" (or "host:port", taken as https) as the REST client takes it: the address
        /// without the port, the port as the scheme's port, the host to show.
        /// </summary>
        private static DBAddressInfo ToAddress(string loginServer)
        {
            string url = loginServer.IndexOf("//") == -1 ? "https://" + loginServer : loginServer;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                // Thrown into Start's Run, which turns it into OnSDKError with code -1.
                throw new ArgumentException("bad login server: " + loginServer);
            }
            DBAddressInfo address = new DBAddressInfo();
            address.mServerAddress = uri.Scheme + "://" + uri.Host;
            address.mDisplayAddress = uri.Host;
            if (uri.Scheme == Uri.UriSchemeHttp)
            {
                address.mHttpPort = uri.Port;
            }
            else
            {
                address.mHttpsPort = uri.Port;
            }
            return address;
        }

        /// <summary>
        /// The answer comes back in onRestLoginResult. Success is reported to the app only later,
        /// from onRestServerConfigChanged, and failure is reported at once.
        /// </summary>
        public void Login(string userId, string displayName, string shareExtID)
        {
            log.Info(string.Format("Login userId:{0}, extId:{1}", userId, shareExtID));
            // The fields are written before the request is sent, so the result handlers see this
            // login's user and name.
            lock (mLock)
            {
                mUserId = userId ?? string.Empty;
                mDisplayName = displayName ?? string.Empty;
                mExtId = shareExtID ?? string.Empty;
            }
            Run("Login", () => mService.restSDKAutoRegisterAndLogin(mExtId, mUserId, mDisplayName));
        }

        /// <summary>
        /// The running call is hung up first, so the app gets its CALL_DISCONNECTING before
        /// LOGGED_OUT.
        /// </summary>
        public void Logout()
        {
            log.Info("Logout");
            Hangup();
            // The REST logout and the access-server disconnect share one Run, so if restSDKLogout
            // throws, the disconnect is not attempted.
            Run("Logout", () =>
            {
                mService.restSDKLogout();
                mService.accessServerDisconnect();
            });
        }

        public void JoinMeeting(string meetingNumber, string displayName, string password)
        {
            log.Info(string.Format("JoinMeeting {0} as {1}", meetingNumber, displayName));
            // Runs as a whole inside Run, so a service exception becomes OnSDKError. JoinMeeting
            // is also called from onRestSDKConferenceResponse on a service thread.
            Run("JoinMeeting", () =>
            {
                // The number is stored before startCall, so the first onCallStateUpdated for this
                // call already carries it.
                lock (mLock)
                {
                    mMeetingNumber = meetingNumber ?? string.Empty;
                }
                MakeCallInfo info = new MakeCallInfo
                {
                    callee_uri = meetingNumber ?? string.Empty,
                    call_mode = 1, // 会议呼叫
                    password = password ?? string.Empty,
                    local_display_name = string.IsNullOrEmpty(displayName) ? mDisplayName : displayName
                };
                // mCallIndex is not touched here; until a CALLING or CONNECTED state arrives,
                // Hangup and StartShare still see the previous value (-1 if none).
                mService.startCall(info); // the call's index comes with its first onCallStateUpdated
            });
        }

        /// <summary>
        /// A non-null mConferenceDisplayName marks a request this facade made;
        /// onRestSDKConferenceResponse takes it and joins under that name.
        /// </summary>
        public void CreateConference(string meetingName, string displayName)
        {
            log.Info(string.Format("CreateConference {0} as {1}", meetingName, displayName));
            lock (mLock)
            {
                // The fallback is never null (empty at worst), so the marker is set even when both
                // names are empty. A second call before the answer replaces the name, and the
                // first answer to arrive takes it.
                mConferenceDisplayName = string.IsNullOrEmpty(displayName) ? mDisplayName : displayName;
            }
            Run("CreateConference", () => mService.restSDKGetConference(mExtId, new SDKConferenceRequest { meetingName = meetingName ?? string.Empty }));
        }

        /// <summary>
        /// With no call this returns without telling the app, unlike StartShare.
        /// </summary>
        public void Hangup()
        {
            int index = CurrentCall();
            if (index < 0)
            {
                return;
            }
            log.Info("Hangup call " + index);
            // The app is told of the disconnect on the caller's thread before the service is asked
            // to hang up. CALL_DIS_CONNECTED follows through onCallStateUpdated, which also clears
            // mCallIndex; until then a second Hangup repeats both steps.
            Notify(cb => cb.OnCallState(new SDKCallStateInfo { callIndex = index, state = SDKCallState.CALL_DISCONNECTING, reason = HANGUP_REASON, meetingNumber = mMeetingNumber }));
            Run("Hangup", () => mService.hangup(index, HANGUP_REASON));
        }

        /// <summary>
        /// With no call the app gets OnSDKError code -1. Otherwise the content stream is started
        /// before screen capture, and the outcome comes back through onDualStreamStateChanged as
        /// OnContentState.
        /// </summary>
        public void StartShare()
        {
            int index = CurrentCall();
            if (index < 0)
            {
                ReportError(-1, "StartShare: no call");
                return;
            }
            Run("StartShare", () =>
            {
                mService.dualStreamStart(index, DualStreamModeManaged.PERSENTER_MODE, DualStreamTypeManaged.DUALSTREAM_TYPE_START, false);
                mService.startScreenCapture();
            });
        }

        public void StopShare()
        {
            // With no call this returns without an error.
            int index = CurrentCall();
            if (index < 0)
            {
                return;
            }
            // The stream is stopped before capture, the reverse of StartShare's order.
            Run("StopShare", () =>
            {
                mService.dualStreamStop(index, DualStreamModeManaged.PERSENTER_MODE, DualStreamTypeManaged.DUALSTREAM_TYPE_START);
                mService.stopScreenCapture();
            });
        }

        public void SetCameraMute(bool mute)
        {
            // CurrentCall is read when the lambda runs; with no call the index passed is -1.
            Run("SetCameraMute", () => mService.SetVideoMute(CurrentCall(), mute));
        }

        public void SetMicMute(bool mute)
        {
            Run("SetMicMute", () => mService.SetMicMute(CurrentCall(), mute));
        }

        public void SetSpeakerMute(bool mute)
        {
            // The speaker setting takes no call index, so it applies with or without a call.
            Run("SetSpeakerMute", () => mService.SetSpeakerMute(mute));
        }

        /// <summary>
        /// Reads through ReadDevList so the remembered ids are refreshed; a later device event is
        /// compared with this read. The change flag is not needed here. devId is the symbolic link,
        /// the value ChooseDev expects back. Not wrapped in Run, so service exceptions reach the
        /// caller.
        /// </summary>
        public SDKMediaDevInfo[] GetDevList(SDKMediaDevType type)
        {
            bool changed;
            MediaDevInfoManaged[] devs = ReadDevList(ToDevType(type), out changed);
            return devs.Select(d => new SDKMediaDevInfo { devName = d.devName, devId = d.symbolicLink }).ToArray();
        }

        /// <summary>
        /// Not wrapped in Run, so a service exception reaches the caller. The ordinal argument is
        /// not used.
        /// </summary>
        public void ChooseDev(SDKMediaDevType type, SDKCameraOrdinal ordinal, string devId)
        {
            log.Info(string.Format("ChooseDev {0}: {1}", type, devId));
            // One camera ordinal exists (SDKCameraUp), the web camera; audio devices ignore it.
            mService.ChooseMediaDev(new ChooseDevParamManaged
            {
                devType = ToDevType(type),
                symbolicLink = devId,
                vidCapOrdinal = VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA
            });
        }

        /// <summary>
        /// A direct pass-through; sourceId is the value OnVideoStreams reported as
        /// SDKVideoStreamInfo.sourceId.
        /// </summary>
        public FrameworkElement GetVideoElement(string sourceId)
        {
            return mService.getVideoElement(sourceId);
        }

        public FrameworkElement GetLocalVideoElement()
        {
            return mService.getVideoElement4Camera(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA);
        }

        /// <summary>
        /// The current call is hung up before the service shuts down. mCallIndex and the login are
        /// left as they are.
        /// </summary>
        public void Shutdown()
        {
            log.Info("Shutdown");
            Hangup();
            Run("Shutdown", () => mService.shutdown());
        }
        #endregion

        #region helpers
        /// <summary>
        /// Locked because onCallStateUpdated writes the index from a service thread.
        /// </summary>
        private int CurrentCall()
        {
            lock (mLock)
            {
                return mCallIndex;
            }
        }

        /// <summary>
        /// Only the two audio types are named; SDKAV_SOURCE_VIDEO and any other value map to the
        /// video capture list.
        /// </summary>
        private static MediaDevTypeManaged ToDevType(SDKMediaDevType type)
        {
            switch (type)
            {
                case SDKMediaDevType.SDKAV_SOURCE_AUDIO_OUT:
                    return MediaDevTypeManaged.MEDIADEV_TYPE_AUDIORENDER;
                case SDKMediaDevType.SDKAV_SOURCE_AUDIO_IN:
                    return MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE;
                default:
                    return MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP;
            }
        }

        /// <summary>
        /// The inverse of ToDevType for the three types onMediaDeviceChanged walks; anything else
        /// is reported as video.
        /// </summary>
        private static SDKMediaDevType ToSDKDevType(MediaDevTypeManaged type)
        {
            switch (type)
            {
                case MediaDevTypeManaged.MEDIADEV_TYPE_AUDIORENDER:
                    return SDKMediaDevType.SDKAV_SOURCE_AUDIO_OUT;
                case MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE:
                    return SDKMediaDevType.SDKAV_SOURCE_AUDIO_IN;
                default:
                    return SDKMediaDevType.SDKAV_SOURCE_VIDEO;
            }
        }

        /// <summary>Reads a device list and remembers its ids; changed tells whether they differ from the last read.</summary>
        private MediaDevInfoManaged[] ReadDevList(MediaDevTypeManaged type, out bool changed)
        {
            // The list is fetched outside the lock, and a null list counts as empty. Only the
            // compare-and-store below is locked, so two reads of the same type cannot interleave
            // their check and update.
            MediaDevInfoManaged[] devs = mService.GetMediaDevList(type) ?? new MediaDevInfoManaged[0];
            string[] ids = devs.Select(d => d.symbolicLink).ToArray();
            lock (mLock)
            {
                string[] last;
                // A type read for the first time counts as changed, and so does any difference in
                // content or order: a last read of [a, b] followed by [b, a] is a change.
                changed = !mDevIds.TryGetValue(type, out last) || !last.SequenceEqual(ids);
                mDevIds[type] = ids;
            }
            return devs;
        }

        /// <summary>
        /// CALLING becomes CONNECTING and CONNECTED stays CONNECTED; every other state is reported
        /// as DIS_CONNECTED.
        /// </summary>
        private static SDKCallState ToSDKCallState(CallStateManaged state)
        {
            switch (state)
            {
                case CallStateManaged.CALL_STATE_CALLING:
                    return SDKCallState.CALL_CONNECTING;
                case CallStateManaged.CALL_STATE_CONNECTED:
                    return SDKCallState.CALL_CONNECTED;
                default: // CALL_STATE_ENDED, IDLE, ERROR
                    return SDKCallState.CALL_DIS_CONNECTED;
            }
        }

        /// <summary>The SDK carries display names as Base64 of their UTF-8; a name that is not Base64 is kept as it is.</summary>
        private static string DecodeName(string name)
        {
            // Null and empty names both give an empty string.
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            try
            {
                // senders may drop the Base64 padding, as the service's layout decoding allows
                return Encoding.UTF8.GetString(Convert.FromBase64String(name.PadRight(name.Length + (4 - name.Length % 4) % 4, '=')));
            }
            catch (FormatException)
            {
                // Text that is not Base64 throws FormatException and is returned as received.
                return name;
            }
        }

        /// <summary>Runs a service call; what it throws reaches the app as OnSDKError.</summary>
        private void Run(string what, Action action)
        {
            // Runs synchronously on the caller's thread and never rethrows. Any exception is
            // logged and sent to the app as OnSDKError with code -1 and the message "what:
            // exception message".
            try
            {
                action();
            }
            catch (Exception e)
            {
                log.Error(what + " failed", e);
                ReportError(-1, what + ": " + e.Message);
            }
        }

        private void ReportError(int code, string msg)
        {
            Notify(cb => cb.OnSDKError(new SDKError { code = code, msg = msg }));
        }

        /// <summary>
        /// The code is the enum's numeric value and the message its name.
        /// </summary>
        private static SDKError ToError(RestAPIResults result)
        {
            return new SDKError { code = (int)result, msg = result.ToString() };
        }

        /// <summary>Calls the app; what the app throws is logged, so it never breaks the service's thread.</summary>
        private void Notify(Action<INemoSDKCallback> call)
        {
            // With no callback every event is dropped.
            if (mCallback == null)
            {
                return;
            }
            // Exceptions from the app are only logged, so one failing handler does not stop the
            // service from delivering its other events.
            try
            {
                call(mCallback);
            }
            catch (Exception e)
            {
                log.Error("app callback failed", e);
            }
        }
        #endregion

        #region observer: what the app is told
        /// <summary>
        /// Success needs both NoError and a LoginResponse. Any other combination is reported at
        /// once as LOGIN_FAILED. A successful login is only stored here and reported later.
        /// </summary>
        public void onRestLoginResult(object response, RestAPIResults result)
        {
            log.Info("onRestLoginResult " + result);
            LoginResponse login = response as LoginResponse;
            if (result == RestAPIResults.NoError && login != null)
            {
                mService.updateConfig(); // the SDK's signalling carries the login's call uri
                lock (mLock)
                {
                    // told in onRestServerConfigChanged: an invite sent before the access server is asked to open is lost
                    mLoginInfo = new SDKLoginInfo
                    {
                        userId = mUserId,
                        displayName = login.userProfile?.displayName ?? mDisplayName,
                        callUri = login.callUri
                    };
                }
            }
            else
            {
                // A NoError result without a LoginResponse is reported with NoResponse, so the app
                // never gets a failure whose code says no error.
                RestAPIResults failure = result == RestAPIResults.NoError ? RestAPIResults.NoResponse : result;
                Notify(cb => cb.OnLoginState(SDKLoginState.LOGIN_FAILED, ToError(failure), null));
            }
        }

        /// <summary>
        /// LOGGED_OUT is reported whatever the result; a failed logout carries the cloud's error.
        /// </summary>
        public void onRestLogoutResult(RestAPIResults result)
        {
            log.Info("onRestLogoutResult " + result);
            Notify(cb => cb.OnLoginState(SDKLoginState.LOGGED_OUT, result == RestAPIResults.NoError ? null : ToError(result), null));
        }

        public void onRestSDKConferenceResponse(SDKConferenceResponse response, RestAPIResults result)
        {
            string displayName;
            // The marker is taken and cleared in one locked step, so each CreateConference request
            // leads to at most one join.
            lock (mLock)
            {
                displayName = mConferenceDisplayName;
                mConferenceDisplayName = null;
            }
            if (displayName == null)
            {
                // A null marker means this facade did not ask, so the response is ignored.
                return; // not asked for by CreateConference
            }
            // A NoError answer without a meeting number also fails, reported as NoResponse.
            if (result != RestAPIResults.NoError || response == null || string.IsNullOrEmpty(response.meetingNumber))
            {
                log.Info("onRestSDKConferenceResponse failed: " + result);
                SDKError error = ToError(result == RestAPIResults.NoError ? RestAPIResults.NoResponse : result);
                Notify(cb => cb.OnSDKError(error));
                return;
            }
            // The join runs on the service's thread with an empty password. Its errors reach the
            // app through JoinMeeting's own Run.
            JoinMeeting(response.meetingNumber, displayName, string.Empty);
        }

        public void onCallStateUpdated(CallStateChangedInfoManaged info)
        {
            log.Info(string.Format("onCallStateUpdated call {0}: {1} {2}", info.callIndex, info.state, info.reason));
            string number;
            // The index update and the number read happen under one lock, so the number belongs to
            // the same moment as the index.
            lock (mLock)
            {
                number = mMeetingNumber;
                // A CALLING or CONNECTED state makes its call the tracked one, replacing any
                // earlier index.
                if (info.state == CallStateManaged.CALL_STATE_CALLING || info.state == CallStateManaged.CALL_STATE_CONNECTED)
                {
                    mCallIndex = info.callIndex;
                }
                else if (info.callIndex == mCallIndex)
                {
                    // Other states clear the index only when they belong to the tracked call. With
                    // 3 tracked, call 5 ENDED keeps 3, and call 3 ENDED sets -1.
                    mCallIndex = -1;
                }
            }
            SDKCallStateInfo state = new SDKCallStateInfo
            {
                callIndex = info.callIndex,
                state = ToSDKCallState(info.state),
                reason = info.reason ?? string.Empty,
                meetingNumber = number
            };
            // Every update is forwarded, including updates for calls other than the tracked one.
            Notify(cb => cb.OnCallState(state));
        }

        public void onCallException(CallExceptionInfoManaged info)
        {
            // The exception details are not passed on; the app gets only code -1.
            ReportError(-1, "call exception");
        }

        public void onCallInvitation(IncomingCallInfoManaged info)
        {
            // A null event or a missing call info is dropped. Incoming calls are not tracked here;
            // mCallIndex is set only once state updates arrive.
            CallInfoManaged call = info?.callInfo;
            if (call == null)
            {
                return;
            }
            SDKIncomingCallInfo incoming = new SDKIncomingCallInfo { callIndex = call.callIndex, remoteName = call.remoteName, remoteUri = call.remoteUri };
            Notify(cb => cb.OnIncomingCall(incoming));
        }

        public void onHoldMedia(int callIndex, bool onHold)
        {
            Notify(cb => cb.OnHoldMedia(callIndex, onHold));
        }

        public void onConfereeStateChanged(ConfereeStateInfoManaged info)
        {
            // Fields are copied as they are; state is not translated.
            SDKAddCalleeSate state = new SDKAddCalleeSate { callIndex = info.callIndex, uri = info.uri, state = info.state };
            Notify(cb => cb.OnAddCalleeSate(state));
        }

        public void onNetworkIndicatorLevel(int level)
        {
            Notify(cb => cb.OnNetworkIndicatorLevel(level));
        }

        public void onDualStreamStateChanged(int callIndex, DualStreamStateManaged state, DualStreamModeManaged mode, string reason)
        {
            log.Info(string.Format("onDualStreamStateChanged call {0}: {1}", callIndex, state));
            // Only STARTED becomes CONTENT_STARTED; every other state is reported as CONTENT_IDLE.
            // The call index, mode and reason are not passed on.
            SDKContentState content = state == DualStreamStateManaged.DUALSTREAM_STATE_STARTED ? SDKContentState.CONTENT_STARTED : SDKContentState.CONTENT_IDLE;
            Notify(cb => cb.OnContentState(content));
        }

        public void onVideoStreamChanged(LayoutChangedInfoManaged info)
        {
            // A null event or layout list gives no streams. Each remote name is decoded through
            // DecodeName.
            SDKVideoStreamInfo[] streams = (info?.layoutInfos ?? new LayoutInfoManaged[0])
                .Select(l => new SDKVideoStreamInfo { sourceId = l.dataSourceID, displayName = DecodeName(l.remoteName) })
                .ToArray();
            // The participant count adds this device to the streams: 3 streams give 4, and no
            // streams give 1.
            Notify(cb => cb.OnVideoStreams(streams, streams.Length + 1));
        }

        public void onRosterChanged(RosterInfoManaged rosterInfo)
        {
            // Only the call index and count are passed on. rosterInfo is used without a null
            // check.
            SDKRosterInfo roster = new SDKRosterInfo
            {
                callIndex = rosterInfo.callIndex,
                participantCount = rosterInfo.participantCount
            };
            Notify(cb => cb.OnRosterInfo(roster));
        }

        /// <summary>The event does not say which list changed: each list is read again and the changed ones reported.</summary>
        public void onMediaDeviceChanged(MediaDevEventParamManaged evtParam)
        {
            // The lists are read in a fixed order: video, then speakers, then microphones. The
            // event's parameter is not used. A list never read before counts as changed, so the
            // first event reports all three types.
            foreach (MediaDevTypeManaged type in new[] { MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP, MediaDevTypeManaged.MEDIADEV_TYPE_AUDIORENDER, MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE })
            {
                bool changed;
                ReadDevList(type, out changed);
                if (changed)
                {
                    SDKDeviceEventParam param = new SDKDeviceEventParam { devType = ToSDKDevType(type) };
                    Notify(cb => cb.OnDeviceEvent(param));
                }
            }
        }

        public void onMediaDeviceError(MediaDevErrorParamManaged errParam)
        {
            // The error parameter is not passed on; the app gets code -1.
            ReportError(-1, "media device error");
        }

        public void onLogUploadResult(LogType type, bool result, int errorCode)
        {
            // The app's callback takes the error code first, the reverse of this method's order;
            // the log type is dropped.
            Notify(cb => cb.OnLogUploadResult(errorCode, result));
        }

        public void onLogUploadProgress(LogType type, int progress)
        {
            Notify(cb => cb.OnLogUploadProgress(progress));
        }
        #endregion

        #region observer: the service's client part
        /// <summary>After login the server config names the access server, whose push socket carries the calls'
        /// signalling; once it is being opened (what is sent meanwhile waits for it) the app is told of the login.</summary>
        public void onRestServerConfigChanged(ServerConfigResponse config)
        {
            // Asked to connect each time a config arrives. A failure reaches the app as
            // OnSDKError, and LOGIN_SUCCESS below is still sent.
            Run("accessServerConnect", () => mService.accessServerConnect(null));
            SDKLoginInfo info;
            // The login info is taken and cleared once, so a repeated config does not report
            // LOGIN_SUCCESS again.
            lock (mLock)
            {
                info = mLoginInfo;
                mLoginInfo = null;
            }
            if (info != null)
            {
                Notify(cb => cb.OnLoginState(SDKLoginState.LOGIN_SUCCESS, null, info));
            }
        }

        public void onAccessServerCallMsgReceived(byte[] signalingMsg, bool isSurv)
        {
            // Signalling pushed by the access server goes back into the service unchanged. This is
            // not wrapped in Run, so an exception returns to the thread that delivered the
            // message.
            mService.notifyCallMsgReceived(signalingMsg, isSurv);
        }
        #endregion

        #region observer: not for the app
        // INemoServiceObserver
        public void onConfCall(IncomingCallInfoManaged info) { }
        /// <summary>
        /// These observer members must exist to satisfy the service's interfaces. To pass one of
        /// these events to the app, fill its body and add a method to INemoSDKCallback.
        /// </summary>
        public void onCallReplace(CallReplaceInfoManaged info) { }
        public void onCallEventReport(CallEventReportInfoManaged info) { }
        public void OnNeedChangeCallMode(CallModeInfoManaged info) { }
        public void onInformation(int callIndex, string information) { }
        public void onLiveStatusNotification(int callIndex, bool isStart, string uri) { }
        public void onConfMgmtStateChanged(ConfMgmtInfoManaged info) { }
        public void onIMNotification(IMNotificationManaged info) { }
        public void onBroadcastRecv(string info) { }
        public void onInspectionInfoChange(InspectionInfoManaged info) { }
        public void onAiFaceRecv(AIParamManaged info) { }
        public void onInOutReminder(InOutReminderManaged inOutObj) { }
        public void onSocksProxyValidateCompleted(string errorCode) { }
        public void onUdpBlockReport() { }
        public void onOperateRecordAck(string ackData) { }
        public void onRecordingStateChanged(RecordStateChangedManaged info) { }
        public void onRecordingStateNotification(RecordStateNotifyManaged info) { }
        /// <summary>
        /// The service's whiteboard state is dropped here, so the app never sees whiteboard
        /// sessions.
        /// </summary>
        public void onWhiteboardStateChanged(WhiteboardStateInfoManaged info) { }
        public void onAnnotationStateChanged(AnnotationStateInfoManaged info) { }
        public void OnAppWindowCaptureState(bool isClosed, bool isOccluded, bool isPaused) { }
        public void onVideoStreamInfo(VideoStreamInfoManagedAnnotation info) { }
        public void onVideoSourceRequested(VideoStreamRequestInfoManaged info) { }
        public void onVideoSourceReleased(SourceIDInfoManaged info) { }
        public void onVideoInputException(VideoExceptionInfoManaged info) { }
        public void onVideoInputAbnormalDetected(bool bFrozen, bool bPureColor) { }
        public void onVideoCaptureEvent(VideoCaptureDevEventManaged evt, VideoCaptureDevEventParamManaged param) { }
        public void onSurveillanceLayoutInfoChanged(string layoutStr) { }
        public void onExStreamStateChanged(ExStreamStateManaged info) { }
        public void onExStreamVideoReceived(ExStreamVideoInfoManaged info) { }
        public void onExStreamVideoRemoved(ExStreamVideoInfoManaged info) { }
        public void onMediaFileEvent(MediaFileEventArgMananged arg) { }
        public void onAudioSourceRequested(SourceIDInfoManaged info) { }
        public void onAudioSourceReleased(SourceIDInfoManaged info) { }
        public void onAudioVolumeChanged(AudioDeviceTypeManaged type, bool changedBySelf) { }
        public void onHowlingDetected(bool detected) { }
        public void onMicClippingDetected() { }
        public void onMicArrayBestMicChanged(MicArrayBestMicInfoManaged info) { }
        public void onMicConnectionStatusChanged(MicConnectionStatusManaged statusParam) { }
        public void onMicDataByAEReady(bool isFloat, uint samplesPerSec, uint numChannels, uint bitsPerSample, uint containerSize, ulong timeStamp, IntPtr dataPtr, uint dataLen) { }
        public void onCurrentSpeakers(IList<SpeakersInfoPutManaged> speakersList) { }
        public void onCameraCardHasContent(bool hasContent) { }
        public void onStartMotor(CameraOperateManaged info) { }
        public void onStopMotor() { }
        public void onStopTiltCamera() { }
        public void onStopZoom() { }
        // IRestAPICallBacks
        public void onRestResponseWith401Error() { }
        public void onRestUserProfileChanged(UserProfile userProfile, bool userInEnterprise, UserDevice userDevice, string securityKey, bool isAdmin, bool isThirdLogin) { }
        public void onRestUserDeviceListChanged(List<UserDevice> deviceList, RestAPIResults result) { }
        public void onRestNemoNumberChanged(string number, RestAPIResults result) { }
        public void onRestGetZoneDomain(string domain, RestAPIResults result) { }
        public void onRestThirdPlatformResult(string platforms, RestAPIResults result) { }
        public void onEnterpriseDomainResponse(string domain, RestAPIResults result) { }
        public void onRestLoginQRinfo(LoginQRInfo info, RestAPIResults result) { }
        public void onRestLoginQRCodeStatus(LoginQRstatus status, RestAPIResults result) { }
        public void OnRestQRloginSuccessful() { }
        public void onRestQRAutoLoginRefreshToken(ScanLoginTickets tickets, RestAPIResults result) { }
        public void onRestLoginAssistantResult(object response, RestAPIResults result) { }
        public void onRestQRLoginAssistantResult(object response, RestAPIResults result) { }
        public void onRestSDKUserResponse(SDKUserResponse response, RestAPIResults result) { }
        public void onRestLicenseActiveResult(TouchLicenseActiveResp response, RestAPIResults result) { }
        public void onRestNemoRoomResetResponse(RestAPIResults result) { }
        public void onRestGetNemoRoomDeviceInfo(string deviceInfo, RestAPIResults result) { }
        public void onRestChangedPasswordResult(string newPassword, RestAPIResults result) { }
        public void onRestGetVerficationCodeResult(RestAPIResults result) { }
        public void onGetAnonymousVerficationCodeResult(RestAPIResults result) { }
        public void onRestVerifyVerficationCodeResult(RestAPIResults result) { }
        public void onRestRegisterResult(RestAPIResults result) { }
        public void onRestBindEmailResult(RestAPIResults result) { }
        public void onRestCheckRegisterFormatResult(RestAPIResults result) { }
        public void onRestSaveDisplayName(RestAPIResults result, bool isManualSet) { }
        public void onRestUploadProfilePictureResult(RestAPIResults result, string response) { }
        public void onRestBaseInfo(bool virtualCellPhone) { }
        public void onRestEnhancePasswordConfig(bool enhancePassword) { }
        public void onRestMultiConfig(MultiConfig config, RestAPIResults result) { }
        public void onRestHtml5UrlChanged(Html5Urls urls) { }
        public void onRestCustomConfigResponse(CustomConfigs config) { }
        public void onRestDeviceConfigResponse(DeviceConfigs configs) { }
        public void onRestUICustomConfigResponsse(UICustomizationConfigs config) { }
        public void onRestCustomizedFeaturesResponse(CustomedFeatures features, RestAPIResults result) { }
        public void onRestFeatureProvisionResponse(FeatureProvision provision, RestAPIResults result) { }
        public void onRestPortExpireResponse(PortExpire portExpire, RestAPIResults result) { }
        public void onRestGetRouteOptions(RouteOptionsResponse response) { }
        public void onRestSetRouteSelectedOption(string sitePathId) { }
        public void onRestGetNetTestServer(NetToolServerResponse response) { }
        public void onRestGetDefaultSite(AutonetTestServer response, RestAPIResults result) { }
        public void onRestReportConnectionTestResponse(RestAPIResults result) { }
        public void onRestDeviceStateResponse(RestAPIResults result) { }
        public void onRestLocalTimeError(RestAPIResults result) { }
        public void onRestUpgradeEvent(VersionResponse response, RestAPIResults result) { }
        public void onRestFaceDetectAbility(string ability, RestAPIResults result) { }
        public void onRestCallUrlInfo(CallInfoType type, CallUrlInfoResponse response, RestAPIResults result) { }
        public void onRestMeetingUserUrlInfo(CallUrlInfoResponse response, RestAPIResults result) { }
        public void onRestShareConferenceInfo(ShareConferenceInfoResponse response) { }
        public void onRestShareCodeInfo(ShareCodeVO response, RestAPIResults result) { }
        public void onRestValidatePasswordResult(RestAPIResults result) { }
        public void onRestCloudMeetingListChanged(List<CloudMeetingRoom> list, RestAPIResults result) { }
        public void onRestCloudMeetingConfigResult(CloudMeetingRoom cloudMeeting, RestAPIResults result) { }
        public void onRestModifyCloudMeetingResponse(RestAPIResults result) { }
        public void onRestGetMeetingNum(CloudMeetingData data, RestAPIResults result) { }
        public void onRestEndMeeting(EndMeetingResponse response, RestAPIResults result) { }
        public void onRestRecordAuthResult(RecordAuthor data, RestAPIResults result) { }
        public void onRestChargeStorageResult(ChargeStorage data, RestAPIResults result) { }
        public void onRestScheduledEventsResponse(ScheduledEvent[] events, RestAPIResults result) { }
        public void onRestSchedule(ScheduleResponse response, RestAPIResults result) { }
        public void onOnlyAllowScheduledcall(MeetingRoomScheduledCallData data) { }
        public void onRestModifyConferenceConfig(RestAPIResults result) { }
        public void onRestCallHistoryResult(string history, RestAPIResults result) { }
        public void onRestVodFolderInfoResult(string folders, RestAPIResults result) { }
        public void onRestVoteShortUrlResponse(VoteShortUrlResponse response, RestAPIResults result) { }
        public void onRestGetSoftSign(SignResponse response, RestAPIResults result) { }
        public void onRestThirdAppUrlResponse(ThirdAppUrlResponse response, RestAPIResults result) { }
        public void onRestEnterpriseContactsResult(EntContResponse response, RestAPIResults result) { }
        public void onRestQueryContactOnline(ContactOnlineResponse response, RestAPIResults result) { }
        public void onRestEnterpriseInfo(EnterpriseInfo response, RestAPIResults result) { }
        public void onRestAiUserInfo(AiUserInfoResponse response, RestAPIResults result) { }
        public void onRestAiUserProfile(AiUserProfileResponse response, RestAPIResults result) { }
        public void onRestGetEduClassesResult(List<ClassItem> classes, RestAPIResults result) { }
        public void onRestGetEduRoleResult(EduRoleResponse response, RestAPIResults result) { }
        public void onRestGetEduHYCloudRoomNoResult(EduHYCloudRoomNoResponse response, RestAPIResults result) { }
        public void onRestGetEduDeviceIpByDNResult(EduDeviceIpByDNResponse response, RestAPIResults result) { }
        public void onRestClearHandsResult(object response, RestAPIResults result) { }
        public void onRestVerifyResult(object response, RestAPIResults result) { }
        public void onRestEduSdkLoginResult(LoginResponse response, RestAPIResults result) { }
        public void onRestEduBindSdkAccountResult(object response, RestAPIResults result) { }
        public void onRestEduCreateLiveResult(LiveInfoResponse response, RestAPIResults result) { }
        public void onRestEduLiveControlResult(object response, RestAPIResults result) { }
        // IDatabaseMgrCallbacks
        public void onDBGetLoginUserListResult(List<DBLoginUserInfo> userList) { }
        public void onDBGetLoginUserResult(DBLoginUserInfo loginUser) { }
        public void onDBGetCallRecordInfoListResult(List<DBCallRecordInfo> callList) { }
        public void onDBScheduleInfoListResult(List<DBScheduleInfo> scheduleInfoList) { }
        // IAccessMgrCallbacks
        public void onAccessServerUserDeviceChanged(DeviceUpdateOp type, UserDevice device) { }
        /// <summary>
        /// Access-server connection changes are not passed on, so the app is not told when the
        /// signalling socket drops.
        /// </summary>
        public void onAccessServerConnChanged(WSConnectionStatus status) { }
        public void onAccessServerScheduleMeetingNotify(ScheduleMeetingContent smContent, ScheduledMeetingMsgType type) { }
        public void onAccessServerScheduleEventNotify(ScheduledEvent smContent, ScheduledEventType type) { }
        public void onAccessServerDeviceConfigChangedNotify(DeviceConfigs configs) { }
        public void onAccessServerFeatureProvisionChangedNotify(FeatureProvision provision) { }
        public void onAccessServerCustomedFeaturesChangedNotify(CustomedFeatures features) { }
        public void onAccessServerInviteCallNotify(CallUrlInfoResponse callInfo) { }
        public void onAccessServerUpdateProfilePicture(string pictureURL) { }
        public void onAccessServerRebootNotify() { }
        public void onAccessServerRecoveryNotify() { }
        public void onAccessServerUpgradeNotify() { }
        public void onAccessServerRecordControlNotify(bool isStart) { }
        public void onAccessServerContentControlNotify(bool isStart) { }
        public void onAccessServerCaptionNotify(CaptionNotify caption) { }
        public void onAccessServerInDRCNotify(InDRCNotify inDRC) { }
        public void onAccessServerDeltaTimeNotify(long deltaTime) { }
        public void onAccessServerVoteSignature(ConfMgmtVoteSignature votesig) { }
        public void onAccessServerVoteSignatureUser(ConfMgmtVoteSignatureUser user) { }
        public void onAccessServerAnswerPublish(ConfMgmtAnswerPublish result) { }
        public void onAccessServerCloseAnswerResult() { }
        public void onAccessServerHandDownNotify() { }
        public void onAccessServerValidateMailSuccessed() { }
        public void onAccessServerExpDateInfoUpdate(string expDate, int effectiveDays) { }
        public void onAccessServerUIStateNotify(string uiStateInfo) { }
        public void onAccessServerPortExpireNotify() { }
        public void onAccessServerInspection(bool start, string inspectionid) { }
        /// <summary>
        /// A hang-up pushed by the access server is dropped here; the call's end still reaches the
        /// app through onCallStateUpdated if the service reports it.
        /// </summary>
        public void onAccessServerHangUp() { }
        public void onAccessServerSwitchCamera() { }
        public void onNetWorkisAvailable() { }
        public void onAccessServerQueryDomain(string content) { }
        public void onAccessServerUserinfoUpdate(string content) { }
        public void onAccessServerLayoutList(LayoutList list) { }
        public void onAccessServerStateReport(StateReportRequest stateRequest) { }
        public void onIMStatusChanged(string status) { }
        public void onAccessServerTranslationSource(TranslationSource source) { }
        public void onAccessServerTranslator(Translator translator) { }
        public void onUpdateAggregateInterface() { }
        // IWhiteboardMgrCallbacks
        public void onWhiteboardServerConnChanged(WSConnectionStatus status) { }
        /// <summary>
        /// With these bodies empty, no whiteboard drawing event reaches the app.
        /// </summary>
        public void onWhiteboardOpened(int width, int height) { }
        public void onWhiteboardClosed() { }
        public void onWhiteboardLineDrawed(DrawLineResponseData data) { }
        public void onWhiteboardAllLinesCleared() { }
        public void onWhiteboardNotifyRecved(NotifyRecvedCommandMetaData data) { }
        // IAnnotationMgrCallbacks
        public void onAnnotationServerConnChanged(WSConnectionStatus status) { }
        /// <summary>
        /// Annotation events end here in the same way as the whiteboard ones above.
        /// </summary>
        public void onAnnotationOpened(int width, int height) { }
        public void onAnnotationClosed() { }
        public void onAnnotationLineDrawed(DrawLineResponseData data) { }
        public void onAnnotationAllLinesCleared() { }
        public void onAnnotationNotifyLineRecved(NotifyRecvedCommandMetaData data) { }
        #endregion
    }
}
