// Stand-in for the socket server library (SuperSocket): base of the command classes. The server creates one
// instance of every non-abstract subclass in its own assembly and hands it each request whose key equals the
// command's Name (case-insensitive).
namespace SuperSocket.SocketBase.Command
{
    public abstract class CommandBase<TSession, TRequestInfo>
        where TSession : AppSession<TSession>, new()
    {
        /// <summary>
        /// The request key this command answers; the class name.
        /// </summary>
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public abstract void ExecuteCommand(TSession session, TRequestInfo requestInfo);
    }
}
