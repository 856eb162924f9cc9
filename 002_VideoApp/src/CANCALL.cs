/*
 * Answers a "cancall" request by registering this session with the meeting singleton and replying
 * "cancall|" followed by the CanCall value as text.
 */
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using VideoApp;

namespace VideoApp
{
    public class CANCALL : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            VideoMeeting.getInstance().setVideoSession(session);
            session.Send(string.Format("cancall|{0}", VideoMeeting.getInstance().CanCall));
        }
    }
}
