using System.Windows.Media.Animation;

namespace VideoApp
{
    /// <summary>
    /// 出现主窗口在哪里显示
    /// </summary>
    public enum ScreenType
    {
        /// <summary>
        /// 主屏幕
        /// </summary>
        Primary = 0,

        /// <summary>
        /// 副屏幕
        /// </summary>
        Minor = 1
    }

    /// <summary>
    /// 窗口是否显示在屏幕中间
    /// </summary>
    public enum WindowStartupLocationInScreen
    {
        /// <summary>
        /// 不显示在中间
        /// </summary>
        Manual = 0,

        /// <summary>
        /// 显示在中间
        /// </summary>
        CenterScreen = 1
    }
}
