/*
 * Maps an SDK call state to a short Chinese status text for display.
 */
using System.Windows;
using NemoSDK;

namespace VideoApp.Common.Message
{
    public class MessInfo
    {
        /// <summary>
        /// 根据传入的状态，返回对应的文本内容
        /// </summary>
        /// <param name="SDKStatus"></param>
        public static string GetCallState(SDKCallState SDKStatus)
        {
            switch (SDKStatus)
            {
                case SDKCallState.CALL_CONNECTED:
                    return "连接成功";
                case SDKCallState.CALL_CONNECTING:
                    return "正在连接";
                case SDKCallState.CALL_DIS_CONNECTED:
                    return "断开连接";
                case SDKCallState.CALL_DISCONNECTING:
                    return "正在断开";
            }
            // Any SDKCallState not listed above yields an empty string, not an exception, so
            // callers get blank text for it.
            return "";
        }
    }
}
