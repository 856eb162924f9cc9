/*
 * Makes sure a folder exists, creating it when it is missing, and passes any file-system exception
 * back to the caller.
 */
using System;
using System.IO;

namespace VideoApp.Common
{
    /// <summary>
    /// 目录处理的帮助类
    /// </summary>
    public class DirectHelper
    {
        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="FullPath"></param>
        public static void CreateDirect(string FullPath)
        {
            try
            {
                if (!Directory.Exists(FullPath))
                {
                    // CreateDirectory also builds every missing parent folder, so a deep path
                    // needs only one call.
                    Directory.CreateDirectory(FullPath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="BasePath"></param>
        /// <param name="DirectName"></param>
        public static void CreateDirect(string BasePath, string DirectName)
        {
            try
            {
                // Path.Combine returns DirectName alone when it is rooted. For example, BasePath
                // "C:\a" and DirectName "D:\b" give "D:\b".
                string directPath = Path.Combine(BasePath, DirectName);
                if (!Directory.Exists(directPath))
                {
                    Directory.CreateDirectory(directPath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
