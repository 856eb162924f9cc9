using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using log4net;

namespace VellaLix.Utils.http
{
    /// <summary>
    /// An HTTP request for HttpConnector: URI, method, headers and body. Without a Content-Type header
    /// the connector sends CONTENT_TYPE_JSON. RespCallbackData is handed back on the response.
    /// </summary>
    public class HttpRequest : Request
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HttpRequest).Name);

        public const string HEADER_CONTENT_TYPE = "Content-Type";
        public const string CONTENT_TYPE_JSON = "application/json; charset=utf-8";
        public const string METHOD_PUT = "PUT";

        // form field of the files in GetMultiPartData
        private const string MULTIPART_FILE_FIELD = "file";

        private byte[] mData;

        public HttpRequest(Uri uri)
        {
            Uri = uri;
            Method = "GET";
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public Uri Uri { get; private set; }

        public string Method { get; set; }

        /// <summary>Headers sent as they are (name -> value).</summary>
        public Dictionary<string, string> Headers { get; private set; }

        /// <summary>Anything the caller wants back on the HttpResponse.</summary>
        public object RespCallbackData { get; set; }

        /// <summary>Send directly, not through the proxy set by HttpConnector.SetProxy.</summary>
        public bool Bypassproxy { get; set; }

        /// <summary>The body as UTF-8 text.</summary>
        public void setData(string data)
        {
            mData = data == null ? null : Encoding.UTF8.GetBytes(data);
        }

        public void setData(byte[] data)
        {
            mData = data;
        }

        public byte[] getData()
        {
            return mData;
        }

        public bool hasData()
        {
            return mData != null && mData.Length > 0;
        }

        public static string GetBoundary()
        {
            return "----------" + Guid.NewGuid().ToString("N");
        }

        public static string GetMultiPartContentType(string boundary)
        {
            return "multipart/form-data; boundary=" + boundary;
        }

        /// <summary>
        /// A multipart/form-data body: one text part per field (null as empty text), then one part per file
        /// under the field name "file" with the file's name. A file that cannot be read is left out.
        /// </summary>
        public static byte[] GetMultiPartData(string boundary, string[] files, Dictionary<string, object> fields)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                if (fields != null)
                {
                    foreach (KeyValuePair<string, object> field in fields)
                    {
                        string part = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n",
                            boundary, field.Key, field.Value == null ? "" : field.Value.ToString());
                        writeText(stream, part);
                    }
                }

                if (files != null)
                {
                    foreach (string file in files)
                    {
                        byte[] content;
                        try
                        {
                            content = File.ReadAllBytes(file);
                        }
                        catch (Exception e)
                        {
                            log.Warn("GetMultiPartData: cannot read " + file + ": " + e.Message);
                            continue;
                        }
                        string header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n" +
                            "Content-Type: application/octet-stream\r\n\r\n", boundary, MULTIPART_FILE_FIELD, fileName(file));
                        writeText(stream, header);
                        stream.Write(content, 0, content.Length);
                        writeText(stream, "\r\n");
                    }
                }

                writeText(stream, "--" + boundary + "--\r\n");
                return stream.ToArray();
            }
        }

        // the name after the last '\' or '/', whatever the platform's separator
        private static string fileName(string path)
        {
            int index = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
            return index < 0 ? path : path.Substring(index + 1);
        }

        private static void writeText(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class HttpGet : HttpRequest
    {
        public HttpGet(Uri uri) : base(uri)
        {
            Method = "GET";
        }
    }

    public class HttpPost : HttpRequest
    {
        public HttpPost(Uri uri) : base(uri)
        {
            Method = "POST";
        }
    }

    public class HttpPut : HttpRequest
    {
        public HttpPut(Uri uri) : base(uri)
        {
            Method = METHOD_PUT;
        }
    }

    public class HttpDelete : HttpRequest
    {
        public HttpDelete(Uri uri) : base(uri)
        {
            Method = "DELETE";
        }
    }
}
