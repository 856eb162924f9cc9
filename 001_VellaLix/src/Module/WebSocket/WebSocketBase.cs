/*
 * Keeps at most one ClientWebSocket session per manager. Every change to mSession runs inside an
 * action posted to the static worker, so opening, closing, sending and delivery are serialized
 * across all managers. Connecting, receiving and closing run on thread-pool tasks that post their
 * results back. Each result is checked against mSession, so events from a replaced session are
 * dropped. Text sent before the connection completes waits in the session's queue and is flushed
 * in order once it opens. shutdownSocket blocks until the session is gone and refuses later
 * connects, and ShutDownStaticHandler then stops the worker.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;

namespace VellaLix.Module.WebSocket
{
    /// <summary>
    /// Base of the web-socket managers (access server, whiteboard, annotation): one client connection over the
    /// framework's ClientWebSocket. Connection changes and received messages are reported through
    /// IComWebSocketCallbacks, always on one worker thread that every manager shares (stopped by ShutDownStaticHandler).
    /// </summary>
    public abstract class WebSocketBase : IComWebSocketCallbacks
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WebSocketBase).Name);

        /// <summary>Close codes (application range) a server uses to tell why it closed the socket.</summary>
        public const int CLOSE_INVALIDATE_SECURITY_KEY = 4001;
        public const int CLOSE_LOGIN_FROM_OTHER_DEVICE = 4002;

        /// <summary>
        /// A connect that takes longer than 10 s is cancelled and reported as E_NO_NEWTWORK.
        /// </summary>
        private const int CONNECT_TIMEOUT_MS = 10000;
        /// <summary>
        /// Every send blocks the shared worker for up to 10 s, which delays every manager's
        /// actions.
        /// </summary>
        private const int SEND_TIMEOUT_MS = 10000;
        /// <summary>
        /// Bounds both the close handshake this side starts and its reply to a server close.
        /// </summary>
        private const int CLOSE_TIMEOUT_MS = 2000;
        private const int DEFAULT_RECV_BUFFER_SIZE = 8192;

        /// <summary>
        /// Shared by every manager. getHandler creates it lazily, including again after
        /// ShutDownStaticHandler.
        /// </summary>
        private static Handler sHandler;
        private static readonly object sHandlerLock = new object();

        /// <summary>One connection attempt: a socket, its cancellation and the messages waiting for the open.</summary>
        private class Session
        {
            public ClientWebSocket socket;
            /// <summary>
            /// Cancelled when the session is closed, which stops a pending connect or the receive
            /// loop.
            /// </summary>
            public CancellationTokenSource cts = new CancellationTokenSource();
            public Uri uri;
            /// <summary>
            /// Set on the worker once the connection is up. Until then, sendText queues into
            /// pending.
            /// </summary>
            public bool opened;
            public readonly Queue<string> pending = new Queue<string>();
        }

        private readonly string mName;
        private Session mSession;           // touched on the shared worker only
        /// <summary>
        /// Applied only when the host is non-empty and the port is positive.
        /// </summary>
        private string mProxyHost = string.Empty;
        private int mProxyPort = 0;
        private int mRecvBufferSize = DEFAULT_RECV_BUFFER_SIZE;
        /// <summary>
        /// Set on the worker by shutdownSocket. openSocket checks it there.
        /// </summary>
        private bool mShutdown = false;

        protected WebSocketBase(string name)
        {
            mName = name;
        }

        #region shared worker
        /// <summary>
        /// Runs an action on the worker shared by all web-socket managers (a new worker when the last one was shut down).
        /// </summary>
        protected static void post(Action action)
        {
            // Returns without waiting for the action to run.
            getHandler().postAction(action);
        }

        /// <summary>Runs an action on the shared worker and waits for it.</summary>
        protected static void send(Action action)
        {
            // Blocks the caller until the action has finished on the worker.
            getHandler().sendAction(action);
        }

        private static Handler getHandler()
        {
            lock (sHandlerLock)
            {
                if (sHandler == null)
                {
                    sHandler = new Handler("WebSocketThread");
                }
                return sHandler;
            }
        }

        /// <summary>Stops the worker shared by all web-socket managers (call after their shutdown()).</summary>
        public static void ShutDownStaticHandler()
        {
            Handler handler;
            lock (sHandlerLock)
            {
                // The handler is swapped out under the lock and stopped outside it. A post after
                // this point creates a new worker.
                handler = sHandler;
                sHandler = null;
            }
            if (handler != null)
            {
                handler.shutdown();
            }
        }
        #endregion

        #region connection
        /// <summary>Opens the socket to uri (ws/wss; http/https are taken as ws/wss), closing the current one first.</summary>
        protected void openSocket(Uri uri)
        {
            if (uri == null)
            {
                log.Warn(mName + " connect: no url");
                return;
            }
            Uri wsUri = toWebSocketUri(uri);
            post(() =>
            {
                if (mShutdown)
                {
                    return;
                }
                // The replaced session is closed without a disconnection report, and its own later
                // end is ignored because mSession no longer points to it.
                closeSession(mSession);
                mSession = null;

                Session session = new Session();
                session.uri = wsUri;
                session.socket = new ClientWebSocket();
                applyOptions(session.socket);
                mSession = session;
                log.Info(mName + " connecting " + hideQuery(wsUri));
                // The handshake and receive loop run on the thread pool and report back by
                // posting.
                Task.Run(() => runSession(session));
            });
        }

        /// <summary>Closes the socket; reports the disconnection if it was open or opening.</summary>
        protected void closeSocket()
        {
            post(() =>
            {
                Session session = mSession;
                if (session == null)
                {
                    return;
                }
                mSession = null;
                closeSession(session);
                log.Info(mName + " disconnected by client");
                // Reported as connected=false with no error, even if the connection had not yet
                // opened.
                onComWebSocketConnChanged(newStatus(false, WSError.E_NOERROR));
            });
        }

        /// <summary>Sends a text message; one sent before the socket opens waits for the open.</summary>
        protected void sendText(string text)
        {
            post(() =>
            {
                Session session = mSession;
                if (session == null)
                {
                    log.Warn(mName + " not connected, message dropped");
                    return;
                }
                if (!session.opened)
                {
                    // Queued text is sent in order once the connection opens, or discarded if the
                    // session closes first.
                    session.pending.Enqueue(text);
                    return;
                }
                doSend(session, text);
            });
        }

        /// <summary>Closes the socket for good (no later connect).</summary>
        protected void shutdownSocket()
        {
            send(() =>
            {
                // Set before closing so that any open posted after this is dropped. No
                // disconnection is reported here.
                mShutdown = true;
                Session session = mSession;
                mSession = null;
                closeSession(session);
            });
        }

        /// <summary>Proxy and receive buffer for the next connection.</summary>
        public void setWebProxy(string host, int port, int recvBufferSize)
        {
            log.Info(mName + " setWebProxy " + host + ":" + port + " recvBufferSize " + recvBufferSize);
            mProxyHost = host ?? string.Empty;
            mProxyPort = port;
            // A non-positive size keeps the previous one.
            if (recvBufferSize > 0)
            {
                mRecvBufferSize = recvBufferSize;
            }
        }

        private void applyOptions(ClientWebSocket socket)
        {
            if (!string.IsNullOrEmpty(mProxyHost) && mProxyPort > 0)
            {
                socket.Options.Proxy = new WebProxy(mProxyHost, mProxyPort);
            }
            // Clamped to 256..65536: 100 becomes 256, 100000 becomes 65536, and 8192 is kept. If
            // SetBuffer refuses, the framework's default stays.
            int size = Math.Max(256, Math.Min(mRecvBufferSize, 64 * 1024));
            try
            {
                socket.Options.SetBuffer(size, size);
            }
            catch (Exception e)
            {
                log.Warn(mName + " SetBuffer(" + size + ") refused: " + e.Message);
            }
        }

        private async Task runSession(Session session)
        {
            try
            {
                // The linked token fires either on the timeout or when closeSession cancels the
                // session.
                using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(session.cts.Token))
                {
                    timeout.CancelAfter(CONNECT_TIMEOUT_MS);
                    await session.socket.ConnectAsync(session.uri, timeout.Token).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                log.Warn(mName + " connect failed: " + e.Message);
                // Every connect failure, including a timeout or cancellation, is reported as
                // E_NO_NEWTWORK. A replaced session's report is dropped by endSession.
                endSession(session, WSError.E_NO_NEWTWORK);
                return;
            }

            post(() =>
            {
                // A session that was closed or replaced during the handshake is neither announced
                // nor flushed.
                if (mSession != session)
                {
                    return;
                }
                session.opened = true;
                log.Info(mName + " connected");
                onComWebSocketConnChanged(newStatus(true, WSError.E_NOERROR));
                while (session.opened && session.pending.Count > 0)
                {
                    doSend(session, session.pending.Dequeue());
                }
            });

            // Receiving starts at once. Its deliveries are posted after the open action above, so
            // handlers see the connection before its messages.
            WSError error = await receiveLoop(session).ConfigureAwait(false);
            endSession(session, error);
        }

        /// <summary>Reads messages until the socket closes; returns why it closed.</summary>
        private async Task<WSError> receiveLoop(Session session)
        {
            ClientWebSocket socket = session.socket;
            // At least 256 bytes. A longer message arrives in several reads and is assembled in
            // the stream below.
            byte[] buffer = new byte[Math.Max(256, mRecvBufferSize)];
            MemoryStream message = new MemoryStream();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), session.cts.Token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // 0 when the server sent no status code.
                        int code = socket.CloseStatus.HasValue ? (int)socket.CloseStatus.Value : 0;
                        string reason = socket.CloseStatusDescription;
                        log.Info(mName + " closed by server: " + code + " " + reason);
                        try
                        {
                            using (var timeout = new CancellationTokenSource(CLOSE_TIMEOUT_MS))
                            {
                                // Answers the server's close. Failure or timeout is ignored,
                                // because the session ends anyway.
                                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, timeout.Token).ConfigureAwait(false);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return closeError(code, reason);
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    byte[] data = message.ToArray();
                    // The stream is reset and reused. ToArray has already copied the bytes that
                    // the posted action uses.
                    message.SetLength(0);
                    bool isText = result.MessageType == WebSocketMessageType.Text;
                    post(() =>
                    {
                        // Messages from a session that has since been closed or replaced are
                        // dropped.
                        if (mSession != session)
                        {
                            return;
                        }
                        if (isText)
                        {
                            onComWebSocketRecvMsg(Encoding.UTF8.GetString(data));
                        }
                        else
                        {
                            onComWebSocketRecvData(data);
                        }
                    });
                }
                // Reached when the state leaves Open without a close frame.
                return WSError.E_UNKOWN;
            }
            catch (Exception e)
            {
                // A cancellation caused by closeSession is expected and not logged. Its result is
                // dropped because mSession was already changed.
                if (!session.cts.IsCancellationRequested)
                {
                    log.Warn(mName + " receive failed: " + e.Message);
                }
                return WSError.E_NO_NEWTWORK;
            }
        }

        /// <summary>The error a server's close code or reason stands for.</summary>
        private static WSError closeError(int code, string reason)
        {
            if (code == CLOSE_INVALIDATE_SECURITY_KEY)
            {
                // Example: close code 4001 gives E_INVALIDATE_SECURITY_KEY whatever the reason
                // text says.
                return WSError.E_INVALIDATE_SECURITY_KEY;
            }
            if (code == CLOSE_LOGIN_FROM_OTHER_DEVICE)
            {
                return WSError.E_LOGIN_FROM_OTHER_DEVICE;
            }
            WSError named;
            // Otherwise the reason text is parsed as a member name, case-sensitively, so
            // "E_LOGIN_FROM_OTHER_DEVICE" maps by name. Enum.TryParse also accepts numeric text.
            if (!string.IsNullOrEmpty(reason) && Enum.TryParse(reason, out named))
            {
                return named;
            }
            return WSError.E_UNKOWN;
        }

        /// <summary>Reports the end of a session that is still the current one.</summary>
        private void endSession(Session session, WSError error)
        {
            post(() =>
            {
                if (mSession != session)
                {
                    return;
                }
                mSession = null;
                // The session is cleared before the report so that a handler reconnecting from
                // inside the callback starts clean.
                closeSession(session);
                onComWebSocketConnChanged(newStatus(false, error));
            });
        }

        private void doSend(Session session, string text)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                using (var timeout = new CancellationTokenSource(SEND_TIMEOUT_MS))
                {
                    // Waiting here keeps sends in order on the worker. A failed or timed-out send
                    // is logged, the text is lost, and the session stays.
                    session.socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, timeout.Token).Wait();
                }
            }
            catch (Exception e)
            {
                log.Warn(mName + " send failed: " + e.Message);
            }
        }

        /// <summary>Closes a socket (politely if it is open) without waiting on the shared worker.</summary>
        private static void closeSession(Session session)
        {
            if (session == null)
            {
                return;
            }
            session.opened = false;
            // Queued text that has not been sent is discarded.
            session.pending.Clear();
            ClientWebSocket socket = session.socket;
            // Closing runs off the worker, so a slow close handshake does not block other
            // managers.
            Task.Run(async () =>
            {
                try
                {
                    if (socket.State == WebSocketState.Open)
                    {
                        using (var timeout = new CancellationTokenSource(CLOSE_TIMEOUT_MS))
                        {
                            await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, timeout.Token).ConfigureAwait(false);
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Cancellation ends a receive loop still waiting. Disposal happens whether or
                    // not the close succeeded.
                    session.cts.Cancel();
                    socket.Dispose();
                }
            });
        }

        private static Uri toWebSocketUri(Uri uri)
        {
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                UriBuilder builder = new UriBuilder(uri);
                builder.Scheme = uri.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";
                builder.Port = uri.Port;
                return builder.Uri;
            }
            return uri;
        }

        /// <summary>The url without its query (which carries the security key) for the log.</summary>
        private static string hideQuery(Uri uri)
        {
            return uri.GetLeftPart(UriPartial.Path);
        }

        protected static WSConnectionStatus newStatus(bool connected, WSError error)
        {
            return new WSConnectionStatus(connected, error);
        }
        #endregion

        #region IComWebSocketCallbacks
        /// <summary>
        /// Subclasses get these calls on the shared worker only.
        /// </summary>
        public abstract void onComWebSocketConnChanged(WSConnectionStatus status);
        public abstract void onComWebSocketRecvMsg(string msg);
        public abstract void onComWebSocketRecvData(byte[] data);
        #endregion
    }
}
