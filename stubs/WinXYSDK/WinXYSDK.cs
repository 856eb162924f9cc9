// Stand-in for the native media SDK (WinXYSDK): the call engine. It keeps its calls and settings in memory and
// answers through IWinXYSDKCallbacks as a device would, on a callback thread of its own, in order. No media flows.
//
// Signalling (what onCallMsgSendRequest hands out and notifyCallMsgReceived takes) is UTF-8 JSON with a "type":
//   invite  {"type":"invite","callIndex":n,"calleeUri":u,"callMode":m,"remoteUri":caller uri,"remoteName":Base64 of the caller's name}
//   accept  {"type":"accept","callIndex":n,"remoteUri":u}
//   bye     {"type":"bye","callIndex":n,"remoteUri":u,"reason":r}
//   dtmf    {"type":"dtmf","callIndex":n,"peerUri":u,"content":digits}
//   info    {"type":"info","callIndex":n,"uris":[..],"information":json}
//   addCallee / cancelAddCallee {"type":..,"callIndex":n,"uris":[..]}
// A received invite raises onCallInvitation (the call rings until acceptCall or endCall); a received bye ends the
// call; a received info raises onInformation. A call placed with startCall stays calling until the far end answers:
// a received accept connects it, a received bye ends it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WinXYSDK
{
    /// <summary>Log sink handed to the SDK (Utils.Common.SdkLog.log). level: 0 error, 1 warning, 2 info, 3 debug;
    /// messages above WinXYSDKParamManaged.logLevel are not written.</summary>
    public delegate void LogCallback(int level, string message);

    public class WinXYSDK
    {
        private const int LOG_ERROR = 0;
        private const int LOG_WARN = 1;
        private const int LOG_INFO = 2;
        private const int LOG_DEBUG = 3;

        private const string SIG_VERSION = "1";

        private const string RECORD_RECORDING = "RECORDING";
        private const string RECORD_PAUSED = "PAUSED";
        private const string RECORD_STOPPED = "STOPPED";

        private class Call
        {
            public int index;
            public bool incoming;
            public CallStateManaged state;
            public int callMode;
            public string remoteUri;
            public string remoteName;              // plain text
            public string signalledName;           // Base64 as the invite carried it (incoming calls)
            public string localName;
            public List<string> participants = new List<string>();   // remote parties, remoteUri first
            public List<string> pendingCallees = new List<string>(); // added with addOtherCallee, not cancelled
            public HashSet<MediaMuteTypeManaged> mutes = new HashSet<MediaMuteTypeManaged>();
            public bool audioMuteByMode;
            public bool videoMuteByMode;
            public string dtmf = "";
            public bool dualStream;
            public DualStreamModeManaged dualStreamMode;
            public bool whiteboard;
            public bool annotation;
            public string recordState = RECORD_STOPPED;
        }

        private readonly object mLock = new object();
        private readonly WinXYSDKParamManaged mParam;
        private readonly IWinXYSDKCallbacks mCallbacks;
        private readonly LogCallback mLog;
        private readonly BlockingCollection<Action> mEvents = new BlockingCollection<Action>();
        private readonly Thread mEventThread;
        private bool mShutdown;

        private readonly Dictionary<int, Call> mCalls = new Dictionary<int, Call>();
        private int mLastCallIndex = 0;
        private int mActiveCallIndex = -1;

        private readonly JObject mConfig = new JObject();
        private UILayoutResourceManaged[] mLayoutResources = new UILayoutResourceManaged[0];

        private string mMediaFile;
        private long mMediaFilePosition;

        public WinXYSDK(WinXYSDKParamManaged param, IWinXYSDKCallbacks callbacks, LogCallback log)
        {
            mParam = param ?? new WinXYSDKParamManaged();
            mCallbacks = callbacks;
            mLog = log;
            mEventThread = new Thread(RunEvents) { IsBackground = true, Name = "WinXYSDK callbacks" };
            mEventThread.Start();
            Log(LOG_INFO, "WinXYSDK started, sysType " + mParam.sysType + ", machine " + mParam.nemoMachineType);
        }

        #region plumbing
        private void Log(int level, string message)
        {
            if (mLog == null || level > mParam.logLevel)
            {
                return;
            }
            try
            {
                mLog(level, "[WinXYSDK] " + message);
            }
            catch (Exception)
            {
            }
        }

        private void RunEvents()
        {
            foreach (Action a in mEvents.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    Log(LOG_ERROR, "callback failed: " + ex);
                }
            }
        }

        /// <summary>Queues a callback; callbacks run on the callback thread in the order queued.</summary>
        private void Post(Action a)
        {
            lock (mLock)
            {
                if (mShutdown || mCallbacks == null)
                {
                    return;
                }
                mEvents.Add(a);
            }
        }

        private void Store(string name, object value)
        {
            Log(LOG_DEBUG, name + ": " + (value is Array ? string.Join(",", ((Array)value).Cast<object>()) : Convert.ToString(value)));
        }

        private JObject ParseJson(string json, string what)
        {
            try
            {
                return JObject.Parse(json);
            }
            catch (Exception ex)
            {
                Log(LOG_WARN, what + ": not a JSON object: " + ex.Message);
                return null;
            }
        }

        private static string ToBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        private static string FromBase64(string base64)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? ""));
            }
            catch (FormatException)
            {
                return base64;
            }
        }

        private static string[] Strings(JToken token)
        {
            JArray array = token as JArray;
            if (array == null)
            {
                return new string[0];
            }
            return array.Select(t => t.Type == JTokenType.Object ? (string)t["uri"] : (string)t)
                .Where(s => !string.IsNullOrEmpty(s)).ToArray();
        }

        private string ConfigString(string key)
        {
            lock (mLock)
            {
                JToken t = mConfig[key];
                return t != null && t.Type != JTokenType.Null ? t.ToString() : "";
            }
        }

        private void SendSignal(JObject msg)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(msg.ToString(Formatting.None));
            Log(LOG_DEBUG, "signalling out: " + msg.ToString(Formatting.None));
            Post(() => mCallbacks.onCallMsgSendRequest(bytes, false));
        }

        private Call FindCall(int callIndex, string what)
        {
            Call call;
            if (!mCalls.TryGetValue(callIndex, out call))
            {
                Log(LOG_WARN, what + ": no call " + callIndex);
                return null;
            }
            return call;
        }

        private void RaiseCallState(int callIndex, CallStateManaged state, string reason)
        {
            CallStateChangedInfoManaged info = new CallStateChangedInfoManaged { callIndex = callIndex, state = state, reason = reason ?? "" };
            Log(LOG_INFO, "call " + callIndex + " state " + state + (string.IsNullOrEmpty(reason) ? "" : ", reason " + reason));
            Post(() => mCallbacks.onCallStateUpdated(info));
        }

        /// <summary>Raises onVideoStreamChanged with one active view per remote party of the call (none without a call);
        /// the caller's name as its invite carried it.</summary>
        private void RaiseLayout(Call call)
        {
            List<LayoutInfoManaged> infos = new List<LayoutInfoManaged>();
            if (call != null && call.state == CallStateManaged.CALL_STATE_CONNECTED)
            {
                for (int i = 0; i < call.participants.Count; i++)
                {
                    string name = i == 0 && !string.IsNullOrEmpty(call.remoteName) ? call.remoteName : call.participants[i];
                    infos.Add(new LayoutInfoManaged
                    {
                        layoutVideoState = LayoutVideoStateManaged.ANS_VIDEO_STATE_ACTIVE,
                        dataSourceID = call.index + ":" + call.participants[i],
                        isAudioMute = false,
                        layoutUIResources = new UILayoutResourceManaged { viewId = i < mLayoutResources.Length && mLayoutResources[i] != null ? mLayoutResources[i].viewId : IntPtr.Zero },
                        remoteName = i == 0 && call.signalledName != null ? call.signalledName : ToBase64(name)
                    });
                }
            }
            LayoutChangedInfoManaged layout = new LayoutChangedInfoManaged { layoutInfos = infos.ToArray() };
            Post(() => mCallbacks.onVideoStreamChanged(layout));
        }

        private void SetActive(int callIndex)
        {
            mActiveCallIndex = callIndex;
        }

        private void RemoveCall(Call call, string reason)
        {
            bool wasConnected = call.state == CallStateManaged.CALL_STATE_CONNECTED;
            mCalls.Remove(call.index);
            call.state = CallStateManaged.CALL_STATE_ENDED;
            if (mActiveCallIndex == call.index)
            {
                Call other = mCalls.Values.FirstOrDefault(c => c.state == CallStateManaged.CALL_STATE_CONNECTED);
                mActiveCallIndex = other != null ? other.index : -1;
            }
            // what was running in the call stops with it
            int index = call.index;
            if (call.dualStream)
            {
                DualStreamModeManaged mode = call.dualStreamMode;
                Post(() => mCallbacks.onDualStreamStateChanged(index, DualStreamStateManaged.DUALSTREAM_STATE_IDLE, mode, reason ?? ""));
            }
            if (call.whiteboard)
            {
                WhiteboardStateInfoManaged wb = new WhiteboardStateInfoManaged { isStarted = false, url = BoardPath("whiteboard", call), data = "" };
                Post(() => mCallbacks.onWhiteboardStateChanged(wb));
            }
            if (call.annotation)
            {
                AnnotationStateInfoManaged an = new AnnotationStateInfoManaged { isStarted = false, url = BoardPath("annotation", call) };
                Post(() => mCallbacks.onAnnotationStateChanged(an));
            }
            if (call.recordState != RECORD_STOPPED)
            {
                call.recordState = RECORD_STOPPED;
                RaiseRecordState(call);
            }
            RaiseCallState(index, CallStateManaged.CALL_STATE_ENDED, reason);
            if (wasConnected)
            {
                RaiseLayout(mCalls.ContainsKey(mActiveCallIndex) ? mCalls[mActiveCallIndex] : null);
            }
        }
        #endregion

        #region calls
        public string getSigVersion()
        {
            return SIG_VERSION;
        }

        public int generateCallIndex()
        {
            lock (mLock)
            {
                return ++mLastCallIndex;
            }
        }

        public int getActiveCallIndex()
        {
            lock (mLock)
            {
                return mActiveCallIndex;
            }
        }

        /// <summary>Places a call (MakeCallInfo JSON): CALL_STATE_CALLING and the invite sent; the far end's accept
        /// connects it (notifyCallMsgReceived). A call without callee ends at once.</summary>
        public void startCall(string json)
        {
            JObject req = ParseJson(json, "startCall");
            if (req == null)
            {
                return;
            }
            lock (mLock)
            {
                int index = (int?)req["call_index"] ?? 0;
                if (index <= 0 || mCalls.ContainsKey(index))
                {
                    index = generateCallIndex();
                }
                string callee = (string)req["callee_uri"] ?? "";
                Call call = new Call
                {
                    index = index,
                    incoming = false,
                    callMode = (int?)req["call_mode"] ?? 0,
                    remoteUri = callee,
                    remoteName = string.IsNullOrEmpty((string)req["append"]) ? callee : (string)req["append"],
                    localName = string.IsNullOrEmpty((string)req["local_display_name"]) ? ConfigString("displayName") : (string)req["local_display_name"],
                    state = CallStateManaged.CALL_STATE_CALLING
                };
                Log(LOG_INFO, "startCall " + index + " to " + callee);
                RaiseCallState(index, CallStateManaged.CALL_STATE_CALLING, "");
                if (callee.Length == 0)
                {
                    RaiseCallState(index, CallStateManaged.CALL_STATE_ENDED, "INVALID_CALLEE");
                    return;
                }
                call.participants.Add(callee);
                call.participants.AddRange(Strings(req["group_call"]).Where(u => u != callee));
                mCalls[index] = call;

                SendSignal(new JObject
                {
                    ["type"] = "invite",
                    ["callIndex"] = index,
                    ["calleeUri"] = callee,
                    ["callMode"] = call.callMode,
                    ["remoteUri"] = ConfigString("uri"),
                    ["remoteName"] = ToBase64(call.localName)
                });
            }
        }

        /// <summary>Answers a ringing incoming call (AcceptCallInfo JSON): the accept sent, CALL_STATE_CONNECTED.</summary>
        public void acceptCall(string json)
        {
            JObject req = ParseJson(json, "acceptCall");
            if (req == null)
            {
                return;
            }
            lock (mLock)
            {
                int index = (int?)req["call_index"] ?? -1;
                Call call = FindCall(index, "acceptCall");
                if (call == null || !call.incoming || call.state != CallStateManaged.IDLE)
                {
                    Log(LOG_WARN, "acceptCall: call " + index + " is not ringing");
                    return;
                }
                call.callMode = (int?)req["call_mode"] ?? call.callMode;
                SendSignal(new JObject { ["type"] = "accept", ["callIndex"] = index, ["remoteUri"] = call.remoteUri });
                call.state = CallStateManaged.CALL_STATE_CONNECTED;
                SetActive(index);
                RaiseCallState(index, CallStateManaged.CALL_STATE_CONNECTED, "");
                RaiseLayout(call);
            }
        }

        /// <summary>Hangs up (or declines) a call: the bye sent, CALL_STATE_ENDED with the reason.</summary>
        public void endCall(int callIndex, string reason)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "endCall");
                if (call == null)
                {
                    return;
                }
                SendSignal(new JObject { ["type"] = "bye", ["callIndex"] = callIndex, ["remoteUri"] = call.remoteUri, ["reason"] = reason ?? "" });
                RemoveCall(call, reason);
            }
        }

        public void changeCallMode(int callIndex, int callMode, bool audioMute, bool videoMute)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "changeCallMode");
                if (call != null)
                {
                    call.callMode = callMode;
                    call.audioMuteByMode = audioMute;
                    call.videoMuteByMode = videoMute;
                    Log(LOG_INFO, "call " + callIndex + " mode " + callMode + ", audio mute " + audioMute + ", video mute " + videoMute);
                }
            }
        }

        public void setForcedFocus(int callIndex, bool isFocus)
        {
            lock (mLock)
            {
                FindCall(callIndex, "setForcedFocus");
            }
        }

        public void mute(int callIndex, MediaMuteTypeManaged type, bool bMute)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "mute");
                if (call == null)
                {
                    return;
                }
                if (bMute)
                    call.mutes.Add(type);
                else
                    call.mutes.Remove(type);
                Log(LOG_INFO, "call " + callIndex + " " + type + (bMute ? " muted" : " unmuted"));
            }
        }

        public void dialDtmf(int callIndex, string peerUri, string content)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "dialDtmf");
                if (call == null)
                {
                    return;
                }
                call.dtmf += content;
                SendSignal(new JObject { ["type"] = "dtmf", ["callIndex"] = callIndex, ["peerUri"] = peerUri ?? call.remoteUri, ["content"] = content ?? "" });
            }
        }

        public void sendInformation(int callIndex, string[] uriList, string info)
        {
            lock (mLock)
            {
                if (FindCall(callIndex, "sendInformation") == null)
                {
                    return;
                }
                SendSignal(new JObject { ["type"] = "info", ["callIndex"] = callIndex, ["uris"] = new JArray(uriList ?? new string[0]), ["information"] = info ?? "" });
            }
        }

        /// <summary>Invites more callees into the call (AddOtherCalleeInfo JSON): each gets onConfereeStateChanged "CALLING".</summary>
        public void addOtherCallee(string json)
        {
            JObject req = ParseJson(json, "addOtherCallee");
            if (req == null)
            {
                return;
            }
            lock (mLock)
            {
                int index = (int?)req["call_index"] ?? -1;
                Call call = FindCall(index, "addOtherCallee");
                if (call == null)
                {
                    return;
                }
                string[] uris = Strings(req["call_added_uris"]).Where(u => !call.pendingCallees.Contains(u)).ToArray();
                if (uris.Length == 0)
                {
                    return;
                }
                call.pendingCallees.AddRange(uris);
                SendSignal(new JObject { ["type"] = "addCallee", ["callIndex"] = index, ["uris"] = new JArray(uris) });
                foreach (string uri in uris)
                {
                    ConfereeStateInfoManaged info = new ConfereeStateInfoManaged { callIndex = index, uri = uri, state = "CALLING" };
                    Post(() => mCallbacks.onConfereeStateChanged(info));
                }
            }
        }

        /// <summary>Withdraws invited callees (CancelAddCallee JSON): each gets onConfereeStateChanged "CANCELED".</summary>
        public void cancelAddCallee(string json)
        {
            JObject req = ParseJson(json, "cancelAddCallee");
            if (req == null)
            {
                return;
            }
            lock (mLock)
            {
                int index = (int?)req["call_index"] ?? -1;
                Call call = FindCall(index, "cancelAddCallee");
                if (call == null)
                {
                    return;
                }
                string[] uris = Strings(req["call_added_uris"]).Where(u => call.pendingCallees.Contains(u)).ToArray();
                if (uris.Length == 0)
                {
                    return;
                }
                call.pendingCallees.RemoveAll(u => uris.Contains(u));
                SendSignal(new JObject { ["type"] = "cancelAddCallee", ["callIndex"] = index, ["uris"] = new JArray(uris) });
                foreach (string uri in uris)
                {
                    ConfereeStateInfoManaged info = new ConfereeStateInfoManaged { callIndex = index, uri = uri, state = "CANCELED" };
                    Post(() => mCallbacks.onConfereeStateChanged(info));
                }
            }
        }

        /// <summary>Pushed signalling from the access server (see the message forms at the top of the file).</summary>
        public void notifyCallMsgReceived(byte[] sigMsg, bool isSurv)
        {
            if (sigMsg == null || sigMsg.Length == 0)
            {
                return;
            }
            string text = Encoding.UTF8.GetString(sigMsg);
            Log(LOG_DEBUG, "signalling in: " + text);
            if (isSurv)
            {
                Store("surveillanceSignal", text);
                return;
            }
            JObject msg = ParseJson(text, "notifyCallMsgReceived");
            if (msg == null)
            {
                return;
            }
            string type = (string)msg["type"] ?? "";
            int index = (int?)msg["callIndex"] ?? 0;
            lock (mLock)
            {
                switch (type)
                {
                    case "invite":
                        {
                            if (index <= 0 || mCalls.ContainsKey(index))
                            {
                                index = generateCallIndex();
                            }
                            string remoteUri = (string)msg["remoteUri"] ?? "";
                            string remoteName = (string)msg["remoteName"];
                            if (string.IsNullOrEmpty(remoteName))
                            {
                                remoteName = ToBase64(remoteUri);
                            }
                            Call call = new Call
                            {
                                index = index,
                                incoming = true,
                                callMode = (int?)msg["callMode"] ?? 0,
                                remoteUri = remoteUri,
                                remoteName = FromBase64(remoteName),
                                signalledName = remoteName,
                                localName = ConfigString("displayName"),
                                state = CallStateManaged.IDLE
                            };
                            call.participants.Add(remoteUri);
                            mCalls[index] = call;
                            Log(LOG_INFO, "incoming call " + index + " from " + remoteUri);
                            IncomingCallInfoManaged info = new IncomingCallInfoManaged
                            {
                                callInfo = new CallInfoManaged { callIndex = index, remoteName = remoteName, remoteUri = remoteUri }
                            };
                            Post(() => mCallbacks.onCallInvitation(info));
                            break;
                        }
                    case "accept":
                        {
                            Call call = FindCall(index, "accept");
                            if (call != null && !call.incoming && call.state == CallStateManaged.CALL_STATE_CALLING)
                            {
                                call.state = CallStateManaged.CALL_STATE_CONNECTED;
                                SetActive(index);
                                RaiseCallState(index, CallStateManaged.CALL_STATE_CONNECTED, "");
                                RaiseLayout(call);
                            }
                            break;
                        }
                    case "bye":
                        {
                            Call call = FindCall(index, "bye");
                            if (call != null)
                            {
                                RemoveCall(call, (string)msg["reason"] ?? "");
                            }
                            break;
                        }
                    case "info":
                        {
                            if (FindCall(index, "info") != null)
                            {
                                string information = (string)msg["information"] ?? "";
                                int callIndex = index;
                                Post(() => mCallbacks.onInformation(callIndex, information));
                            }
                            break;
                        }
                    default:
                        Log(LOG_WARN, "signalling of unknown type '" + type + "' ignored");
                        break;
                }
            }
        }

        public void notifyNetworkChanged(string ipAddr, int networkType, string netKey)
        {
            Store("network", new object[] { ipAddr, networkType, netKey });
        }
        #endregion

        #region recording
        private void RaiseRecordState(Call call)
        {
            RecordStateChangedManaged info = new RecordStateChangedManaged
            {
                state = call.recordState
            };
            Post(() => mCallbacks.onRecordingStateChanged(info));
        }

        public void requestStartRecording(int callIndex, string remoteUri, bool isLocal)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "requestStartRecording");
                if (call == null || call.state != CallStateManaged.CALL_STATE_CONNECTED || call.recordState != RECORD_STOPPED)
                {
                    return;
                }
                call.recordState = RECORD_RECORDING;
                RaiseRecordState(call);
            }
        }

        /// <summary>"PAUSE_RECORD" / "RESUME_RECORD": acknowledged through onOperateRecordAck, then the new state.</summary>
        public void requestOperateRecording(int callIndex, string remoteUri, string operation)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "requestOperateRecording");
                if (call == null)
                {
                    return;
                }
                string from = operation == "PAUSE_RECORD" ? RECORD_RECORDING : operation == "RESUME_RECORD" ? RECORD_PAUSED : null;
                bool ok = from != null && call.recordState == from;
                string ack = new JObject
                {
                    ["callIndex"] = callIndex,
                    ["remoteUri"] = remoteUri ?? "",
                    ["operation"] = operation ?? "",
                    ["result"] = ok ? "OK" : "FAILED"
                }.ToString(Formatting.None);
                Post(() => mCallbacks.onOperateRecordAck(ack));
                if (ok)
                {
                    call.recordState = operation == "PAUSE_RECORD" ? RECORD_PAUSED : RECORD_RECORDING;
                    RaiseRecordState(call);
                }
            }
        }

        public void requestStopRecording(int callIndex, string remoteUri)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "requestStopRecording");
                if (call == null || call.recordState == RECORD_STOPPED)
                {
                    return;
                }
                call.recordState = RECORD_STOPPED;
                RaiseRecordState(call);
            }
        }
        #endregion

        #region content, whiteboard, annotation
        /// <summary>The drawing board's socket path on the access server: /whiteboard?room={remote uri} or
        /// /annotation?room={remote uri}, the same for every party of the meeting.</summary>
        private static string BoardPath(string kind, Call call)
        {
            return "/" + kind + "?room=" + Uri.EscapeDataString(call.remoteUri ?? "");
        }

        public void dualStreamStart(int callIndex, DualStreamModeManaged mode, DualStreamTypeManaged type, bool bEnableAnnotation)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "dualStreamStart");
                if (call == null || call.state != CallStateManaged.CALL_STATE_CONNECTED)
                {
                    return;
                }
                call.dualStream = true;
                call.dualStreamMode = mode;
                Post(() => mCallbacks.onDualStreamStateChanged(callIndex, DualStreamStateManaged.DUALSTREAM_STATE_STARTED, mode, ""));
            }
        }

        public void dualStreamStop(int callIndex, DualStreamModeManaged mode, DualStreamTypeManaged type)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "dualStreamStop");
                if (call == null || !call.dualStream)
                {
                    return;
                }
                call.dualStream = false;
                Post(() => mCallbacks.onDualStreamStateChanged(callIndex, DualStreamStateManaged.DUALSTREAM_STATE_IDLE, mode, ""));
            }
        }

        public void whiteboardStart(int callIndex, string data)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "whiteboardStart");
                if (call == null || call.state != CallStateManaged.CALL_STATE_CONNECTED)
                {
                    return;
                }
                call.whiteboard = true;
                WhiteboardStateInfoManaged info = new WhiteboardStateInfoManaged { isStarted = true, url = BoardPath("whiteboard", call), data = data ?? "" };
                Post(() => mCallbacks.onWhiteboardStateChanged(info));
            }
        }

        public void whiteboardStop(int callIndex)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "whiteboardStop");
                if (call == null || !call.whiteboard)
                {
                    return;
                }
                call.whiteboard = false;
                WhiteboardStateInfoManaged info = new WhiteboardStateInfoManaged { isStarted = false, url = BoardPath("whiteboard", call), data = "" };
                Post(() => mCallbacks.onWhiteboardStateChanged(info));
            }
        }

        public void annotationStart(int callIndex)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "annotationStart");
                if (call == null || call.state != CallStateManaged.CALL_STATE_CONNECTED)
                {
                    return;
                }
                call.annotation = true;
                AnnotationStateInfoManaged info = new AnnotationStateInfoManaged { isStarted = true, url = BoardPath("annotation", call) };
                Post(() => mCallbacks.onAnnotationStateChanged(info));
            }
        }

        public void annotationStop(int callIndex)
        {
            lock (mLock)
            {
                Call call = FindCall(callIndex, "annotationStop");
                if (call == null || !call.annotation)
                {
                    return;
                }
                call.annotation = false;
                AnnotationStateInfoManaged info = new AnnotationStateInfoManaged { isStarted = false, url = BoardPath("annotation", call) };
                Post(() => mCallbacks.onAnnotationStateChanged(info));
            }
        }
        #endregion

        #region layout, roster, statistics
        public void setLayoutConfig(LayoutModeManaged layoutMode, UILayoutResourceManaged[] uiResources)
        {
            lock (mLock)
            {
                mLayoutResources = uiResources ?? new UILayoutResourceManaged[0];
            }
            Store("setLayoutConfig", layoutMode);
        }

        /// <summary>Raises onVideoStreamChanged with the layout of the active call.</summary>
        public void requestLayoutInfo()
        {
            lock (mLock)
            {
                Call call;
                mCalls.TryGetValue(mActiveCallIndex, out call);
                RaiseLayout(call);
            }
        }

        public void setLayoutForceTarget(uint partId)
        {
            Store("setLayoutForceTarget", partId);
        }

        public void toggleCustomLayout(bool enabled, bool needRoster)
        {
            Store("toggleCustomLayout", new[] { enabled, needRoster });
        }

        public void customLayout(CustomLayoutInfoManaged layoutInfo)
        {
            Store("customLayout", layoutInfo);
        }

        public void setManualPollingMode(bool enable)
        {
            Store("setManualPollingMode", enable);
        }

        public void subscribeRoster(string[] devices)
        {
            Store("subscribeRoster", devices);
        }

        public void subscribeInOutReminder(bool isSubscribe)
        {
            Store("subscribeInOutReminder", isSubscribe);
        }

        /// <summary>Raises onRosterChanged with the page [startIndex, startIndex + length) of the active call's parties.</summary>
        public void requestRoster(int startIndex, int length)
        {
            lock (mLock)
            {
                Call call = FindCall(mActiveCallIndex, "requestRoster");
                if (call == null)
                {
                    return;
                }
                int start = Math.Max(0, startIndex);
                int count = length > 0 ? length : call.participants.Count;
                RosterInfoManaged info = new RosterInfoManaged
                {
                    callIndex = call.index,
                    participantCount = call.participants.Count,
                    participants = call.participants.Skip(start).Take(count).ToArray()
                };
                Post(() => mCallbacks.onRosterChanged(info));
            }
        }

        public void getStatistics(XYSDKStatisticsManaged sta)
        {
        }

        private static int Bandwidth(int width, int height, int frameRate)
        {
            // about 0.05 bit a pixel, in kbps
            return (int)((long)width * height * frameRate / 20000);
        }

        private static JObject VideoInfo(string codec, int width, int height, int frameRate)
        {
            return new JObject
            {
                ["codecType"] = codec,
                ["actBw"] = Bandwidth(width, height, frameRate),
                ["frameRate"] = frameRate,
                ["resolution"] = width + "x" + height
            };
        }

        /// <summary>Statistics of the active connected call as JSON (the form of Service.Types.StatisticsInfo); empty without one.
        /// What is sent follows the camera's capture format and the mutes; each remote party sends 1280x720 at 30 fps.</summary>
        public string getStatisticsInfo()
        {
            lock (mLock)
            {
                Call call;
                if (!mCalls.TryGetValue(mActiveCallIndex, out call) || call.state != CallStateManaged.CALL_STATE_CONNECTED)
                {
                    return "";
                }
                const int AUDIO_BW = 48;
                NativeMedia media = NativeMedia.GetInstance();
                bool audioMuted = call.audioMuteByMode || media.IsMicMuted
                    || call.mutes.Contains(MediaMuteTypeManaged.MEDIA_MUTE_AUDIO) || call.mutes.Contains(MediaMuteTypeManaged.MEDIAMUTE_TYPE_AUDIO_CAPTURE);
                bool videoMuted = call.videoMuteByMode || call.mutes.Contains(MediaMuteTypeManaged.MEDIAMUTE_TYPE_VIDEO_CAPTURE);
                VideoCaptureCapabilityManaged cap = videoMuted ? null : media.GetCaptureFormat(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA);

                JArray audioRx = new JArray();
                JArray videoRx = new JArray();
                for (int i = 0; i < call.participants.Count; i++)
                {
                    string name = i == 0 && !string.IsNullOrEmpty(call.remoteName) ? call.remoteName : call.participants[i];
                    audioRx.Add(new JObject { ["codecType"] = "OPUS", ["disName"] = name, ["actBw"] = AUDIO_BW });
                    JObject v = VideoInfo("H264", 1280, 720, 30);
                    v["disName"] = name;
                    v["participantId"] = (i + 1).ToString();
                    videoRx.Add(v);
                }
                JArray audioTx = new JArray(new JObject { ["codecType"] = "OPUS", ["disName"] = call.localName ?? "", ["actBw"] = audioMuted ? 0 : AUDIO_BW });
                JArray videoTx = new JArray(cap != null ? VideoInfo("H264", cap.width, cap.height, cap.frameRate) : VideoInfo("H264", 0, 0, 0));
                JArray contentTx = call.dualStream ? new JArray(VideoInfo("H264", 1920, 1080, 5)) : new JArray();

                int txBw = audioTx.Sum(t => (int)t["actBw"]) + videoTx.Sum(t => (int)t["actBw"]) + contentTx.Sum(t => (int)t["actBw"]);
                int rxBw = audioRx.Sum(t => (int)t["actBw"]) + videoRx.Sum(t => (int)t["actBw"]);
                JObject stats = new JObject
                {
                    ["people"] = new JObject { ["audioRxInfo"] = audioRx, ["audioTxInfo"] = audioTx, ["videoRxInfo"] = videoRx, ["videoTxInfo"] = videoTx },
                    ["content"] = new JObject { ["audioRxInfo"] = new JArray(), ["audioTxInfo"] = new JArray(), ["videoRxInfo"] = new JArray(), ["videoTxInfo"] = contentTx },
                    ["networkInfo"] = new JObject
                    {
                        ["rtt"] = 0, ["rxDetectBw"] = rxBw, ["rxJitter"] = 0, ["rxLost"] = 0,
                        ["txDetectBw"] = txBw, ["txJitter"] = 0, ["txLost"] = 0
                    },
                    ["encryptType"] = new JObject { ["pAEncrypt"] = "NONE", ["pVEncrypt"] = "NONE", ["cAEncrypt"] = "NONE", ["cVEncrypt"] = "NONE" }
                };
                return stats.ToString(Formatting.None);
            }
        }

        /// <summary>No surveillance stream is received by the stand-in: no statistics.</summary>
        public string getSurvStatistics()
        {
            return "";
        }

        public byte[] takePictureBySourceId(string dataSourceId)
        {
            // no decoded frames: the renderer is not rebuilt
            return null;
        }
        #endregion

        #region media file
        private void RaiseMediaFileEvent(MediaFileEventTypeMananged type, int errorCode)
        {
            MediaFileEventArgMananged arg = new MediaFileEventArgMananged
            {
                eventType = type,
                errorCode = errorCode,
                position = mMediaFilePosition,
                hasAudio = type != MediaFileEventTypeMananged.MEDIAFILE_EVENTERROR,
                hasVideo = false
            };
            Post(() => mCallbacks.onMediaFileEvent(arg));
        }

        public void mediaFilePrepare(string fileName, float volume)
        {
            lock (mLock)
            {
                mMediaFile = fileName;
                mMediaFilePosition = 0;
            }
            Store("mediaFileVolume", volume);
        }

        /// <summary>MEDIAFILE_EVENTSTARTED, or MEDIAFILE_EVENTERROR when no file was prepared or it does not exist.</summary>
        public void mediaFileStart()
        {
            lock (mLock)
            {
                bool exists = !string.IsNullOrEmpty(mMediaFile) && File.Exists(mMediaFile);
                RaiseMediaFileEvent(exists ? MediaFileEventTypeMananged.MEDIAFILE_EVENTSTARTED : MediaFileEventTypeMananged.MEDIAFILE_EVENTERROR, exists ? 0 : -1);
            }
        }

        public void mediaFilePause()
        {
            Store("mediaFilePaused", true);
        }

        public void mediaFileStop()
        {
            lock (mLock)
            {
                if (mMediaFile != null)
                {
                    RaiseMediaFileEvent(MediaFileEventTypeMananged.MEDIAFILE_EVENTENDED, 0);
                }
            }
        }

        public void mediaFileSeek(long position)
        {
            lock (mLock)
            {
                mMediaFilePosition = position;
            }
        }

        public void mediaFileAdjustVolume(float volume)
        {
            Store("mediaFileVolume", volume);
        }

        public void mediaFileRelease()
        {
            lock (mLock)
            {
                mMediaFile = null;
                mMediaFilePosition = 0;
            }
        }

        public void setMediaFileShareOnlyMode()
        {
            Store("setMediaFileShareOnlyMode", true);
        }

        public void getMediaFileType(string fileName, MediaFileInfoManaged info)
        {
            Store("getMediaFileType", fileName);
        }

        public void setSpkSampleRate(int sampleRate)
        {
            Store("setSpkSampleRate", sampleRate);
        }
        #endregion

        #region audio
        /// <summary>Looks at the recording to diagnose: a JSON result naming the file, its size and the checks asked for.</summary>
        public string audioDiagnoseProcess(string wavPath, bool isReverbEn, bool isClockDriftEn, bool isInitDelayEn)
        {
            bool exists = !string.IsNullOrEmpty(wavPath) && File.Exists(wavPath);
            return new JObject
            {
                ["result"] = exists ? 0 : -1,
                ["file"] = wavPath ?? "",
                ["size"] = exists ? new FileInfo(wavPath).Length : 0,
                ["reverb"] = isReverbEn,
                ["clockDrift"] = isClockDriftEn,
                ["initDelay"] = isInitDelayEn
            }.ToString(Formatting.None);
        }

        public void setAudioFeatures(uint moduleMask, uint features, uint initDelay)
        {
            Store("setAudioFeatures", new[] { moduleMask, features, initDelay });
        }

        public void setAudioMusicMode(bool enabled)
        {
            Store("setAudioMusicMode", enabled);
        }

        public void setMicDataByAEEnabled(bool enabled)
        {
            Store("setMicDataByAEEnabled", enabled);
        }

        public void enableNeedSpeakers(bool enabled)
        {
            Store("enableNeedSpeakers", enabled);
        }

        public void setAudioDeviceSources(AudioDeviceSourceManaged[] sources, bool isContent)
        {
            Store("setAudioDeviceSources:" + isContent, sources);
        }

        public void setMicFixedGain(int gain)
        {
            Store("setMicFixedGain", gain);
        }

        public void setMicArrayProcess(MicArrayProcessManaged processingMode, int param)
        {
            Store("setMicArrayProcess", new object[] { processingMode, param });
        }

        public void setFilterBankDelayMode(uint mode)
        {
            Store("setFilterBankDelayMode", mode);
        }

        public void setAudioInDRCParam(int gain)
        {
            Store("setAudioInDRCParam", gain);
        }

        public void enableAEDumper(string path, uint capacityInMB)
        {
            Store("AEDumper", new object[] { path, capacityInMB });
        }

        public void disableAEDumper()
        {
            Store("AEDumper", null);
        }

        public void markAEDumper()
        {
            Store("markAEDumper", DateTime.Now);
        }

        public void setMediaDumpMask(uint dumpMask)
        {
            Store("setMediaDumpMask", dumpMask);
        }

        public void notifyAudioDeviceEvent(AudioDeviceTypeManaged type, AudioDeviceEventManaged evt)
        {
            Store("notifyAudioDeviceEvent:" + type, evt);
        }

        public void setAudioDeviceParam(AudioDeviceTypeManaged type, AudioDeviceParamManaged param)
        {
            Store("setAudioDeviceParam:" + type, param);
        }

        public void setAudioPeakMeterEnabled(bool enabled)
        {
            Store("setAudioPeakMeterEnabled", enabled);
        }

        public void setAudioLpbSupported(bool supported)
        {
            Store("setAudioLpbSupported", supported);
        }

        public void setAudioConfigPath(string path)
        {
            Store("setAudioConfigPath", path);
        }

        public void setAELoggingFolder(string folder)
        {
            Store("setAELoggingFolder", folder);
        }

        public void setNConsoleAudioConfig(string json)
        {
            Store("setNConsoleAudioConfig", json);
        }
        #endregion

        #region configuration
        /// <summary>Merges the keys of the JSON object into the SDK's configuration (the provision config gives
        /// "uri" and "displayName", which signalling carries).</summary>
        public void setConfig(string json)
        {
            JObject cfg = ParseJson(json, "setConfig");
            if (cfg == null)
            {
                return;
            }
            lock (mLock)
            {
                mConfig.Merge(cfg, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            }
            Log(LOG_DEBUG, "setConfig: " + string.Join(",", cfg.Properties().Select(p => p.Name)));
        }

        public void setContentSupport(bool supported)
        {
            Store("setContentSupport", supported);
        }

        public void setDualStreamSupport(bool supported)
        {
            Store("setDualStreamSupport", supported);
        }

        public void setExStreamUIResource(IntPtr handle)
        {
            Store("setExStreamUIResource", handle);
        }

        public void setVAProcessor4Encoder(IntPtr[] pool)
        {
            Store("setVAProcessor4Encoder", pool);
        }

        public void setVideoCodecFramework(HWCodecFrameworkManaged framework)
        {
            Store("setVideoCodecFramework", framework);
        }

        public void orientationChanged(int orientation)
        {
            Store("orientationChanged", orientation);
        }

        public void farEndHardwareControl(int participantId, FECCCommandMananged command, int angle)
        {
            Store("farEndHardwareControl", new object[] { participantId, command, angle });
        }

        public void enableLocalFD(bool enabled)
        {
            Store("enableLocalFD", enabled);
        }

        public void enableVideoInputAbnormalCheck(bool enabled)
        {
            Store("enableVideoInputAbnormalCheck", enabled);
        }

        public void silenceSign(bool beLast)
        {
            Store("silenceSign", beLast);
        }

        public void saveDump()
        {
            Store("saveDump", DateTime.Now);
        }

        /// <summary>Tries a TCP connection to the proxy; onSocksProxyValidateCompleted gets "0", or the socket error code.</summary>
        public void validateSocksProxy(string ip, int port, string username, string password)
        {
            Task.Run(() =>
            {
                string result;
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        Task connect = client.ConnectAsync(ip, port);
                        result = connect.Wait(3000) ? "0" : ((int)SocketError.TimedOut).ToString();
                    }
                }
                catch (Exception ex)
                {
                    SocketException se = (ex as AggregateException)?.InnerException as SocketException ?? ex as SocketException;
                    result = se != null ? ((int)se.SocketErrorCode).ToString() : "-1";
                }
                Log(LOG_INFO, "validateSocksProxy " + ip + ":" + port + " -> " + result);
                Post(() => mCallbacks.onSocksProxyValidateCompleted(result));
            });
        }
        #endregion

        #region extra streams and sessions, surveillance
        public void startExStreamManager(string ip, int port)
        {
            Store("exStreamManager", ip + ":" + port);
        }

        public void stopExStreamManager()
        {
            Store("exStreamManager", null);
        }

        public void stopActiveExStream()
        {
            Store("stopActiveExStream", DateTime.Now);
        }

        public void openExtraMediaSession(AVSessionParamManaged param)
        {
            Store("openExtraMediaSession", param);
        }

        public void updateExtraMediaSession(AVSessionParamManaged param)
        {
            Store("updateExtraMediaSession", param);
        }

        public void closeExtraMediaSession(int sessionId)
        {
            Store("closeExtraMediaSession", sessionId);
        }

        public void switchMajorMediaSession(int sessionId)
        {
            Store("switchMajorMediaSession", sessionId);
        }

        public void startSurveillances(string ipcJsonStr)
        {
            Store("startSurveillances", ipcJsonStr);
        }

        public void stopSurveillances(string ipcJsonStr)
        {
            Store("stopSurveillances", ipcJsonStr);
        }
        #endregion

        /// <summary>Drops the calls and stops the callback thread after the callbacks already queued.</summary>
        public void shutdown()
        {
            lock (mLock)
            {
                if (mShutdown)
                {
                    return;
                }
                mShutdown = true;
                mCalls.Clear();
                mActiveCallIndex = -1;
                mEvents.CompleteAdding();
            }
            Log(LOG_INFO, "WinXYSDK shut down");
            if (Thread.CurrentThread != mEventThread)
            {
                mEventThread.Join(2000);
            }
        }
    }
}
