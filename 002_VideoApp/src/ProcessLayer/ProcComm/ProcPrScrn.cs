/*
 * Takes a screenshot by faking key presses through keybd_event, so the system itself copies the
 * image to the clipboard and nothing reaches disk here. PrintScreen sends print-screen alone and
 * waits until the image is on the clipboard.
 * AltPrintScreen holds Alt around it to take only the active window.
 */
using System;
using System.Windows.Forms;
using VideoApp.Common.APIComm;

namespace VideoApp.ProcessLayer.ProcComm
{
    public class ProcPrScrn
    {
        /// <summary>
        /// KeyDown
        /// </summary>
        const byte KeyDownByte = 0;

        /// <summary>
        /// PressKey
        /// </summary>
        const byte KeyUpByte = 2;

        /// <summary>
        /// 截取全屏幕：按下PrScrn键，将整个屏幕图像载入剪切板
        /// 备注：屏幕截图此时只复制到剪贴板，并未保存到硬盘
        /// </summary>
        public static void PrintScreen()
        {
            try
            {
                KeyDown(Keys.Snapshot);
                // DoEvents between press and release lets this thread's pending window messages
                // run while the key is down.
                Application.DoEvents();
                KeyUp(Keys.Snapshot);
                Application.DoEvents();
                // The system copies the screen after it has handled the key: wait for the image,
                // a second at most.
                for (int i = 0; i < 20 && !Clipboard.ContainsImage(); i++)
                {
                    System.Threading.Thread.Sleep(50);
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 截取活动窗口(按下Alt+PrScrn键 )：将当前窗口的图像载入剪切板
        /// 备注：屏幕截图此时只复制到剪贴板，并未保存到硬盘
        /// </summary>
        public static void AltPrintScreen()
        {
            try
            {
                // Alt goes down first and comes up last, so it is held through the whole
                // print-screen press.
                KeyDown(Keys.Menu);
                KeyDown(Keys.Snapshot);
                Application.DoEvents();
                KeyUp(Keys.Snapshot);
                KeyUp(Keys.Menu);
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 按键按下
        /// </summary>
        /// <param name="key"></param>
        private static void KeyDown(Keys key)
        {
            try
            {
                // 键盘上某键被按下
                // bVk：按键的虚拟键值
                // bScan：按键的扫描码
                // dwFlags：函数操作标志
                // dwExtraInfo：与按键相关的辅加码
                User32API.keybd_event((byte)key, 0, KeyDownByte, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 按键松开
        /// </summary>
        /// <param name="key"></param>
        private static void KeyUp(Keys key)
        {
            try
            {
                // Only dwFlags differs from KeyDown: KeyUpByte marks the event as a release.
                User32API.keybd_event((byte)key, 0, KeyUpByte, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
