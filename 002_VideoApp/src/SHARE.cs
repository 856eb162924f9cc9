/*
 * Handles "share". It registers this session with the meeting singleton and, on the UI thread, starts the
 * screen share when none runs and stops it when one runs; VideoMeeting answers through the stored session.
 */
using System;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;

namespace VideoApp
{
    /// <summary>
    /// 开始/停止屏幕共享
    /// </summary>
    public class SHARE : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("share screen:" + session.ExtendInfo);
            App.Current.Dispatcher.Invoke(
            new Action(
            delegate
            {
                VideoMeeting.getInstance().setVideoSession(session);
                VideoMeeting.getInstance().share();
            }
            ));
        }
    }
}
