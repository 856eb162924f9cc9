// Stand-in for the socket server library (SuperSocket): a TCP text server. Each line a client sends (ended by
// "\r\n" or "\n") is one request; ParseRequest turns it into a StringRequestInfo, and the command class whose
// Name equals the request's Key (case-insensitive) executes it. The command classes are the non-abstract
// CommandBase subclasses in the assembly of the server's own type. Every connection has its own session and
// its own receiving thread, so the requests of one connection run one after another.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using log4net;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Config;
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.SocketBase
{
    /// <summary>
    /// Setup checks the port (1 to 65535), address ("Any" or empty means every interface), encoding
    /// (ASCII when none is named) and command classes, and fails if two commands share a name or
    /// one cannot be created; Start needs a successful Setup first. mLock guards the listener and
    /// the session list. Stop clears the listener before closing it, so the accept thread exits and
    /// a client accepted at that moment is closed rather than kept. Empty lines are skipped, and
    /// unknown keys and failing commands are only logged, never answered.
    /// </summary>
    public class AppServer<TSession>
        where TSession : AppSession<TSession>, new()
    {
        private readonly ILog mLog;
        private readonly object mLock = new object();
        private IPEndPoint mEndPoint;
        private Encoding mEncoding;
        private Dictionary<string, CommandBase<TSession, StringRequestInfo>> mCommands;
        private TcpListener mListener;
        private readonly List<TSession> mSessions = new List<TSession>();

        public AppServer()
        {
            mLog = LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// Reads the address, port and text encoding and loads the command classes; false (logged) when one
        /// of them is unusable or the server is running.
        /// </summary>
        public bool Setup(ServerConfig config)
        {
            if (config == null)
            {
                mLog.Error("Setup: no config");
                return false;
            }
            if (config.Port < 1 || config.Port > 65535)
            {
                mLog.ErrorFormat("Setup: invalid port {0}", config.Port);
                return false;
            }
            IPAddress address;
            if (string.IsNullOrEmpty(config.Ip) || string.Equals(config.Ip, "Any", StringComparison.OrdinalIgnoreCase))
            {
                address = IPAddress.Any;
            }
            else if (!IPAddress.TryParse(config.Ip, out address))
            {
                mLog.ErrorFormat("Setup: invalid ip {0}", config.Ip);
                return false;
            }
            Encoding encoding;
            try
            {
                encoding = string.IsNullOrEmpty(config.TextEncoding) ? Encoding.ASCII : Encoding.GetEncoding(config.TextEncoding);
            }
            catch (ArgumentException)
            {
                mLog.ErrorFormat("Setup: unknown text encoding {0}", config.TextEncoding);
                return false;
            }
            var commands = LoadCommands();
            if (commands == null)
                return false;

            lock (mLock)
            {
                if (mListener != null)
                {
                    mLog.Error("Setup: the server is running");
                    return false;
                }
                mEndPoint = new IPEndPoint(address, config.Port);
                mEncoding = encoding;
                mCommands = commands;
            }
            return true;
        }

        /// <summary>
        /// Starts listening; false (logged) before a successful Setup, while running, or when the address
        /// cannot be bound.
        /// </summary>
        public bool Start()
        {
            lock (mLock)
            {
                if (mCommands == null)
                {
                    mLog.Error("Start: Setup has not succeeded");
                    return false;
                }
                if (mListener != null)
                {
                    mLog.Error("Start: the server is running");
                    return false;
                }
                var listener = new TcpListener(mEndPoint);
                try
                {
                    listener.Start();
                }
                catch (SocketException ex)
                {
                    mLog.Error(string.Format("Start: cannot listen on {0}", mEndPoint), ex);
                    return false;
                }
                mListener = listener;
                var thread = new Thread(AcceptLoop);
                thread.IsBackground = true;
                thread.Name = GetType().Name + " accept";
                thread.Start(listener);
                mLog.InfoFormat("Listening on {0}", mEndPoint);
                return true;
            }
        }

        /// <summary>
        /// Stops listening and closes every session.
        /// </summary>
        public void Stop()
        {
            TcpListener listener;
            List<TSession> sessions;
            lock (mLock)
            {
                listener = mListener;
                mListener = null;
                sessions = new List<TSession>(mSessions);
                mSessions.Clear();
            }
            if (listener == null)
                return;
            listener.Stop();
            foreach (TSession session in sessions)
            {
                session.Close();
            }
            mLog.Info("Stopped");
        }

        /// <summary>
        /// Turns one received line into a request; null skips the line. Default: the key is the first word,
        /// the body the rest of the line, the parameters the body's words.
        /// </summary>
        protected virtual StringRequestInfo ParseRequest(string line)
        {
            int space = line.IndexOf(' ');
            if (space < 0)
                return new StringRequestInfo(line, string.Empty, new string[0]);
            string body = line.Substring(space + 1);
            return new StringRequestInfo(line.Substring(0, space), body,
                body.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private Dictionary<string, CommandBase<TSession, StringRequestInfo>> LoadCommands()
        {
            var commands = new Dictionary<string, CommandBase<TSession, StringRequestInfo>>(StringComparer.OrdinalIgnoreCase);
            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types that cannot be loaded here are skipped; the others still count.
                types = ex.Types;
            }
            Type baseType = typeof(CommandBase<TSession, StringRequestInfo>);
            foreach (Type type in types)
            {
                if (type == null || type.IsAbstract || type.ContainsGenericParameters || !baseType.IsAssignableFrom(type))
                    continue;
                CommandBase<TSession, StringRequestInfo> command;
                try
                {
                    command = (CommandBase<TSession, StringRequestInfo>)Activator.CreateInstance(type);
                }
                catch (Exception ex)
                {
                    mLog.Error(string.Format("Setup: cannot create command {0}", type.FullName), ex);
                    return null;
                }
                if (commands.ContainsKey(command.Name))
                {
                    mLog.ErrorFormat("Setup: two commands named {0}", command.Name);
                    return null;
                }
                commands.Add(command.Name, command);
            }
            return commands;
        }

        private void AcceptLoop(object state)
        {
            var listener = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    // Stop closed the listener.
                    return;
                }
                var session = new TSession();
                session.Initialize(client, mEncoding, mLog);
                lock (mLock)
                {
                    if (mListener != listener)
                    {
                        session.Close();
                        return;
                    }
                    mSessions.Add(session);
                }
                var thread = new Thread(ReceiveLoop);
                thread.IsBackground = true;
                thread.Name = GetType().Name + " session";
                thread.Start(session);
            }
        }

        private void ReceiveLoop(object state)
        {
            var session = (TSession)state;
            try
            {
                var reader = new StreamReader(session.Stream, mEncoding, false);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length != 0)
                        ExecuteRequest(session, line);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
            {
                // The connection was closed.
            }
            finally
            {
                session.Close();
                lock (mLock)
                {
                    mSessions.Remove(session);
                }
            }
        }

        private void ExecuteRequest(TSession session, string line)
        {
            StringRequestInfo request;
            try
            {
                request = ParseRequest(line);
            }
            catch (Exception ex)
            {
                mLog.Error(string.Format("Cannot parse request: {0}", line), ex);
                return;
            }
            if (request == null || string.IsNullOrEmpty(request.Key))
                return;
            CommandBase<TSession, StringRequestInfo> command;
            if (!mCommands.TryGetValue(request.Key, out command))
            {
                mLog.WarnFormat("Unknown request: {0}", line);
                return;
            }
            try
            {
                command.ExecuteCommand(session, request);
            }
            catch (Exception ex)
            {
                mLog.Error(string.Format("Command {0} failed", command.Name), ex);
            }
        }
    }
}
