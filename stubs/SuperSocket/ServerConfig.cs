// Stand-in for the socket server library (SuperSocket): the server's settings, read by AppServer.Setup.
namespace SuperSocket.SocketBase.Config
{
    public class ServerConfig
    {
        /// <summary>
        /// Address to listen on: an IP address, or "Any" / "0.0.0.0" / empty for every local interface.
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// TCP port to listen on (1-65535).
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Name of the text encoding of requests and replies, e.g. "UTF-8"; empty means ASCII.
        /// </summary>
        public string TextEncoding { get; set; }
    }
}
