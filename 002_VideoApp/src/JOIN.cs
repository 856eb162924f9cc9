/*
 * Handles "join". It requires exactly six parameters and stores the meeting id, user name and
 * extra info on the session. It then passes the whole parameter array to the meeting singleton on
 * the UI thread. Errors go back as plain text and stop processing before any meeting call.
 */
using System;
using System.Windows;
using Newtonsoft.Json;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using VideoApp.Common;
using VideoApp.Common.Logs;

namespace VideoApp
{
    /// <summary>
    /// 加入会诊
    /// </summary>
    public class JOIN : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("join meeting:" + JsonConvert.SerializeObject(requestInfo));
            LogText.WriteLog("join meeting:" + JsonConvert<StringRequestInfo>.GetStr(requestInfo));
            // Any other count returns the usage text and stops. For example, a request with five
            // parameters never reaches the meeting.
            if (requestInfo.Parameters.Length != 6)
            {
                session.Send("-1|join|会议id|加入用户id|加入用户名称|会诊房间显示模式（0默认；1最大化；2隐藏）|会议名称|附加信息");
                return;
            }
            // Extra info is saved on the session before the id and name checks, so it stays set
            // even when those checks reject the request.
            session.ExtendInfo = requestInfo.Parameters[5]; //会议附加信息
            string meetID = requestInfo.Parameters[0];
            string userName = requestInfo.Parameters[2];            
            if (string.IsNullOrEmpty(meetID))
            {
                session.Send("会议id不能为空");
                return;
            }
            if (string.IsNullOrEmpty(userName))
            {
                session.Send("用户名称不能为空");
                return;
            }
            session.Meetid = meetID;
            session.UserName = userName;
            // Dispatcher.Invoke runs the join synchronously on the WPF UI thread, so this socket
            // handler blocks until the join returns.
            App.Current.Dispatcher.Invoke(
            new Action(
            delegate
            {
                VideoMeeting.getInstance().setVideoSession(session);
                VideoMeeting.getInstance().join(requestInfo.Parameters);
            }
            ));
        }
    }
}
