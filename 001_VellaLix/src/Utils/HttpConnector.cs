using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using log4net;
using VellaLix.Utils.http;

namespace VellaLix.Utils.Common
{
    /// <summary>
    /// Real HTTP with HttpWebRequest. The post* calls run the request and then the callback on one FIFO worker
    /// (the REST handlers change their state without locks), the *OnSecondThread calls on a second worker.
    /// The callback gets the response whatever its status, or null when no answer came (timeout, no network,
    /// a bad URI). The workers are made again on the first call after shutdown().
    /// </summary>
    public static class HttpConnector
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HttpConnector).Name);

        public const int HTTP_CODE_BADREQUEST = 400;
        public const int HTTP_CODE_UNAUTHORIZED = 401;
        public const int HTTP_CODE_FORBIDDEN = 403;
        public const int HTTP_CODE_CONFLICT = 409;
        public const int HTTP_CODE_GONE = 410;
        // not a standard status: some servers answer 498 for an expired or invalid token
        public const int HTTP_CODE_INVALID_TOKEN = 498;
        public const int MILLISECONDS_PER_SECOND = 1000;

        private const int DEFAULT_TIMEOUT_SECONDS = 30;
        private const int WRITE_CHUNK_SIZE = 64 * 1024;

        private static readonly object mLock = new object();
        private static Handler mHandler;
        private static Handler mSecondHandler;
        private static volatile IWebProxy mProxy;

        /// <summary>
        /// Installs the server certificate check. A certificate whose only fault is its chain (self-signed,
        /// unknown root, as private deployments have) is accepted with a warning; a name mismatch or a missing
        /// certificate is refused.
        /// </summary>
        public static void initServerAuthCallback()
        {
            ServicePointManager.ServerCertificateValidationCallback = validateServerCertificate;
        }

        /// <summary>Sends later requests through host:port; an empty host or a bad port clears the proxy.</summary>
        public static void SetProxy(string host, int port)
        {
            if (string.IsNullOrEmpty(host) || port <= 0 || port > IPEndPoint.MaxPort)
            {
                log.Info("SetProxy: proxy cleared");
                mProxy = null;
                return;
            }
            try
            {
                mProxy = new WebProxy(host, port);
                log.Info(string.Format("SetProxy: {0}:{1}", host, port));
            }
            catch (Exception e)
            {
                log.Warn(string.Format("SetProxy: bad proxy {0}:{1}, cleared: {2}", host, port, e.Message));
                mProxy = null;
            }
        }

        /// <summary>Runs the request on the worker, then the callback there with the response or null.</summary>
        public static void postExecute(HttpRequest request, Action<HttpResponse> callback, int timeoutSec = DEFAULT_TIMEOUT_SECONDS, Action<long> progress = null)
        {
            getHandler().postAction(() =>
            {
                HttpResponse response = execute(request, timeoutSec, progress);
                callback?.Invoke(response);
            });
        }

        /// <summary>Queues the action on the worker of postExecute.</summary>
        public static void postRunAction(Action action)
        {
            getHandler().postAction(action);
        }

        /// <summary>Like postExecute on the second worker, queued after delayMs milliseconds.</summary>
        public static void postExecuteOnSecondThread(HttpRequest request, Action<HttpResponse> callback, int timeoutSec, double delayMs)
        {
            Handler handler = getSecondHandler();
            Action action = () =>
            {
                HttpResponse response = execute(request, timeoutSec, null);
                callback?.Invoke(response);
            };
            if (delayMs > 0)
            {
                // a handler shut down in the meantime drops the action
                Task.Delay(TimeSpan.FromMilliseconds(delayMs)).ContinueWith(t => handler.postAction(action));
            }
            else
            {
                handler.postAction(action);
            }
        }

        /// <summary>Runs the request and the callback on the second worker and waits for both.</summary>
        public static void sendExecuteOnSecondThread(HttpRequest request, Action<HttpResponse> callback, int timeoutSec)
        {
            getSecondHandler().sendAction(() =>
            {
                HttpResponse response = execute(request, timeoutSec, null);
                callback?.Invoke(response);
            });
        }

        /// <summary>
        /// Runs the request on the calling thread. bytesSent gets the size of each piece of the body as it
        /// is written. Returns the response or null.
        /// </summary>
        public static HttpResponse sendExecute(HttpRequest request, int timeoutSec, Action<long> bytesSent)
        {
            return execute(request, timeoutSec, bytesSent);
        }

        /// <summary>
        /// Runs the request on the worker. A response (any status) goes to onResponse; when savePath is not
        /// empty a successful body is also written to that file. When no response comes, or the file cannot
        /// be written, onError gets the exception.
        /// </summary>
        public static void postExecuteForContentRecv(HttpRequest request, string savePath, Action<HttpResponse> onResponse, Action<Exception> onError)
        {
            getHandler().postAction(() =>
            {
                HttpResponse response;
                try
                {
                    response = executeOrThrow(request, DEFAULT_TIMEOUT_SECONDS, null);
                    if (!string.IsNullOrEmpty(savePath) && response.isSuccess())
                    {
                        saveContent(savePath, response.Data);
                    }
                }
                catch (Exception e)
                {
                    log.Warn("postExecuteForContentRecv failed: " + e.Message);
                    onError?.Invoke(e);
                    return;
                }
                onResponse?.Invoke(response);
            });
        }

        /// <summary>Stops both workers after what they have queued.</summary>
        public static void shutdown()
        {
            lock (mLock)
            {
                if (mHandler != null)
                {
                    mHandler.shutdown();
                    mHandler = null;
                }
                if (mSecondHandler != null)
                {
                    mSecondHandler.shutdown();
                    mSecondHandler = null;
                }
            }
        }

        private static Handler getHandler()
        {
            lock (mLock)
            {
                if (mHandler == null)
                {
                    mHandler = new Handler("HttpConnectorThread");
                }
                return mHandler;
            }
        }

        private static Handler getSecondHandler()
        {
            lock (mLock)
            {
                if (mSecondHandler == null)
                {
                    mSecondHandler = new Handler("HttpConnectorSecondThread");
                }
                return mSecondHandler;
            }
        }

        private static HttpResponse execute(HttpRequest request, int timeoutSec, Action<long> bytesSent)
        {
            try
            {
                return executeOrThrow(request, timeoutSec, bytesSent);
            }
            catch (Exception e)
            {
                log.Warn(string.Format("{0} {1} got no response: {2}", request?.Method, request?.Uri, e.Message));
                return null;
            }
        }

        private static HttpResponse executeOrThrow(HttpRequest request, int timeoutSec, Action<long> bytesSent)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (request.Uri == null)
            {
                throw new ArgumentException("the request has no URI");
            }
            HttpWebRequest web = WebRequest.Create(request.Uri) as HttpWebRequest;
            if (web == null)
            {
                throw new NotSupportedException("not an HTTP URI: " + request.Uri);
            }

            int timeoutMs = (timeoutSec > 0 ? timeoutSec : DEFAULT_TIMEOUT_SECONDS) * MILLISECONDS_PER_SECOND;
            web.Method = request.Method;
            web.Timeout = timeoutMs;
            web.ReadWriteTimeout = timeoutMs;
            web.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            web.ServicePoint.Expect100Continue = false;
            if (request.Bypassproxy)
            {
                web.Proxy = null;
            }
            else
            {
                IWebProxy proxy = mProxy;
                if (proxy != null)
                {
                    web.Proxy = proxy;
                }
            }

            web.ContentType = HttpRequest.CONTENT_TYPE_JSON;
            foreach (var header in request.Headers)
            {
                if (string.Equals(header.Key, HttpRequest.HEADER_CONTENT_TYPE, StringComparison.OrdinalIgnoreCase))
                {
                    web.ContentType = header.Value;
                }
                else
                {
                    web.Headers[header.Key] = header.Value;
                }
            }

            bool bodyAllowed = !string.Equals(web.Method, "GET", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(web.Method, "HEAD", StringComparison.OrdinalIgnoreCase);
            byte[] data = request.getData();
            if (bodyAllowed && data != null && data.Length > 0)
            {
                web.ContentLength = data.Length;
                if (bytesSent != null)
                {
                    // write straight to the connection so that the progress follows the network
                    web.AllowWriteStreamBuffering = false;
                }
                using (Stream stream = web.GetRequestStream())
                {
                    int offset = 0;
                    while (offset < data.Length)
                    {
                        int count = Math.Min(WRITE_CHUNK_SIZE, data.Length - offset);
                        stream.Write(data, offset, count);
                        offset += count;
                        if (bytesSent != null)
                        {
                            bytesSent(count);
                        }
                    }
                }
            }
            else
            {
                if (data != null && data.Length > 0)
                {
                    log.Warn(web.Method + " sends no body, body dropped: " + request.Uri);
                }
                if (bodyAllowed)
                {
                    web.ContentLength = 0;
                }
            }

            HttpWebResponse webResponse;
            try
            {
                webResponse = (HttpWebResponse)web.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                // 4xx/5xx: the server did answer
                webResponse = (HttpWebResponse)e.Response;
            }

            using (webResponse)
            {
                HttpResponse response = new HttpResponse();
                response.Code = (int)webResponse.StatusCode;
                response.RespCallbackData = request.RespCallbackData;
                using (Stream stream = webResponse.GetResponseStream())
                using (MemoryStream buffer = new MemoryStream())
                {
                    if (stream != null)
                    {
                        stream.CopyTo(buffer);
                    }
                    response.Data = buffer.ToArray();
                }
                return response;
            }
        }

        private static void saveContent(string path, byte[] data)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(path, data ?? new byte[0]);
        }

        private static bool validateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }
            if (errors == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                log.Warn("server certificate accepted with chain errors: " + certificate?.Subject);
                return true;
            }
            log.Error("server certificate refused: " + errors + " " + certificate?.Subject);
            return false;
        }
    }
}
