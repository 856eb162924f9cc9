namespace VellaLix.Utils.http
{
    /// <summary>
    /// What the server answered: the status code (any, 4xx/5xx included), the body and the request's
    /// RespCallbackData.
    /// </summary>
    public class HttpResponse
    {
        public int Code { get; set; }

        public byte[] Data { get; set; }

        public object RespCallbackData { get; set; }

        public bool hasData()
        {
            return Data != null && Data.Length > 0;
        }

        /// <summary>True for a 2xx status.</summary>
        public bool isSuccess()
        {
            return Code >= 200 && Code < 300;
        }
    }
}
