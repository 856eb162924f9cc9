/*
 * Runs one push socket to the access server. Outgoing calls are wrapped by sendMessage as compact
 * {"type","data"} JSON text and handed to the base class's sendText. Each incoming text message is
 * parsed in onComWebSocketRecvMsg, and its "type" is looked up in the table built by the
 * constructor. The matching lambda converts the "data" token with value or toObject and calls the
 * callback. Binary frames go straight to the signalling callback. connect, disconnect and shutdown
 * forward to the socket lifecycle of WebSocketBase, which delivers received messages and
 * connection changes on its shared worker.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using VellaLix.Module.DataCenter;
using VellaLix.Module.Log;
using VellaLix.Module.RestAPI;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;

namespace VellaLix.Module.WebSocket
{
    /// <summary>
    /// The access server's push socket ({accessServer}/websocket/message?securityKey=…): signalling both ways,
    /// registration, and the server's notifications, each raised on the matching IAccessMgrCallbacks member.
    /// Every text message is {"type":"&lt;kind&gt;","data":&lt;payload&gt;}, the payload being the JSON of what the
    /// callback takes (an object with named fields where it takes several).
    /// </summary>
    public class AccessMgr : WebSocketBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AccessMgr).Name);

        /// <summary>
        /// The same tag marks outgoing signalling messages and serves as the table key for incoming
        /// ones, so both directions use one kind.
        /// </summary>
        public const string KIND_CALL_MSG = "callMsg";
        /// <summary>
        /// Used only for sending; the table has no entry for it, so an incoming "register" is
        /// logged as unknown.
        /// </summary>
        public const string KIND_REGISTER = "register";

        /// <summary>
        /// Read only by connect, to resolve the push url when none is given.
        /// </summary>
        private readonly RestAPI.RestAPI mRestAPI;
        private readonly LogUploader mLogUploader;
        private readonly IAccessMgrCallbacks mCallbacks;

        /// <summary>What each pushed kind raises: one line a kind.</summary>
        private readonly Dictionary<string, Action<JToken>> mPushHandlers;

        /// <summary>
        /// The table is built once here with a collection initializer, which calls Dictionary.Add.
        /// A duplicated key would therefore throw when the object is constructed. Keys are matched
        /// case-sensitively.
        /// </summary>
        public AccessMgr(RestAPI.RestAPI restAPI, LogUploader logUploader, IDatabaseMgr dbMgr, IAccessMgrCallbacks callbacks, WinDeviceType deviceType)
            : base("AccessMgr")
        {
            mRestAPI = restAPI;
            mLogUploader = logUploader;
            mCallbacks = callbacks;

            // Some entries read named fields of an object payload, and others convert the whole
            // data token. If data is missing, indexing it throws, and onComWebSocketRecvMsg
            // catches and logs that. Example:
            // {"type":"callMsg","data":{"msg":"AAEC","isSurv":true}} raises the call-message
            // callback with bytes 0,1,2 and true; a missing msg gives an empty array.
            mPushHandlers = new Dictionary<string, Action<JToken>>
            {
                { KIND_CALL_MSG, d => mCallbacks.onAccessServerCallMsgReceived(Convert.FromBase64String(value<string>(d["msg"]) ?? string.Empty), value<bool>(d["isSurv"])) },
                { "userDeviceChanged", d => mCallbacks.onAccessServerUserDeviceChanged(value<DeviceUpdateOp>(d["op"]), toObject<UserDevice>(d["device"])) },
                { "scheduleMeeting", d => mCallbacks.onAccessServerScheduleMeetingNotify(toObject<ScheduleMeetingContent>(d["content"]), value<ScheduledMeetingMsgType>(d["msgType"])) },
                { "scheduleEvent", d => mCallbacks.onAccessServerScheduleEventNotify(toObject<ScheduledEvent>(d["event"]), value<ScheduledEventType>(d["eventType"])) },
                { "deviceConfigChanged", d => mCallbacks.onAccessServerDeviceConfigChangedNotify(toObject<DeviceConfigs>(d)) },
                { "featureProvisionChanged", d => mCallbacks.onAccessServerFeatureProvisionChangedNotify(toObject<FeatureProvision>(d)) },
                { "customedFeaturesChanged", d => mCallbacks.onAccessServerCustomedFeaturesChangedNotify(toObject<CustomedFeatures>(d)) },
                { "inviteCall", d => mCallbacks.onAccessServerInviteCallNotify(toObject<CallUrlInfoResponse>(d)) },
                { "profilePicture", d => mCallbacks.onAccessServerUpdateProfilePicture(value<string>(d)) },
                { "reboot", d => mCallbacks.onAccessServerRebootNotify() },
                { "recovery", d => mCallbacks.onAccessServerRecoveryNotify() },
                { "upgrade", d => mCallbacks.onAccessServerUpgradeNotify() },
                { "recordControl", d => mCallbacks.onAccessServerRecordControlNotify(value<bool>(d)) },
                { "contentControl", d => mCallbacks.onAccessServerContentControlNotify(value<bool>(d)) },
                { "caption", d => mCallbacks.onAccessServerCaptionNotify(toObject<CaptionNotify>(d)) },
                { "inDRC", d => mCallbacks.onAccessServerInDRCNotify(toObject<InDRCNotify>(d)) },
                { "deltaTime", d => mCallbacks.onAccessServerDeltaTimeNotify(value<long>(d)) },
                { "voteSignature", d => mCallbacks.onAccessServerVoteSignature(toObject<ConfMgmtVoteSignature>(d)) },
                { "voteSignatureUser", d => mCallbacks.onAccessServerVoteSignatureUser(toObject<ConfMgmtVoteSignatureUser>(d)) },
                { "answerPublish", d => mCallbacks.onAccessServerAnswerPublish(toObject<ConfMgmtAnswerPublish>(d)) },
                { "closeAnswerResult", d => mCallbacks.onAccessServerCloseAnswerResult() },
                { "handDown", d => mCallbacks.onAccessServerHandDownNotify() },
                { "validateMailSuccessed", d => mCallbacks.onAccessServerValidateMailSuccessed() },
                { "expDateInfo", d => mCallbacks.onAccessServerExpDateInfoUpdate(value<string>(d["expDate"]), value<int>(d["effectiveDays"])) },
                { "uiState", d => mCallbacks.onAccessServerUIStateNotify(value<string>(d)) },
                { "portExpire", d => mCallbacks.onAccessServerPortExpireNotify() },
                { "inspection", d => mCallbacks.onAccessServerInspection(value<bool>(d["start"]), value<string>(d["inspectionId"])) },
                { "hangUp", d => mCallbacks.onAccessServerHangUp() },
                { "switchCamera", d => mCallbacks.onAccessServerSwitchCamera() },
                { "networkAvailable", d => mCallbacks.onNetWorkisAvailable() },
                { "queryDomain", d => mCallbacks.onAccessServerQueryDomain(value<string>(d)) },
                { "userinfoUpdate", d => mCallbacks.onAccessServerUserinfoUpdate(value<string>(d)) },
                { "layoutList", d => mCallbacks.onAccessServerLayoutList(toObject<LayoutList>(d)) },
                { "stateReport", d => mCallbacks.onAccessServerStateReport(toObject<StateReportRequest>(d)) },
                { "imStatus", d => mCallbacks.onIMStatusChanged(value<string>(d)) },
                { "translationSource", d => mCallbacks.onAccessServerTranslationSource(toObject<TranslationSource>(d)) },
                { "translator", d => mCallbacks.onAccessServerTranslator(toObject<Translator>(d)) },
                { "updateAggregateInterface", d => mCallbacks.onUpdateAggregateInterface() },
                // the server asks for the client's logs (uploaded with dataType "serverTrigger"); data: the comment
                { "uploadLog", d => mLogUploader.uploadLog(value<string>(d) ?? "serverTrigger", true) },
            };
        }

        /// <summary>Connects to the push server: url, or the one the server config names when url is null.</summary>
        public void connect(Uri url)
        {
            // A null url is resolved through the REST layer with an empty argument.
            if (url == null)
            {
                url = mRestAPI.getPushServerUri(string.Empty);
            }
            // Connecting is asynchronous; success or failure arrives later through
            // onComWebSocketConnChanged.
            openSocket(url);
        }

        public void disconnect()
        {
            // The disconnection is reported only if a session was open or opening.
            closeSocket();
        }

        public void shutdown()
        {
            // After this, the base class ignores any later connect.
            shutdownSocket();
        }

        /// <summary>Reports the client's versions to the access server.</summary>
        public void register(RegisterVersionInfo info)
        {
            // A null serialization is sent as JSON null. Otherwise the text is reparsed so the
            // payload is embedded as an object rather than as a quoted string.
            string json = JsonUtil.toJson(info);
            sendMessage(KIND_REGISTER, json == null ? JValue.CreateNull() : JToken.Parse(json));
        }

        /// <summary>Sends a signalling message of the media SDK to the access server.</summary>
        public void sendSignalMessage(byte[] msg, bool isSurv)
        {
            JObject data = new JObject();
            // This mirrors the callMsg handler's decoding. A null array is sent as "", and bytes
            // 0,1,2 become "AAEC".
            data["msg"] = Convert.ToBase64String(msg ?? new byte[0]);
            data["isSurv"] = isSurv;
            sendMessage(KIND_CALL_MSG, data);
        }

        private void sendMessage(string kind, JToken data)
        {
            JObject message = new JObject();
            message["type"] = kind;
            message["data"] = data;
            // Formatting.None produces single-line JSON without indentation.
            sendText(message.ToString(Formatting.None));
        }

        #region IComWebSocketCallbacks
        public override void onComWebSocketConnChanged(WSConnectionStatus status)
        {
            // Close errors that the base class maps from the server's close code pass through
            // unchanged.
            mCallbacks.onAccessServerConnChanged(status);
        }

        public override void onComWebSocketRecvMsg(string msg)
        {
            // Declared outside the try so the catch can log the kind. It stays null when the text
            // is not JSON.
            string kind = null;
            try
            {
                JObject message = JObject.Parse(msg);
                kind = value<string>(message["type"]);
                Action<JToken> handler;
                // A message whose type is missing, null or not in the table is logged and dropped.
                if (kind == null || !mPushHandlers.TryGetValue(kind, out handler))
                {
                    log.Warn("unknown push message: " + kind);
                    return;
                }
                // Exceptions from a handler (wrong field types, or a throwing callback) land in
                // the catch below, so one bad message does not affect later ones.
                handler(message["data"]);
            }
            catch (Exception e)
            {
                log.Error("push message " + kind + " failed: " + e);
            }
        }

        /// <summary>A binary frame is a signalling message.</summary>
        public override void onComWebSocketRecvData(byte[] data)
        {
            // Binary frames are reported with isSurv false, since they carry no flag.
            mCallbacks.onAccessServerCallMsgReceived(data, false);
        }
        #endregion

        /// <summary>
        /// A missing or JSON-null token gives default(T) (null, false or 0). Anything else is
        /// converted by Json.NET, which throws on an incompatible value.
        /// </summary>
        private static T value<T>(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return default(T);
            }
            return token.ToObject<T>();
        }

        /// <summary>
        /// The conversion round-trips through compact text so that JsonUtil's own deserialization
        /// applies rather than JToken.ToObject.
        /// </summary>
        private static T toObject<T>(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return default(T);
            }
            return JsonUtil.toObject<T>(token.ToString(Formatting.None));
        }
    }
}
