/*
 * Format strings passed to DateTime.ToString.
 */
namespace VideoApp.Common.ComConst
{
    /// <summary>
    /// Date3 has no colons, which Windows file names forbid, and its names sort by time as plain
    /// text.
    /// </summary>
    public class TimeFormat
    {
        /// <summary>
        /// 带时间的格式
        /// </summary>
        public const string Date1 = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 不带时间的格式
        /// </summary>
        public const string Date2 = "yyyy-MM-dd";



        /// <summary>
        /// 不带分隔符，可以用作图片名称
        /// </summary>
        public const string Date3 = "yyyyMMddHHmmss";


    }
}
