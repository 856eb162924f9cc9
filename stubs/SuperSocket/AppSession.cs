// Stand-in for the socket server library (SuperSocket): one client connection of an AppServer. The server
// creates a session per accepted connection; commands answer through Send.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using log4net;

namespace SuperSocket.SocketBase
{
    public abstract class AppSession<TSession>
        where TSession : AppSession<TSession>, new()
    {
        private TcpClient mClient;
        private NetworkStream mStream;
        private Encoding mEncoding;
        private readonly object mSendLock = new object();
        private bool mClosed;

        /// <summary>
        /// The server's logger.
        /// </summary>
        public ILog Logger { get; private set; }

        internal NetworkStream Stream
        {
            get { return mStream; }
        }

        internal void Initialize(TcpClient client, Encoding encoding, ILog logger)
        {
            mClient = client;
            mStream = client.GetStream();
            mEncoding = encoding;
            Logger = logger;
        }

        /// <summary>
        /// Writes the text and "\r\n" to the client in the server's text encoding. A session whose
        /// connection is gone drops the text (logged), so a caller that kept the session is not disturbed.
        /// </summary>
        public void Send(string message)
        {
            byte[] data = mEncoding.GetBytes(message + "\r\n");
            lock (mSendLock)
            {
                if (mClosed)
                {
                    Logger.WarnFormat("Send on a closed session dropped: {0}", message);
                    return;
                }
                try
                {
                    mStream.Write(data, 0, data.Length);
                    mStream.Flush();
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
                {
                    Logger.Warn("Send failed, closing the session", ex);
                    Close();
                }
            }
        }

        internal void Close()
        {
            lock (mSendLock)
            {
                if (mClosed)
                    return;
                mClosed = true;
                mClient.Close();
            }
        }
    }
}
