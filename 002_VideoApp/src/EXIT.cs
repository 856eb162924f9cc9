/*
 * Handles "exit". It registers this session with the meeting singleton and quits the application on the
 * UI thread, as the /stop switch does; VideoMeeting answers through the stored session.
 */
using System;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;

namespace VideoApp
{
    /// <summary>
    /// 退出应用程序
    /// </summary>
    public class EXIT : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("exit application:" + session.ExtendInfo);
            App.Current.Dispatcher.Invoke(
            new Action(
            delegate
            {
                VideoMeeting.getInstance().setVideoSession(session);
                VideoMeeting.getInstance().exit();
            }
            ));
        }
    }
}
