using System;
using System.Runtime.InteropServices;

namespace VideoApp.Common.APIComm
{
    /// <summary>
    /// API存放的所有API(方法), 都是在User32的dll
    /// </summary>
    public class User32API
    {
        /// <summary>
        /// 键盘上某键被按下
        /// bVk：按键的虚拟键值
        /// bScan：按键的扫描码
        /// dwFlags：函数操作标志
        /// dwExtraInfo：与按键相关的辅加码
        /// </summary>
        /// <param name="bVk"></param>
        /// <param name="bScan"></param>
        /// <param name="dwFlags"></param>
        /// <param name="dwExtraInfo"></param>
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, IntPtr dwExtraInfo);
    }
}
