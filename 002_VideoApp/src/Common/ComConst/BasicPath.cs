/*
 * Folder paths shared by the logging, settings and capture code.
 */
using System;

namespace VideoApp.Common.ComConst
{
    public class BasicPath
    {
        /// <summary>
        /// Static initializers run from top to bottom, so BasePath must stay above LogPath and
        /// IniPath, which are built from it.
        /// </summary>
        private static string BasePath = AppDomain.CurrentDomain.BaseDirectory;
        public static string LogPath = BasePath + "Log\\";

        public static string IniPath = BasePath + "Ini\\";

        /// <summary>
        /// 桌面路径
        /// </summary>
        public static string DesktopPath = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
    }
}
