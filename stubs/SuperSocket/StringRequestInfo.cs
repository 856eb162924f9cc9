// Stand-in for the socket server library (SuperSocket): one text request, as the server parsed it from a line.
namespace SuperSocket.SocketBase.Protocol
{
    public class StringRequestInfo
    {
        public StringRequestInfo(string key, string body, string[] parameters)
        {
            Key = key;
            Body = body;
            Parameters = parameters;
        }

        /// <summary>
        /// The command name; it selects the command class.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// The text after the command name.
        /// </summary>
        public string Body { get; private set; }

        /// <summary>
        /// The fields of the body.
        /// </summary>
        public string[] Parameters { get; private set; }
    }
}
