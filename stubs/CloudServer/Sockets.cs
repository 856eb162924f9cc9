// Stand-in for the meeting cloud's web sockets (access server push socket, whiteboard and annotation drawing
// servers), served with WebSocketSharp on a port of their own (Mono's HttpListener cannot accept web sockets);
// the server config names them as accessServer (ws://127.0.0.1:PORT2). Started and stopped with CloudServer.
// Push socket /websocket/message?securityKey=K : refuses a key no login gave out (close 4001
//   "E_INVALIDATE_SECURITY_KEY"); keeps what the client registers and the signalling it sends; answers an invite
//   on the same socket, as the callee would: an accept when the state knows the callee's number (a meeting, account
//   or room device), else a bye with the reason "unknown number N"; pushes what it is asked to. Every message is {"type":"<kind>","data":<payload>},
//   the wire format of VellaLix's AccessMgr (kinds: Module/WebSocket/AccessMgr.cs).
// Drawing sockets /whiteboard?room=R and /annotation?room=R : relay each message to every member of the room, the
//   sender included; a room remembers its START_STOP start so that a late member sees the board opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace CloudStandIn
{
    /// <summary>A signalling message a client sent on its push socket.</summary>
    public class ReceivedSignal
    {
        public string securityKey;
        public byte[] msg;
    }

    /// <summary>The web-socket side of the cloud stand-in, on its own port (the server config's accessServer).</summary>
    public class CloudSockets
    {
        public const string PushPath = "/websocket/message";
        public const string WhiteboardPath = "/whiteboard";
        public const string AnnotationPath = "/annotation";
        public const ushort CloseInvalidSecurityKey = 4001;

        private const int START_STOP = 0;

        private readonly Func<string, bool> mIsKnownKey;
        private readonly Func<string, bool> mIsKnownNumber;
        private readonly object mLock = new object();
        private readonly Dictionary<string, List<PushBehavior>> mPushSessions = new Dictionary<string, List<PushBehavior>>();
        private readonly Dictionary<string, string> mRegistrations = new Dictionary<string, string>();
        private readonly List<ReceivedSignal> mSignalling = new List<ReceivedSignal>();
        private readonly Dictionary<string, List<BoardBehavior>> mRooms = new Dictionary<string, List<BoardBehavior>>();
        private readonly Dictionary<string, string> mRoomStart = new Dictionary<string, string>();
        private WebSocketServer mServer;

        /// <param name="isKnownKey">whether a security key belongs to a logged-in account or device</param>
        /// <param name="isKnownNumber">whether a number is a meeting, account or room device the cloud knows</param>
        public CloudSockets(Func<string, bool> isKnownKey, Func<string, bool> isKnownNumber)
        {
            mIsKnownKey = isKnownKey;
            mIsKnownNumber = isKnownNumber;
        }

        public int Port { get; private set; }

        /// <summary>The accessServer the server config names: ws://127.0.0.1:Port.</summary>
        public string Url
        {
            get { return "ws://127.0.0.1:" + Port; }
        }

        /// <summary>Starts on 127.0.0.1:port (0: a free port).</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                port = CloudServer.FreePort();
            }
            Port = port;
            mServer = new WebSocketServer(IPAddress.Loopback, port);
            // the library logs a client's plain disconnection as Fatal on the console: keep the console for the stand-in
            mServer.Log.Output = (data, file) => { };
            mServer.AddWebSocketService<PushBehavior>(PushPath, () => new PushBehavior(this));
            mServer.AddWebSocketService<BoardBehavior>(WhiteboardPath, () => new BoardBehavior(this, WhiteboardPath));
            mServer.AddWebSocketService<BoardBehavior>(AnnotationPath, () => new BoardBehavior(this, AnnotationPath));
            mServer.Start();
        }

        public void Stop()
        {
            if (mServer != null)
            {
                mServer.Stop();
                mServer = null;
            }
        }

        #region push
        /// <summary>Sends a message ({"type":…,"data":…}) to every push socket of the key; returns how many got it.</summary>
        public int Push(string securityKey, string message)
        {
            List<PushBehavior> sessions;
            lock (mLock)
            {
                if (securityKey == null || !mPushSessions.TryGetValue(securityKey, out sessions))
                {
                    return 0;
                }
                sessions = sessions.ToList();
            }
            foreach (PushBehavior session in sessions)
            {
                session.Deliver(message);
            }
            return sessions.Count;
        }

        /// <summary>Pushes {"type":kind,"data":data}.</summary>
        public int Push(string securityKey, string kind, JToken data)
        {
            JObject message = new JObject();
            message["type"] = kind;
            message["data"] = data;
            return Push(securityKey, message.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>Pushes a signalling message to the key's sockets.</summary>
        public int PushSignal(string securityKey, byte[] msg, bool isSurv)
        {
            JObject data = new JObject();
            data["msg"] = Convert.ToBase64String(msg);
            data["isSurv"] = isSurv;
            return Push(securityKey, "callMsg", data);
        }

        /// <summary>Number of open push sockets of the key.</summary>
        public int PushSocketCount(string securityKey)
        {
            lock (mLock)
            {
                List<PushBehavior> sessions;
                return securityKey != null && mPushSessions.TryGetValue(securityKey, out sessions) ? sessions.Count : 0;
            }
        }

        /// <summary>The last "register" data (JSON) a client of the key sent, or null.</summary>
        public string Registration(string securityKey)
        {
            lock (mLock)
            {
                string data;
                return securityKey != null && mRegistrations.TryGetValue(securityKey, out data) ? data : null;
            }
        }

        /// <summary>The signalling the clients of the key sent, oldest first.</summary>
        public List<ReceivedSignal> Signalling(string securityKey)
        {
            lock (mLock)
            {
                return mSignalling.Where(s => s.securityKey == securityKey).ToList();
            }
        }

        private void onPushOpen(PushBehavior session)
        {
            lock (mLock)
            {
                List<PushBehavior> sessions;
                if (!mPushSessions.TryGetValue(session.SecurityKey, out sessions))
                {
                    sessions = new List<PushBehavior>();
                    mPushSessions[session.SecurityKey] = sessions;
                }
                sessions.Add(session);
            }
        }

        private void onPushClose(PushBehavior session)
        {
            lock (mLock)
            {
                List<PushBehavior> sessions;
                if (session.SecurityKey != null && mPushSessions.TryGetValue(session.SecurityKey, out sessions))
                {
                    sessions.Remove(session);
                    if (sessions.Count == 0)
                    {
                        mPushSessions.Remove(session.SecurityKey);
                    }
                }
            }
        }

        private void onPushMessage(PushBehavior session, string text)
        {
            JObject message;
            try
            {
                message = JObject.Parse(text);
            }
            catch (Exception)
            {
                return;
            }
            string kind = (string)message["type"];
            JToken data = message["data"];
            if (kind == "register")
            {
                lock (mLock)
                {
                    mRegistrations[session.SecurityKey] = data == null ? "null" : data.ToString(Newtonsoft.Json.Formatting.None);
                }
            }
            else if (kind == "callMsg" && data is JObject)
            {
                ReceivedSignal signal = new ReceivedSignal();
                signal.securityKey = session.SecurityKey;
                signal.msg = Convert.FromBase64String((string)data["msg"] ?? string.Empty);
                lock (mLock)
                {
                    mSignalling.Add(signal);
                }
                answerInvite(session, signal.msg);
            }
        }

        /// <summary>Answers the SDK's invite (signalling forms: stubs/WinXYSDK/WinXYSDK.cs) on the caller's socket.</summary>
        private void answerInvite(PushBehavior session, byte[] msg)
        {
            JObject invite;
            try
            {
                invite = JObject.Parse(Encoding.UTF8.GetString(msg));
            }
            catch (Exception)
            {
                return;
            }
            if ((string)invite["type"] != "invite")
            {
                return;
            }
            string callee = (string)invite["calleeUri"] ?? string.Empty;
            JObject answer = new JObject { ["callIndex"] = invite["callIndex"], ["remoteUri"] = callee };
            if (mIsKnownNumber(callee))
            {
                answer["type"] = "accept";
            }
            else
            {
                answer["type"] = "bye";
                answer["reason"] = "unknown number " + callee;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            session.Deliver(new JObject
            {
                ["type"] = "callMsg", ["data"] = new JObject { ["msg"] = Convert.ToBase64String(bytes), ["isSurv"] = false }
            }.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>The push socket of one client.</summary>
        private class PushBehavior : WebSocketBehavior
        {
            private readonly CloudSockets mOwner;

            public PushBehavior(CloudSockets owner)
            {
                mOwner = owner;
            }

            public string SecurityKey { get; private set; }

            public void Deliver(string text)
            {
                if (State == WebSocketState.Open)
                {
                    Send(text);
                }
            }

            protected override void OnOpen()
            {
                string key = Context.QueryString["securityKey"];
                if (string.IsNullOrEmpty(key) || !mOwner.mIsKnownKey(key))
                {
                    Sessions.CloseSession(ID, CloseInvalidSecurityKey, "E_INVALIDATE_SECURITY_KEY");
                    return;
                }
                SecurityKey = key;
                mOwner.onPushOpen(this);
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                if (SecurityKey != null && e.IsText)
                {
                    mOwner.onPushMessage(this, e.Data);
                }
            }

            protected override void OnClose(CloseEventArgs e)
            {
                mOwner.onPushClose(this);
            }
        }
        #endregion

        #region drawing
        private void onBoardOpen(BoardBehavior member)
        {
            string start;
            lock (mLock)
            {
                List<BoardBehavior> members;
                if (!mRooms.TryGetValue(member.Room, out members))
                {
                    members = new List<BoardBehavior>();
                    mRooms[member.Room] = members;
                }
                members.Add(member);
                mRoomStart.TryGetValue(member.Room, out start);
            }
            if (start != null)
            {
                member.Deliver(start);
            }
        }

        private void onBoardClose(BoardBehavior member)
        {
            lock (mLock)
            {
                List<BoardBehavior> members;
                if (mRooms.TryGetValue(member.Room, out members))
                {
                    members.Remove(member);
                    if (members.Count == 0)
                    {
                        mRooms.Remove(member.Room);
                    }
                }
            }
        }

        private void onBoardMessage(BoardBehavior sender, string text)
        {
            List<BoardBehavior> members;
            lock (mLock)
            {
                try
                {
                    JObject message = JObject.Parse(text);
                    if ((int?)message["type"] == START_STOP)
                    {
                        JToken data = message["data"];
                        if (data is JObject && ((bool?)data["start"] ?? false))
                        {
                            mRoomStart[sender.Room] = text;
                        }
                        else
                        {
                            mRoomStart.Remove(sender.Room);
                        }
                    }
                }
                catch (Exception)
                {
                    // not JSON: relayed as it is
                }
                List<BoardBehavior> room;
                members = mRooms.TryGetValue(sender.Room, out room) ? room.ToList() : new List<BoardBehavior>();
            }
            foreach (BoardBehavior member in members)
            {
                member.Deliver(text);
            }
        }

        /// <summary>A member of a whiteboard or annotation room.</summary>
        private class BoardBehavior : WebSocketBehavior
        {
            private readonly CloudSockets mOwner;
            private readonly string mPath;

            public BoardBehavior(CloudSockets owner, string path)
            {
                mOwner = owner;
                mPath = path;
            }

            /// <summary>Board kind and room: rooms of the whiteboard and of the annotation are apart.</summary>
            public string Room { get; private set; }

            public void Deliver(string text)
            {
                if (State == WebSocketState.Open)
                {
                    Send(text);
                }
            }

            protected override void OnOpen()
            {
                Room = mPath + "?" + (Context.QueryString["room"] ?? string.Empty);
                mOwner.onBoardOpen(this);
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                if (e.IsText)
                {
                    mOwner.onBoardMessage(this, e.Data);
                }
            }

            protected override void OnClose(CloseEventArgs e)
            {
                mOwner.onBoardClose(this);
            }
        }
        #endregion
    }

    /// <summary>
    /// The cloud's part that starts the sockets with the REST listener (their url becomes the server config's
    /// accessServer).
    /// </summary>
    public partial class CloudServer
    {
        private CloudSockets mSockets;
        private string mSocketsUrl;

        /// <summary>The web sockets (push, whiteboard, annotation) while the server runs.</summary>
        public CloudSockets Sockets
        {
            get { return mSockets; }
        }

        partial void OnStarting()
        {
            mSockets = new CloudSockets(isLiveKey, isKnownNumber);
            mSockets.Start();
            // the sockets' url unless a caller named another accessServer
            if (PushServerUrl == "ws://127.0.0.1:" + Port || PushServerUrl == mSocketsUrl)
            {
                mSocketsUrl = mSockets.Url;
                PushServerUrl = mSocketsUrl;
            }
            TextWriter trace = Trace;
            if (trace != null)
            {
                trace.WriteLine("web sockets on " + mSockets.Url);
            }
        }

        partial void OnStopping()
        {
            if (mSockets != null)
            {
                mSockets.Stop();
            }
        }

        private bool isLiveKey(string key)
        {
            lock (mLock)
            {
                return key != null && mSessions.ContainsKey(key);
            }
        }

        // the lookup of the call-URL-info route
        private bool isKnownNumber(string number)
        {
            lock (mLock)
            {
                giveIds();
                return callInfoByNumber(number) != null;
            }
        }
    }
}
