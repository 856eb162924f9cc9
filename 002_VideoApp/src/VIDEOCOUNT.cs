/*
 * Answers "videocount" by registering the session with the meeting singleton and replying
 * "videocount|" followed by the VideoCount value and a fixed trailing "ligh" field.
 */
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using VideoApp;

namespace VideoApp
{
    public class VIDEOCOUNT : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("exit application:" + session.ExtendInfo);
            // The session is registered before the count is read, just as CANCALL does, so the
            // meeting holds this connection when the reply is sent.
            VideoMeeting.getInstance().setVideoSession(session);
            session.Send(string.Format("videocount|{0}|ligh", VideoMeeting.getInstance().VideoCount));
        }
    }
}
