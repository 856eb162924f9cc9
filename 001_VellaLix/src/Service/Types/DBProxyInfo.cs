/*
 * Holds three proxy settings, a plain one, a UDP one and a SOCKS5 one. Each has a type, host and
 * port, and all three share one username and password.
 */
using VellaLix.Module.RestAPI;

namespace VellaLix.Service.Types
{
    public class DBProxyInfo
    {
        public int type = 0;
        public string host = "";
        public int port = 3128;
        public int udpType = 0;
        public string udpHost = "";
        public int udpPort = 5000;
        public int socks5Type = 0;
        public string socks5Host = "";
        public int socks5Port = 5000;
        public string username = "";
        public string password = "";
        public int authChecked = 0;
        public string displayName = "";

        /// <summary>
        /// Builds JSON-style text by joining strings, with the field names written as in the class;
        /// authChecked is written in quotes even though it is an int.
        /// </summary>
        public override string ToString()
        {
            return "{\"type\":" + type + ", \"host\":\"" + host + "\", \"port\":" + port + ", \"udpType\":" + udpType + ", \"udpHost\":\"" + udpHost + "\", \"udpPort\":" + udpPort + ",\"socks5Type\":" + socks5Type + ",\"socks5Host\":\"" + socks5Host + "\",\"socks5Port\":" + socks5Port + ",\"username\":\"" + username + "\",\"password\":\"" + password + "\",\"authChecked\":\"" + authChecked + "\",\"displayName\":\"" + displayName + "\"}";
        }
    }
}
