/*
 * None is zero, so default(AppCmd) means no command, and Start and Stop follow as 1 and 2.
 */
namespace VideoApp
{
    internal enum AppCmd
    {
        None = 0,
        Start,

        /// <summary>
        /// 停止
        /// </summary>
        Stop
    }
}
