/*
 * Keeps one error-code file per version: the shared instance derives the file name, returns early
 * if that file exists, and otherwise issues a GET whose callback writes the body through a
 * temporary file.
 */
using System;
using System.IO;
using log4net;
using VellaLix.Utils.http;

namespace VellaLix.Utils.Common
{
    /// <summary>
    /// The server's error-code file: DownloadErrorCodeFile fetches it by HttpConnector into the folder
    /// "errorcode" beside the program, as errorcode_{version}{extension of the link}, unless that version is
    /// already there.
    /// </summary>
    public class ErrorCode
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ErrorCode).Name);
        private static readonly ErrorCode mInstance = new ErrorCode();

        private ErrorCode()
        {
        }

        public static ErrorCode GetInstance()
        {
            return mInstance;
        }

        public void DownloadErrorCodeFile(string link, string version)
        {
            Uri uri = ResourceHelper.CreateUri(link);
            if (uri == null)
            {
                log.Warn("DownloadErrorCodeFile: bad link " + link);
                return;
            }

            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "errorcode");
            string extension = Path.GetExtension(uri.AbsolutePath);
            // Example: version "r:7" and a link whose path ends in "codes.json" give
            // errorcode_r_7.json, while an empty version and a path with no extension give
            // errorcode_latest.json. AbsolutePath leaves out any query string, so the query can't
            // affect the extension.
            string file = Path.Combine(folder, "errorcode_" + safeName(version) + (string.IsNullOrEmpty(extension) ? ".json" : extension));
            // With a null or empty version this check is skipped, so the "latest" file is fetched
            // and overwritten on every call.
            if (!string.IsNullOrEmpty(version) && File.Exists(file))
            {
                log.Info("DownloadErrorCodeFile: version " + version + " is already there");
                return;
            }

            HttpConnector.postExecute(new HttpGet(uri), (HttpResponse response) =>
            {
                if (response == null || !response.isSuccess() || !response.hasData())
                {
                    log.Warn("DownloadErrorCodeFile: download failed, code " + (response == null ? "none" : response.Code.ToString()));
                    return;
                }
                try
                {
                    Directory.CreateDirectory(folder);
                    // Writing to a .tmp file and then moving it keeps a partly written body out of
                    // the final name. The old file is deleted first because File.Move refuses an
                    // existing destination.
                    string temp = file + ".tmp";
                    File.WriteAllBytes(temp, response.Data);
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                    File.Move(temp, file);
                    log.Info("DownloadErrorCodeFile: saved " + file);
                }
                catch (Exception e)
                {
                    log.Error("DownloadErrorCodeFile: cannot save " + file, e);
                }
            });
        }

        private static string safeName(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return "latest";
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                version = version.Replace(c, '_');
            }
            // Slashes are replaced as well, so the name stays inside the errorcode folder.
            return version.Replace('\\', '_').Replace('/', '_');
        }
    }
}
