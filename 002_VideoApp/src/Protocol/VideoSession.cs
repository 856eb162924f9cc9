/*
 * One connection to the control server. JOIN stores the meeting's id, user name and extra info here, and
 * VideoMeeting keeps the session (setVideoSession) to send its state replies. It is in namespace VideoApp,
 * beside the command classes, which name it without importing VideoApp.Protocol.
 */
using SuperSocket.SocketBase;

namespace VideoApp
{
    public class VideoSession : AppSession<VideoSession>
    {
        /// <summary>
        /// 会议id
        /// </summary>
        public string Meetid { get; set; }

        /// <summary>
        /// 加入用户名称
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 会议附加信息
        /// </summary>
        public string ExtendInfo { get; set; }
    }
}
