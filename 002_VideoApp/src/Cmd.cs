namespace VideoApp
{
    /// <summary>
    /// 收到的命令
    /// </summary>
    public class Cmd
    {
        /// <summary>
        /// 创建会诊室
        /// </summary>
        public const string Create = "create";
        /// <summary>
        /// 加入会诊室
        /// </summary>
        public const string Join = "join";
        /// <summary>
        /// 停止会诊
        /// </summary>
        public const string Stop = "stop";
        /// <summary>
        /// 退出应用程序
        /// </summary>
        public const string Exit = "exit";
        /// <summary>
        /// 开始/停止屏幕共享
        /// </summary>
        public const string Share = "share";
        /// <summary>
        /// 停止屏幕共享
        /// </summary>
        public const string ShareExit = "shareexit";
        /// <summary>
        /// 检查会诊室状态（是否正在会诊）
        /// </summary>
        public const string CheckStatus = "checkstatus";
        /// <summary>
        /// 截图
        /// </summary>
        public const string PrScrn = "prscrn";
    }
}
