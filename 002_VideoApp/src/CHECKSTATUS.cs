/*
 * Reports whether a consultation is in progress, replying "checkstatus|1" while IsVideoing is true
 * and "checkstatus|0" otherwise; no request parameters are read.
 */
using System.Windows;

using Newtonsoft.Json;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using VideoApp.Common.Logs;

namespace VideoApp
{
    public class CHECKSTATUS : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("exit application:" + session.ExtendInfo);
            // Unlike CANCALL and JOIN, this handler does not call setVideoSession, so the meeting
            // keeps whichever session it already had.
            if (VideoMeeting.getInstance().IsVideoing)
            {
                session.Send("checkstatus|1");
            }
            else
            {
                session.Send("checkstatus|0");
            }
        }
    }
}
