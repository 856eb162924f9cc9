/*
 * Writes the clipboard's image to a folder on the desktop named for today's date (yyyy-MM-dd),
 * then empties the clipboard. It pairs with ProcPrScrn, whose key presses put a screen image on
 * the clipboard. Each step goes to the daily log through LogText, and DirectHelper creates the
 * folder.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using VideoApp.Common;
using VideoApp.Common.ComConst;
using VideoApp.Common.Logs;
using Clipboard = System.Windows.Forms.Clipboard;

namespace VideoApp.ProcessLayer.ProcComm
{
    public class ProcClipboard
    {
        /// <summary>
        /// 整张保存粘贴板的图片
        /// </summary>
        /// <returns>粘贴板有图片并已保存时为true</returns>
        public static bool SaveScreen()
        {
            LogText.WriteLog("整张保存粘贴板的图片 Start");
            bool saved = false;
            try
            {
                // With no image on the clipboard nothing is saved, only the start and end log
                // lines are written, and false is returned.
                if (System.Windows.Forms.Clipboard.ContainsImage())
                {
                    LogText.WriteLog("粘贴板的图片存在，可以保存！"); 
                    System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();  
                    // Cloning gives this method its own bitmap, which it disposes after saving; the
                    // clipboard's own image is disposed at once.
                    System.Drawing.Image image = System.Windows.Forms.Clipboard.GetImage();
                    System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)image.Clone(); 
                    image.Dispose();

                    //目录以及图片名称
                    string basePath = Path.Combine(BasicPath.DesktopPath, DateTime.Now.ToString(TimeFormat.Date2));
                    LogText.WriteFormat("文件保存路径为：{0}", basePath);
                    DirectHelper.CreateDirect(basePath);//目录如果不存在，会自动创建

                    //图片名称
                    string fileName = string.Format("图片{0}.png", DateTime.Now.ToString(TimeFormat.Date3));

                    //图片的完整路径
                    string fullPath = Path.Combine(basePath, fileName);
                    LogText.WriteFormat("图片完整路径：{0}",fullPath);

                    // The file is named 图片 plus 14 digits of yyyyMMddHHmmss plus .png, so names
                    // change once per second. Disposing and clearing afterwards means a repeat
                    // call with no new capture finds no image and writes nothing.
                    try
                    {
                        bitmap.Save(fullPath);//保存成png格式的图片 ，这种方式不会用指定的格式  
                    }
                    finally
                    {
                        //释放bitmap占用的内存  
                        bitmap.Dispose();
                    }
                    //清空剪切板  
                    System.Windows.Forms.Clipboard.Clear();
                    saved = true;
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            LogText.WriteLog("整张保存粘贴板的图片 End");
            return saved;
        }
    }
}
