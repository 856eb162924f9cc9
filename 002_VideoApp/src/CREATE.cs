/*
 * Handles "create". It registers this session with the meeting singleton and hands it the request's
 * parameters on the UI thread, where VideoMeeting creates the consultation room, checks the parameters and
 * answers through the stored session; this handler sends no reply itself.
 */
using System;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;

namespace VideoApp
{
    /// <summary>
    /// 创建会诊室
    /// </summary>
    public class CREATE : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("create meeting:" + requestInfo.Body);
            App.Current.Dispatcher.Invoke(
            new Action(
            delegate
            {
                VideoMeeting.getInstance().setVideoSession(session);
                VideoMeeting.getInstance().create(requestInfo.Parameters);
            }
            ));
        }
    }
}
