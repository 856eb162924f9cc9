/*
 * Handles "stop". It registers this session with the meeting singleton and ends the consultation on the
 * UI thread; VideoMeeting answers through the stored session, this handler sends no reply itself.
 */
using System;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;

namespace VideoApp
{
    /// <summary>
    /// 停止会诊
    /// </summary>
    public class STOP : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("stop meeting:" + session.ExtendInfo);
            App.Current.Dispatcher.Invoke(
            new Action(
            delegate
            {
                VideoMeeting.getInstance().setVideoSession(session);
                VideoMeeting.getInstance().stop();
            }
            ));
        }
    }
}
