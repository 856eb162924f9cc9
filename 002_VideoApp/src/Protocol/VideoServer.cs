/*
 * The control socket server. A request is one UTF-8 line of fields separated by '|': the first field is the
 * command (the class of that name, e.g. JOIN), the others its parameters, in the same form as the replies,
 * e.g. "join|会议id|加入用户id|加入用户名称|0|会议名称|附加信息". Empty fields are kept, so "join||..." reaches
 * JOIN with an empty meeting id.
 */
using System;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace VideoApp.Protocol
{
    public class VideoServer : AppServer<VideoSession>
    {
        protected override StringRequestInfo ParseRequest(string line)
        {
            string[] fields = line.Split('|');
            string[] parameters = new string[fields.Length - 1];
            Array.Copy(fields, 1, parameters, 0, parameters.Length);
            return new StringRequestInfo(fields[0].Trim(), string.Join("|", parameters), parameters);
        }
    }
}
