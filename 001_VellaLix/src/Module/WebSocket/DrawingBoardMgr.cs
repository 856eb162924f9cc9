/*
 * Drives a drawing-board socket for the whiteboard and the annotation. onBoardStateChanged opens
 * the socket when the SDK reports a start, and closes it on a stop. Drawing calls build commands
 * that sendCommand turns into text for WebSocketBase. Echoes arriving in onComWebSocketRecvMsg are
 * mapped by command code to abstract raise hooks implemented by subclasses. mOpened is read and
 * written only on the shared worker, so each Opened is matched by at most one Closed, whether the
 * close comes from a server stop, a lost connection or a local disconnect.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;

namespace VellaLix.Module.WebSocket
{
    /// <summary>
    /// The drawing socket shared by the whiteboard and the annotation: every message is
    /// {"type":&lt;WhiteboardCommandType code&gt;,"data":…}; the drawing server relays each one to every member of
    /// the board, the sender included, and the echo is what raises the callbacks.
    ///   START_STOP      {"start":bool,"width":int,"height":int}
    ///   DRAW_LINE       {"lineId":string,"color":string,"width":int,"points":[x0,y0,x1,y1,…],"isStart":bool,"isComplete":bool,"cid":string}
    ///   CLEAR_ALL_LINES null
    ///   NOTIFY_RECVED   {"cid":string}
    /// </summary>
    public abstract class DrawingBoardMgr : WebSocketBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DrawingBoardMgr).Name);

        /// <summary>Board size announced when the state gives none.</summary>
        private const int DEFAULT_WIDTH = 1920;
        /// <summary>
        /// Pairs with DEFAULT_WIDTH. Both are used when announcing a board without size data and
        /// when an echoed start carries no size.
        /// </summary>
        private const int DEFAULT_HEIGHT = 1080;

        protected readonly RestAPI.RestAPI mRestAPI;
        private string mUrlPrefix;
        private string mLineId = null;      // the line being drawn by this client
        private bool mStarted = false;      // the SDK said the board is on and the socket was opened for it
        /// <summary>
        /// Decides whether disconnect announces a stop to the other members.
        /// </summary>
        private bool mOpenBySelf = false;
        /// <summary>
        /// Kept so that a repeated start for the same board does not reopen the socket.
        /// </summary>
        private Uri mBoardUri = null;
        private bool mOpened = false;       // Opened was raised and Closed not yet (shared worker only)

        protected DrawingBoardMgr(string name, RestAPI.RestAPI restAPI, WinDeviceType deviceType, string urlPrefix)
            : base(name)
        {
            mRestAPI = restAPI;
            // Null becomes empty so that the IsNullOrEmpty checks in boardUri work.
            mUrlPrefix = urlPrefix ?? string.Empty;
        }

        /// <summary>Host part (scheme://host[:port]) put before the board's path instead of the one it names.</summary>
        public void setHostUrlPrefix(string prefix)
        {
            // Takes effect at the next start; a socket that is already open keeps its url.
            mUrlPrefix = prefix ?? string.Empty;
        }

        /// <summary>
        /// Follows the SDK's board state: on start connects to the board's url (opened by this client: announces the
        /// board); on stop closes it (opened by this client: announces the close first). True when it opened the socket.
        /// </summary>
        protected bool onBoardStateChanged(bool isStarted, string url, string data, bool openBySelf)
        {
            if (isStarted)
            {
                Uri uri = boardUri(url);
                // Null means the url was empty, could not be joined, or no host was known.
                if (uri == null)
                {
                    log.Warn("board started without a server url");
                    return false;
                }
                // A repeated start for the current board is ignored. A different url falls
                // through, and openSocket closes the old socket first.
                if (mStarted && uri.Equals(mBoardUri))
                {
                    return false;
                }
                mStarted = true;
                mBoardUri = uri;
                mOpenBySelf = openBySelf;
                // Connecting is asynchronous. The start announcement below is held by sendText
                // until the socket opens.
                openSocket(uri);
                if (openBySelf)
                {
                    int width, height;
                    // With null data, such as from AnnotationMgr, the board is announced as
                    // 1920x1080.
                    boardSize(data, out width, out height);
                    JObject start = new JObject();
                    start["start"] = true;
                    start["width"] = width;
                    start["height"] = height;
                    sendCommand(WhiteboardCommandType.START_STOP, start);
                }
                return true;
            }
            else if (mStarted)
            {
                // A stop while not started is ignored.
                disconnect();
            }
            return false;
        }

        public void startDrawing(string color, int width, List<Point> points, string cid)
        {
            // Every stroke gets a fresh 32-hex-digit id. Only this first message carries the color
            // and width; receivers match later segments by lineId.
            mLineId = Guid.NewGuid().ToString("N");
            sendLine(color, width, points, true, false, cid);
        }

        public void continueDrawing(List<Point> points, bool isComplete, string cid)
        {
            // A segment without a preceding startDrawing is dropped.
            if (mLineId == null)
            {
                log.Warn("continueDrawing without startDrawing");
                return;
            }
            // A null color leaves color and width out of the message.
            sendLine(null, 0, points, false, isComplete, cid);
            if (isComplete)
            {
                // After the final segment, a further continueDrawing is dropped until startDrawing
                // is called again.
                mLineId = null;
            }
        }

        public void clearAllLines()
        {
            // The data is sent as JSON null.
            sendCommand(WhiteboardCommandType.CLEAR_ALL_LINES, null);
        }

        /// <summary>Tells the members that the command cid was received.</summary>
        protected void notifyRecved(string cid)
        {
            JObject data = new JObject();
            data["cid"] = cid ?? string.Empty;
            sendCommand(WhiteboardCommandType.NOTIFY_RECVED, data);
        }

        public void disconnect()
        {
            // The stop is announced only by the client that opened the board. It is sent before
            // closeSocket so that it goes out through the current session.
            if (mOpenBySelf)
            {
                JObject stop = new JObject();
                stop["start"] = false;
                sendCommand(WhiteboardCommandType.START_STOP, stop);
            }
            mStarted = false;
            mOpenBySelf = false;
            mBoardUri = null;
            mLineId = null;
            // Posted because mOpened belongs to the worker. It is a no-op if Opened was never
            // raised.
            post(() => raiseClosedOnce());
            // closeSocket's disconnection report calls raiseClosedOnce again, which the mOpened
            // flag turns into a no-op.
            closeSocket();
        }

        public void shutdown()
        {
            // Unlike disconnect, this sends no stop and raises no Closed.
            mStarted = false;
            shutdownSocket();
        }

        private void sendLine(string color, int width, List<Point> points, bool isStart, bool isComplete, string cid)
        {
            // Points are flattened into x,y pairs of doubles, so (10,20),(30,40) becomes
            // [10.0,20.0,30.0,40.0].
            JArray coords = new JArray();
            if (points != null)
            {
                foreach (Point p in points)
                {
                    coords.Add(p.X);
                    coords.Add(p.Y);
                }
            }
            JObject data = new JObject();
            data["lineId"] = mLineId;
            if (color != null)
            {
                data["color"] = color;
                data["width"] = width;
            }
            data["points"] = coords;
            data["isStart"] = isStart;
            data["isComplete"] = isComplete;
            data["cid"] = cid ?? string.Empty;
            sendCommand(WhiteboardCommandType.DRAW_LINE, data);
        }

        private void sendCommand(WhiteboardCommandType type, JToken data)
        {
            JObject message = new JObject();
            // The command type travels as its integer code.
            message["type"] = (int)type;
            message["data"] = data;
            sendText(message.ToString(Formatting.None));
        }

        /// <summary>
        /// The board's socket url: an absolute url as given (its host replaced by the prefix when one is set);
        /// a path is put after the prefix, or after the access server the server config names.
        /// </summary>
        private Uri boardUri(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            Uri given;
            // File uris are excluded because a bare path such as /board/1 can parse as an absolute
            // file: uri, and it must be treated as a path.
            if (Uri.TryCreate(url, UriKind.Absolute, out given) && given.Scheme != Uri.UriSchemeFile)
            {
                if (string.IsNullOrEmpty(mUrlPrefix))
                {
                    return given;
                }
                return joinUri(mUrlPrefix, given.PathAndQuery);
            }
            string host = mUrlPrefix;
            if (string.IsNullOrEmpty(host) && mRestAPI != null && mRestAPI.mUris != null && mRestAPI.mUris.mServerCofig != null)
            {
                host = mRestAPI.mUris.mServerCofig.accessServer;
            }
            if (string.IsNullOrEmpty(host))
            {
                return null;
            }
            return joinUri(host, url);
        }

        private static Uri joinUri(string host, string pathAndQuery)
        {
            Uri uri;
            // When parsing fails, uri stays null, and onBoardStateChanged treats that as no url.
            Uri.TryCreate(host.TrimEnd('/') + "/" + pathAndQuery.TrimStart('/'), UriKind.Absolute, out uri);
            return uri;
        }

        /// <summary>The board size from the start data ({"width":…,"height":…}) when it has one.</summary>
        private static void boardSize(string data, out int width, out int height)
        {
            width = DEFAULT_WIDTH;
            height = DEFAULT_HEIGHT;
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            try
            {
                JObject json = JObject.Parse(data);
                // A missing key keeps the default, so {"width":1280} gives 1280x1080. A value that
                // cannot be read jumps to the catch and keeps whatever was already set.
                width = json.Value<int?>("width") ?? width;
                height = json.Value<int?>("height") ?? height;
            }
            catch (Exception)
            {
                // not JSON: the default size
            }
        }

        private void raiseClosedOnce()
        {
            // The flag is cleared before raising so that a hook calling back into this method
            // raises nothing twice.
            if (mOpened)
            {
                mOpened = false;
                raiseClosed();
            }
        }

        #region IComWebSocketCallbacks
        public override void onComWebSocketConnChanged(WSConnectionStatus status)
        {
            // Every disconnection, whether a server close, a failure or a client close, ends an
            // open board before the connection change is raised.
            if (!status.connected)
            {
                raiseClosedOnce();
            }
            raiseConnChanged(status);
        }

        public override void onComWebSocketRecvMsg(string msg)
        {
            try
            {
                JObject message = JObject.Parse(msg);
                // A message without a type falls to the default branch and is logged.
                int code = message.Value<int?>("type") ?? (int)WhiteboardCommandType.UNKNOWN;
                JToken data = message["data"];
                switch ((WhiteboardCommandType)code)
                {
                    case WhiteboardCommandType.START_STOP:
                        if (data != null && data.Value<bool>("start"))
                        {
                            // Repeated start echoes, such as from several members, raise Opened
                            // only once until the board closes.
                            if (!mOpened)
                            {
                                mOpened = true;
                                raiseOpened(data.Value<int?>("width") ?? DEFAULT_WIDTH, data.Value<int?>("height") ?? DEFAULT_HEIGHT);
                            }
                        }
                        else
                        {
                            // A stop echo, or a START_STOP without data, closes the board.
                            raiseClosedOnce();
                        }
                        break;
                    case WhiteboardCommandType.DRAW_LINE:
                        // Missing data is passed to JsonUtil as null text.
                        raiseLineDrawed(JsonUtil.toObject<DrawLineResponseData>(data == null ? null : data.ToString(Formatting.None)));
                        break;
                    case WhiteboardCommandType.CLEAR_ALL_LINES:
                        raiseAllLinesCleared();
                        break;
                    case WhiteboardCommandType.NOTIFY_RECVED:
                        raiseNotifyRecved(JsonUtil.toObject<NotifyRecvedCommandMetaData>(data == null ? null : data.ToString(Formatting.None)));
                        break;
                    default:
                        log.Info("drawing command not handled: " + code);
                        break;
                }
            }
            catch (Exception e)
            {
                log.Error("drawing message failed: " + e);
            }
        }

        public override void onComWebSocketRecvData(byte[] data)
        {
            // Binary frames carry no drawing command and are only logged with their size.
            log.Info("binary drawing message ignored, " + data.Length + " bytes");
        }
        #endregion

        #region what the whiteboard / annotation raise
        /// <summary>
        /// The hooks below are called on the shared worker, from onComWebSocketRecvMsg,
        /// onComWebSocketConnChanged or disconnect's posted close.
        /// </summary>
        protected abstract void raiseConnChanged(WSConnectionStatus status);
        protected abstract void raiseOpened(int width, int height);
        protected abstract void raiseClosed();
        protected abstract void raiseLineDrawed(DrawLineResponseData data);
        protected abstract void raiseAllLinesCleared();
        protected abstract void raiseNotifyRecved(NotifyRecvedCommandMetaData data);
        #endregion
    }
}
