/*
 * Appends timestamped lines to a text file per day in the log folder. Each write builds the name
 * from today's date, opens the file to append, writes one line and closes it. So calls on one day
 * share a file, and the next day starts a new one. FileInit creates the folder, and the writers
 * don't, so it has to run first.
 */
using System;
using System.IO;
using System.Windows;
using VideoApp.Common.ComConst;

namespace VideoApp.Common.Logs
{
    public class LogText
    {
        /// <summary>
        /// 判断Log日志是否存在，不存在则创建
        /// </summary>
        public static void FileInit()
        {
            if (!Directory.Exists(BasicPath.LogPath))
            {
                Directory.CreateDirectory(BasicPath.LogPath);
            }
        }


        /// <summary>
        /// 记录错误日志文本
        /// </summary>
        /// <param name="value">日志信息</param>
        public static void WriteLog(string value)
        {
            try
            {
                // The path is LogPath plus yyyy-MM-dd plus "_VieoApp.txt". LogPath already ends in
                // a backslash, so no separator is added.
                string logFile = string.Format("{0}{1}_VieoApp.txt", BasicPath.LogPath, DateTime.Now.ToString("yyyy-MM-dd"));
                var writer = new StreamWriter(logFile, true);
                writer.WriteLine(string.Format("{0} >>> {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), value));
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                WriteFormat("写入日志异常：{0}", ex.Message);
            }
        }




        /// <summary>
        /// 记录错误日志文本
        /// </summary>
        /// <param name="value">日志信息</param>
        public static void WriteFormat(string value, params object[] args)
        {
            try
            {
                string logFile = string.Format("{0}{1}_VieoApp.txt", BasicPath.LogPath, DateTime.Now.ToString("yyyy-MM-dd"));
                var writer = new StreamWriter(logFile, true);
                // value is a composite format string, and {0}, {1} and so on are filled from
                // args in order.
                value = string.Format(value, args);
                writer.WriteLine(string.Format("{0} >>> {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), value));
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // 写日志文件失败时只输出到控制台，再写同一文件也会失败，不能再调用自己
                Console.WriteLine("写入日志异常：{0}", ex.Message);
            }


      

        }


    }
}
