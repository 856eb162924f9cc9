// Stand-in for the meeting cloud: a plain HTTP server (HttpListener on 127.0.0.1:PORT) that answers the
// REST client (VellaLix RestAPI) and the log uploader from its in-memory state (CloudState) and the
// request. Logins issue random security keys that later requests carry as the securityKey query
// parameter; what arrives (reports, log uploads, files) is kept and can be read back.
// Command line: CloudServer.exe PORT [state.json]. In-process: new CloudServer(port, state).Start().
// Routes live in CloudServer.Routes.cs; another part of this partial class may add its own routes
// (route(...) in a method called from its constructor part) and start/stop more services
// (OnStarting/OnStopping).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    public partial class CloudServer : IDisposable
    {
        private readonly object mLock = new object();
        private readonly List<Route> mRoutes = new List<Route>();
        private readonly Dictionary<string, Session> mSessions = new Dictionary<string, Session>();
        private readonly List<ReceivedReport> mReports = new List<ReceivedReport>();
        private readonly List<StandardLogUpload> mStandardLogs = new List<StandardLogUpload>();
        private readonly List<DebugLogChunk> mDebugLogChunks = new List<DebugLogChunk>();
        private HttpListener mListener;
        private Thread mThread;
        private long mNextId = 10000;

        public CloudServer(int port, CloudState state = null)
        {
            Port = port;
            State = state ?? new CloudState();
            PushServerUrl = "ws://127.0.0.1:" + port;
            addRoutes();
        }

        public int Port { get; private set; }

        public CloudState State { get; private set; }

        /// <summary>http://127.0.0.1:PORT — named by the server config for the log server and the other hosts.</summary>
        public string HttpAddress
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        /// <summary>The accessServer of the server config (push web socket); ws://127.0.0.1:PORT unless set.</summary>
        public string PushServerUrl { get; set; }

        /// <summary>When set, one line per request ("METHOD path -> status").</summary>
        public TextWriter Trace { get; set; }

        // reports, standard logs and debug-log chunks received so far, in arrival order (copies)
        public ReceivedReport[] Reports
        {
            get { lock (mLock) return mReports.ToArray(); }
        }

        public StandardLogUpload[] StandardLogs
        {
            get { lock (mLock) return mStandardLogs.ToArray(); }
        }

        public DebugLogChunk[] DebugLogChunks
        {
            get { lock (mLock) return mDebugLogChunks.ToArray(); }
        }

        public void Start()
        {
            OnStarting();
            mListener = new HttpListener();
            mListener.Prefixes.Add(HttpAddress + "/");
            mListener.Start();
            mThread = new Thread(acceptLoop) { IsBackground = true, Name = "CloudServer" };
            mThread.Start();
        }

        public void Stop()
        {
            HttpListener listener = mListener;
            mListener = null;
            if (listener != null)
            {
                listener.Close();
                mThread.Join(5000);
                OnStopping();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>A port nobody listens on now, for tests.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        partial void OnStarting();

        partial void OnStopping();

        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: CloudServer.exe PORT [state.json]");
                return 2;
            }
            CloudState state = args.Length > 1 ? CloudState.Load(args[1]) : new CloudState();
            using (CloudServer server = new CloudServer(port, state))
            {
                server.Trace = Console.Out;
                server.Start();
                Console.WriteLine("Cloud stand-in listening on " + server.HttpAddress);
                ManualResetEvent done = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                done.WaitOne();
            }
            return 0;
        }

        // ---- routing -------------------------------------------------------------------------------

        private sealed class Route
        {
            public string Method;
            public Regex Pattern;
            public bool NeedsKey;
            public Func<CloudRequest, CloudResponse> Handler;
        }

        /// <summary>
        /// Adds a route. template: a path with {name} for one segment and a trailing * for the rest
        /// (Args["rest"]); method "*" takes any. needsKey: the securityKey must name a live session
        /// (else 401), found in CloudRequest.Session. First match wins.
        /// </summary>
        private void route(string method, string template, bool needsKey, Func<CloudRequest, CloudResponse> handler)
        {
            string pattern = Regex.Replace(Regex.Escape(template.TrimEnd('/')).Replace(@"\*", "(?<rest>.*)"),
                @"\\\{(\w+)}", "(?<$1>[^/]+)");
            mRoutes.Add(new Route
            {
                Method = method,
                Pattern = new Regex("^" + pattern + "$", RegexOptions.IgnoreCase),
                NeedsKey = needsKey,
                Handler = handler
            });
        }

        private sealed class Session
        {
            public string Key;
            public CloudAccount Account;
            public RoomDevice Device;

            public long UserId
            {
                get { return Account != null ? Account.Id : Device.Id; }
            }

            public string CallUri
            {
                get { return Account != null ? Account.Id + "@DESK" : Device.Number + "@BRUCE"; }
            }
        }

        private sealed class CloudRequest
        {
            public string Method;
            public string Path;
            public string ContentType;
            public Dictionary<string, string> Query;
            public Dictionary<string, string> Args = new Dictionary<string, string>();
            public byte[] Body;
            public Session Session;

            public string Text
            {
                get { return Encoding.UTF8.GetString(Body); }
            }

            public string Q(string name)
            {
                string value;
                return Query.TryGetValue(name, out value) ? value : null;
            }

            public string Arg(string name)
            {
                string value;
                return Args.TryGetValue(name, out value) ? value : null;
            }

            /// <summary>The body as a JSON object (empty when it is none).</summary>
            public JObject Json()
            {
                try
                {
                    return JToken.Parse(Text) as JObject ?? new JObject();
                }
                catch (JsonException)
                {
                    return new JObject();
                }
            }
        }

        private sealed class CloudResponse
        {
            public int Status = 200;
            public byte[] Body = new byte[0];
            public string ContentType = "application/json; charset=utf-8";
        }

        private static CloudResponse json(JToken body, int status = 200)
        {
            return new CloudResponse { Status = status, Body = Encoding.UTF8.GetBytes(body.ToString(Formatting.None)) };
        }

        private static CloudResponse ok()
        {
            return json(new JObject());
        }

        private static CloudResponse error(int status, int errorCode, string message)
        {
            return json(new JObject { ["errorCode"] = errorCode, ["developerMessage"] = message }, status);
        }

        private static CloudResponse notFound(string what)
        {
            return error(404, 404, "unknown " + what);
        }

        private void acceptLoop()
        {
            HttpListener listener = mListener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    break;
                }
                ThreadPool.QueueUserWorkItem(_ => serve(context));
            }
        }

        private void serve(HttpListenerContext context)
        {
            CloudResponse response;
            CloudRequest request = null;
            try
            {
                request = read(context.Request);
                lock (mLock)
                {
                    giveIds();
                    response = dispatch(request);
                }
            }
            catch (Exception e)
            {
                response = error(500, 500, e.GetType().Name + ": " + e.Message);
            }
            TextWriter trace = Trace;
            if (trace != null)
            {
                trace.WriteLine("{0} {1} -> {2}", request?.Method, request?.Path, response.Status);
            }
            try
            {
                HttpListenerResponse output = context.Response;
                output.StatusCode = response.Status;
                output.ContentType = response.ContentType;
                output.ContentLength64 = response.Body.Length;
                output.OutputStream.Write(response.Body, 0, response.Body.Length);
                output.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        private static CloudRequest read(HttpListenerRequest http)
        {
            string raw = http.RawUrl ?? "/";
            int mark = raw.IndexOf('?');
            string path = Uri.UnescapeDataString(mark < 0 ? raw : raw.Substring(0, mark));
            // the client builds some paths with "//" or a trailing "/"
            path = Regex.Replace(path, "/{2,}", "/");
            if (path.Length > 1)
            {
                path = path.TrimEnd('/');
            }
            using (MemoryStream body = new MemoryStream())
            {
                http.InputStream.CopyTo(body);
                return new CloudRequest
                {
                    Method = http.HttpMethod.ToUpperInvariant(),
                    Path = path,
                    ContentType = http.ContentType,
                    Query = parseQuery(mark < 0 ? "" : raw.Substring(mark + 1)),
                    Body = body.ToArray()
                };
            }
        }

        // name=value pairs; '+' stays '+' (the client does not encode phone numbers)
        private static Dictionary<string, string> parseQuery(string query)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                result[name] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return result;
        }

        private CloudResponse dispatch(CloudRequest request)
        {
            bool pathKnown = false;
            foreach (Route candidate in mRoutes)
            {
                Match match = candidate.Pattern.Match(request.Path);
                if (!match.Success)
                {
                    continue;
                }
                pathKnown = true;
                if (candidate.Method != "*" && candidate.Method != request.Method)
                {
                    continue;
                }
                foreach (string name in candidate.Pattern.GetGroupNames())
                {
                    if (!char.IsDigit(name[0]))
                    {
                        request.Args[name] = match.Groups[name].Value;
                    }
                }
                if (candidate.NeedsKey)
                {
                    string key = request.Q("securityKey");
                    if (string.IsNullOrEmpty(key) || !mSessions.TryGetValue(key, out request.Session))
                    {
                        return error(401, 401, "unknown securityKey");
                    }
                }
                return candidate.Handler(request);
            }
            // a path with no route of its own is answered from PassThrough
            return pathKnown ? error(405, 405, "method not allowed") : stateOr(request, null);
        }

        // ids for what the state was given without one
        private void giveIds()
        {
            foreach (CloudAccount account in State.Accounts)
            {
                if (account.Id == 0) account.Id = ++mNextId;
                if (account.DeviceId == 0) account.DeviceId = ++mNextId;
                if (string.IsNullOrEmpty(account.Number)) account.Number = account.Id.ToString();
            }
            foreach (RoomDevice device in State.Devices)
            {
                if (device.Id == 0) device.Id = ++mNextId;
                if (string.IsNullOrEmpty(device.Number)) device.Number = device.Id.ToString();
            }
            foreach (CloudMeeting meeting in State.Meetings)
            {
                if (string.IsNullOrEmpty(meeting.Id)) meeting.Id = meeting.Number;
            }
        }

        private Session openSession(CloudAccount account, RoomDevice device)
        {
            Session session = new Session { Key = Guid.NewGuid().ToString("N"), Account = account, Device = device };
            mSessions[session.Key] = session;
            return session;
        }

        private void record(string kind, CloudRequest request)
        {
            mReports.Add(new ReceivedReport { Kind = kind, Body = request.Text });
        }

        // ---- multipart/form-data -------------------------------------------------------------------

        private static StandardLogUpload parseMultipart(byte[] body, string contentType)
        {
            StandardLogUpload upload = new StandardLogUpload();
            Match boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
            if (!boundary.Success)
            {
                return upload;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int at = indexOf(body, delimiter, 0);
            while (at >= 0)
            {
                int start = at + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                {
                    break;
                }
                start += 2;
                int next = indexOf(body, delimiter, start);
                int headersEnd = indexOf(body, headerEnd, start);
                if (next < 0 || headersEnd < 0 || headersEnd > next)
                {
                    break;
                }
                string headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
                int dataStart = headersEnd + headerEnd.Length;
                byte[] data = new byte[Math.Max(0, next - 2 - dataStart)];
                Array.Copy(body, dataStart, data, 0, data.Length);
                string name = Regex.Match(headers, "\\bname=\"([^\"]*)\"").Groups[1].Value;
                Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                if (fileName.Success)
                {
                    upload.Files.Add(new UploadedFile { Data = data });
                }
                else
                {
                    upload.Fields[name] = Encoding.UTF8.GetString(data);
                }
                at = next;
            }
            return upload;
        }

        private static int indexOf(byte[] data, byte[] what, int from)
        {
            for (int i = from; i <= data.Length - what.Length; i++)
            {
                int j = 0;
                while (j < what.Length && data[i + j] == what[j])
                {
                    j++;
                }
                if (j == what.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
