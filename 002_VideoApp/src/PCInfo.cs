using System.Net.Sockets;
using System.Net;

namespace VideoApp
{
    public class PCInfo
    {
        public static string getIp()
        {
            string ip = "127.0.0.1";
            IPAddress[] IpList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            // Each IPv4 match overwrites ip, so the last IPv4 address in the host list is
            // returned; with none, the loopback default remains.
            foreach (IPAddress address in IpList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    ip = address.ToString();
                }
            }
            return ip;
        }
    }
}
