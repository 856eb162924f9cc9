/*
 * Handles "shareexit". It registers this session with the meeting singleton and stops the screen share on
 * the UI thread (nothing happens when none runs); VideoMeeting answers through the stored session.
 */
using System;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;

namespace VideoApp
{
    /// <summary>
    /// 停止屏幕共享
    /// </summary>
    public class SHAREEXIT : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("stop screen share:" + session.ExtendInfo);
            App.Current.Dispatcher.Invoke(
            new Action(
            delegate
            {
                VideoMeeting.getInstance().setVideoSession(session);
                VideoMeeting.getInstance().shareExit();
            }
            ));
        }
    }
}
