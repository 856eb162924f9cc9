/*
 * Carries one settable string, caller_Number, and holds no logic.
 */
namespace VideoApp.Model
{
    public class IncomingInfo
    {
        /// <summary>
        /// 主叫号码
        /// </summary>
        public string caller_Number { get; set; }
    }
}
