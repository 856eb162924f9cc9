/*
 * Collects app logs, crash dumps and, for the Bruce client type, exported Windows event logs into
 * a staging folder, zips that folder and posts the archive as multipart form data, reporting
 * outcomes through ILogUploaderCallbacks. uploadLog and uploadAudioEnhancement queue their work on
 * one Handler thread. That queued work shares mCurLogType and uploadFromNconsole with the HTTP
 * completion handler that reports the result. A zip still in the staging folder counts as pending
 * and is sent before a new one is built. Dumps are marked uploaded by renaming them after a
 * successful post. Audio-diagnosis folders are zipped in place and sent synchronously in chunks,
 * with progress reports.
 */
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using VellaLix.Module.Log;
using VellaLix.Module.RestAPI;
using VellaLix.Service.Types;
using VellaLix.Utils;
using VellaLix.Utils.Common;
using VellaLix.Utils.http;

namespace VellaLix.Module.Log
{
    public class LogUploader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LogUploader).Name);

        /// <summary>
        /// The log folder is the source. The full_log folder is a staging copy that
        /// handleLogUploadResult deletes after any response. Because the zip sits inside the
        /// staging folder, deleting that folder also removes the archive, and an existing zip marks
        /// an upload that is still pending.
        /// </summary>
        private string STR_LOG_FOLDER;
        private string STR_LOG_UPLOAD_FOLDER;
        private string STR_LOG_UPLOAD_ZIP_PATH;
        /// <summary>
        /// Compared as a string with "Bruce" in several places to switch event-log export, dump
        /// filtering and the audio upload query parameters. It stays "WinPC" for client types the
        /// constructor does not match.
        /// </summary>
        private String STR_CLIENT_TYPE = "WinPC";

        Handler mHandler;

        /// <summary>
        /// Stays false until updateLogServer receives a non-empty address. While it is false no new
        /// zip is built, but startZipUploadLogs still sends a zip that already exists.
        /// </summary>
        bool IsLogServerValid;
        /// <summary>
        /// When true, the result callback is skipped, both for early failures and for the HTTP
        /// response. handleLogUploadResult sets it back to false after each response.
        /// </summary>
        bool uploadFromNconsole;

        #region audio diagnosis parameter

        string mAEDataPath = string.Empty;
        /// <summary>
        /// Byte length of the audio zip and the bytes sent so far, summed across chunks. Progress
        /// is sent*100/total; for example, 30 MiB sent of 120 MiB gives 25.
        /// </summary>
        long mAEDataToSendTotalLen, mAEDataSendLen;
        RestAPI.RestAPI mRestAPI;
        ILogUploaderCallbacks mCallbacks;
        /// <summary>
        /// The last comment used for an upload. updateLogServer reuses it when it finds a pending
        /// zip, so that resend carries whatever comment the previous run left here.
        /// </summary>
        string mComments = "desk_feedback";
        /// <summary>
        /// Passed to every callback. Each entry path overwrites it before starting, so a response
        /// that arrives after another path has started reports that other path's type.
        /// </summary>
        LogType mCurLogType = LogType.LOG_TYPE_APP;

        /// <summary>
        /// Stays "PCClient" for WinPC and Bruce. For Assistant, Dispatcher and AppSDK it is set to
        /// the client type string.
        /// </summary>
        public string mDeviceType = "PCClient";
        #endregion

        /// <summary>
        /// Dumps renamed with this suffix count as uploaded, and the next scan by
        /// getUnuploadedCrashfiles deletes them.
        /// </summary>
        private String uploadedCrashfilePostFix = "_upload.dmp";

        /// <summary>
        /// A trailing backslash is added when missing so the paths join correctly; for example,
        /// "C:\data" gives "C:\data\log\" and "C:\data\full_log\galvelio_desk.zip". LogSystemInfo
        /// is the first action queued on the handler thread, so it runs before any upload queued
        /// later.
        /// </summary>
        public LogUploader(RestAPI.RestAPI restAPI, ILogUploaderCallbacks callbacks, String appDataPath, WinDeviceType winClientType)
        {
            if (!appDataPath.EndsWith("\\"))
                appDataPath += "\\";
            STR_LOG_FOLDER = appDataPath + "log\\";
            STR_LOG_UPLOAD_FOLDER = appDataPath + "full_log\\";
            STR_LOG_UPLOAD_ZIP_PATH = STR_LOG_UPLOAD_FOLDER + "galvelio_desk.zip";
            mRestAPI = restAPI;
            mCallbacks = callbacks;
            mHandler = new Handler("LogMgrThread");

            IsLogServerValid = false;

            if (winClientType == WinDeviceType.BRUCE)
                STR_CLIENT_TYPE = "Bruce";
            else if (winClientType == WinDeviceType.PC_ASSISTANT)
            {
                STR_CLIENT_TYPE = "Assistant";
                mDeviceType = STR_CLIENT_TYPE;
            }
            else if (winClientType == WinDeviceType.DISPATCHER_CLIENT)
            {
                STR_CLIENT_TYPE = "Dispatcher";
                mDeviceType = STR_CLIENT_TYPE;
            }
            else if (winClientType == WinDeviceType.APPSDK)
            {
                STR_CLIENT_TYPE = "AppSDK";
                mDeviceType = STR_CLIENT_TYPE;
            }

            mHandler.postAction(() =>
            {
                restAPI.LogSystemInfo();
            });
        }

        /// <summary>
        /// The null check makes repeated calls harmless. Methods that post to mHandler must not be
        /// called after this.
        /// </summary>
        public void shutdown()
        {
            if (mHandler != null)
            {
                mHandler.shutdown();
                mHandler = null;
            }
        }
        /// <summary>
        /// Queues the upload behind earlier queued work. fromConsole set to true suppresses the
        /// result callback.
        /// </summary>
        public void uploadLog(string comment, bool fromConsole = false)
        {
            mHandler.postAction(() =>
            {
                doUpload(comment, fromConsole);
            });
        }

        private void doUpload(string comment, bool fromConsole)
        {
            mCurLogType = LogType.LOG_TYPE_APP;
            uploadFromNconsole = fromConsole;
            startZipUploadLogs(comment);
        }

        /// <summary>
        /// Only whether logServer is empty is kept; the upload addresses themselves come from
        /// mRestAPI. A pending zip is sent at once on the caller's thread, while the crash-dump
        /// upload is queued on the handler thread.
        /// </summary>
        public void updateLogServer(String logServer)
        {
            log.Info("onServerConfigDataChanged");
            if (string.IsNullOrEmpty(logServer))
            {
                IsLogServerValid = false;
            }
            else
            {
                IsLogServerValid = true;

                // upload pending zip file 
                if (File.Exists(STR_LOG_UPLOAD_ZIP_PATH))
                {
                    startZipUploadLogs(mComments);
                }
                
                uploadLastCrashLog();
            }
        }

        private void uploadLastCrashLog()
        {
            mHandler.postAction(() =>
            {
                doUploadLastCrash();
            });
        }

        /*
         * 返回还未上传的crash dump文件
         */
        private List<string> getUnuploadedCrashfiles()
        {
            // Scans the log folder and its subfolders for .dmp files, and deletes files as it
            // goes. It deletes any dump that already carries the uploaded suffix and, on Bruce,
            // any dump whose path does not contain "GalvelioRoom" after its first character.
            // Returns null rather than an empty list when no dump is left.
            String[] files = Directory.GetFiles(STR_LOG_FOLDER, "*.dmp", SearchOption.AllDirectories);

            List<string> UnUploadfiles = new List<string>();
            foreach (string file in files)
            {
                // For example, on WinPC "a.dmp" is kept and "a_upload.dmp" is deleted; on Bruce
                // "...\GalvelioRoom\b.dmp" is kept and "...\other\c.dmp" is deleted.
                if (!file.EndsWith(uploadedCrashfilePostFix) && (STR_CLIENT_TYPE != "Bruce" || file.IndexOf("GalvelioRoom") > 0))
                {
                    UnUploadfiles.Add(file);
                }
                else
                {
                    File.Delete(file);
                }
            }
            return UnUploadfiles.Count == 0 ? null : UnUploadfiles;
        }

        /// <summary>
        /// Sets the crash log type first, so even the early returns leave mCurLogType as crash for
        /// later callbacks. Nothing is sent when the server is unset or no pending dumps remain.
        /// Otherwise the top-level files of the log folder are copied and zipped, then posted with
        /// dataType "crash".
        /// </summary>
        private void doUploadLastCrash()
        {
            try
            {
                mCurLogType = LogType.LOG_TYPE_APP_CRASH;
                if (!IsLogServerValid)
                {
                    log.Error("Log server is empty, log can't be uploaded");
                    return;
                }

                var crashFiles = getUnuploadedCrashfiles();

                if (crashFiles == null)
                {
                    return;
                }

                mComments = "Crashed auto upload";
                if (STR_CLIENT_TYPE == "Bruce")
                    packLocalEvtLogRecord();
                CopyFiles(STR_LOG_FOLDER, STR_LOG_UPLOAD_FOLDER);
                CompressDirectory(STR_LOG_UPLOAD_FOLDER, STR_LOG_UPLOAD_ZIP_PATH);
            }
            catch (Exception e)
            {
                log.Error("startZipUploadLogs exception: " + e);
            }

            // Also reached after an exception above, so a zip written before the failure is still
            // sent.
            if (Directory.Exists(STR_LOG_UPLOAD_FOLDER))
            {
                if (File.Exists(STR_LOG_UPLOAD_ZIP_PATH))
                {
                    startSendCommands(mComments, true, true, true);
                }
            }
            
        }

        /// <summary>
        /// An existing zip is sent as-is before the server check, so a pending archive goes out
        /// even when IsLogServerValid is false. Otherwise a new zip is built only when the server
        /// is valid. A missing server reports failure unless the request came from the console.
        /// </summary>
        public void startZipUploadLogs(string comments)
        {
            try
            {
                mComments = comments;

                if (Directory.Exists(STR_LOG_UPLOAD_FOLDER))
                {
                    if (File.Exists(STR_LOG_UPLOAD_ZIP_PATH))
                    {
                        startSendCommands(comments, true, true, false);
                        log.Info("upload pending zip file to server");
                        return;
                    }
                }

                if (!IsLogServerValid)
                {
                    log.Error("Log server is empty, log can't be uploaded");
                    if (!uploadFromNconsole)
                        mCallbacks.onLogUploadResult(mCurLogType, false, -1);
                    return;
                }

                // Event logs are exported into the log folder before copying, so CopyFiles picks
                // them up.
                if (STR_CLIENT_TYPE == "Bruce")
                    packLocalEvtLogRecord();
                CopyFiles(STR_LOG_FOLDER, STR_LOG_UPLOAD_FOLDER);
                CompressDirectory(STR_LOG_UPLOAD_FOLDER, STR_LOG_UPLOAD_ZIP_PATH);
            }
            catch (Exception e)
            {
                log.Error("startZipUploadLogs exception: " + e);
            }

            if (Directory.Exists(STR_LOG_UPLOAD_FOLDER))
            {
                if (File.Exists(STR_LOG_UPLOAD_ZIP_PATH))
                {
                    startSendCommands(comments, true, true, false);
                }
            }
        }

        /// <summary>
        /// The file list is taken before the archive is created, so a zip written inside sInDir is
        /// not added to itself. Entry names are relative to sInDir because iDirLen skips the
        /// directory and one separator: "C:\x\full_log" (13 characters) gives 14, and
        /// "C:\x\full_log\a.log" becomes "a.log". Each file is committed in its own update, so an
        /// exception stops the loop but keeps the files already committed.
        /// </summary>
        private void CompressDirectory(String sInDir, String sOutFile)
        {
            string[] sFiles = Directory.GetFiles(sInDir, "*.*", SearchOption.AllDirectories);
            int iDirLen = sInDir[sInDir.Length - 1] == Path.DirectorySeparatorChar ? sInDir.Length : sInDir.Length + 1;

            using (ZipFile zipFile = ZipFile.Create(sOutFile))
            {
                try
                {
                    foreach (string item in sFiles)
                    {
                        string file = item.Substring(iDirLen);
                        zipFile.BeginUpdate();
                        zipFile.Add(item, file);
                        zipFile.CommitUpdate();
                    }
                }
                catch (Exception e)
                {
                    log.Warn("fail to compress directory " + e.Message);
                }
            }
        }

        /// <summary>
        /// The feedback URI is only logged; the post goes to GetStandardLogUri. A missing zip
        /// reports failure even for console uploads. A zip over 314572800 bytes (300 × 1024 × 1024)
        /// is dropped, and the staging folder and all pending dumps are deleted with it. If hashing
        /// throws, md5 stays empty and the post still goes ahead. Nothing is sent when inWifi is
        /// false.
        /// </summary>
        private void startSendCommands(String comments, Boolean withLog, Boolean inWifi, Boolean isCrashed)
        {
            String feedbackurl = mRestAPI.getLogUploadServerUri().ToString();
            String md5 = string.Empty;
            if (withLog)
            {
                if (!File.Exists(STR_LOG_UPLOAD_ZIP_PATH))
                {
                    mCallbacks.onLogUploadResult(mCurLogType, false, -1);
                    return;
                }
                MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
                try
                {
                    using (FileStream fs = new FileStream(STR_LOG_UPLOAD_ZIP_PATH, FileMode.Open, FileAccess.Read))
                    {
                        if (fs.Length > 314572800)
                        {
                            fs.Close();

                            if (Directory.Exists(STR_LOG_UPLOAD_FOLDER))
                            {
                                Directory.Delete(STR_LOG_UPLOAD_FOLDER, true);
                            }

                            // 删除可能已经生成的dmp文件，避免后续不断的报错
                            List<string> oldUploadDmpfiles = getUnuploadedCrashfiles();
                            if (oldUploadDmpfiles != null)
                            {
                                foreach (var file in oldUploadDmpfiles)
                                {
                                    try
                                    {
                                        File.Delete(file);
                                    }
                                    catch (Exception e)
                                    {
                                        log.Warn("delete " + file + " failed: !!" + e);
                                    }
                                }
                            }

                            log.Warn("upload log failed: beyond max log size 300M.");
                            if (!uploadFromNconsole)
                                mCallbacks.onLogUploadResult(mCurLogType, false, -1);
                            return;
                        }
                        Byte[] hashData = md5Provider.ComputeHash(fs);
                        // The hash becomes uppercase hex with no separators; for example, bytes
                        // 0A-1B become "0A1B".
                        md5 = BitConverter.ToString(hashData);
                        md5 = md5.Replace("-", "");
                        md5Provider.Clear();
                    }
                }
                catch (Exception e)
                {
                    log.Info("upload log exception:" + e);
                }
            }
            if (inWifi)
            {
                log.Info("<--log upload--> urlWithData:" + feedbackurl);

                HttpPost post = new HttpPost(mRestAPI.GetStandardLogUri());

                var boundary = HttpRequest.GetBoundary();

                var strHeaderValue = HttpRequest.GetMultiPartContentType(boundary);
                post.Headers.Add(HttpRequest.HEADER_CONTENT_TYPE, strHeaderValue);

                var multipartFileNames = new string[] { STR_LOG_UPLOAD_ZIP_PATH };

                StandardLog standardLog = GetStandardLog();
                standardLog.comments = comments;
                // Crash uploads are tagged "crash". Otherwise, console-triggered uploads are
                // tagged "serverTrigger" and all others "userSubmit".
                standardLog.dataType = isCrashed ? "crash" : (uploadFromNconsole ? "serverTrigger" : "userSubmit");
                standardLog.crashType = "UI";
                standardLog.md5 = md5;

                // The zip is the only file part; the metadata fields from ToDictionary become the
                // other form parts.
                var multipartData = HttpRequest.GetMultiPartData(boundary, multipartFileNames, ToDictionary(standardLog));

                post.setData(multipartData);

                HttpConnector.postExecute(post, handleLogUploadResult, 120, null);
            }
        }

        /// <summary>
        /// GetFields returns public fields only, so StandardLog properties and private fields are
        /// not sent. Each non-static field name becomes a form key with its current value, which
        /// may be null.
        /// </summary>
        private Dictionary<string, object> ToDictionary(StandardLog standardLog)
        {
            var dictionary = new Dictionary<string, object>();
            var infos = standardLog.GetType().GetFields();
            foreach (var info in infos)
            {
                if (!info.IsStatic)
                {
                    dictionary[info.Name] = info.GetValue(standardLog);
                }

            }

            return dictionary;
        }

        /// <summary>
        /// The null-conditional chain gives null for any user field when loginData, its profile or
        /// its device is missing. crashTime is set to the current timestamp for every upload type,
        /// not only crashes.
        /// </summary>
        private StandardLog GetStandardLog()
        {
            return new StandardLog()
            {
                sn = mRestAPI.GetNemoRoomSN(),
                userId = mRestAPI.loginData?.userProfile?.id.ToString(),
                deviceId = mRestAPI.getProvision().deviceId.ToString(),
                deviceType = mDeviceType,
                userDisplayName = mRestAPI.loginData?.userProfile?.displayName,
                deviceDisplayName = mRestAPI.loginData?.userDevice?.displayName,
                account = mRestAPI.loginData?.userProfile?.cellPhone,
                number = mRestAPI.loginData?.userProfile?.callNum,
                softwareVersion = VersionUtil.getSoftwareVersion(),
                osVersion = string.Format("{0},{1}", SysInfoUtil.GetOsCaption(), SysInfoUtil.GetOsVersion()),
                deviceModel = string.Format("{0},{1}", SysInfoUtil.getManufacturer(), SysInfoUtil.getModel()),
                emailAddr = mRestAPI.loginData?.userProfile?.email,
                crashTime = DateTimeUtil.CurrentTimeStamp()
            };
        }

        /// <summary>
        /// The staging folder, and with it the zip, is deleted whatever the outcome, so a failed
        /// upload leaves no pending archive. No response gives (-1, -1), a failed response gives
        /// (-1, its code), and success gives (0, 200). On success, every pending dump is renamed,
        /// for example "a.dmp" to "a_upload.dmp", so the next scan deletes it.
        /// </summary>
        private void handleLogUploadResult(HttpResponse httpResponse)
        {
            int retCode = -1;
            int resultCode = -1;

            if (Directory.Exists(STR_LOG_UPLOAD_FOLDER))
            {
                Directory.Delete(STR_LOG_UPLOAD_FOLDER, true);
            }


            if (httpResponse == null)
            {
                log.Info("<--log upload--> httpResponse is null:");
                retCode = -1;
                resultCode = -1;
            }
            else
            {
                if (!httpResponse.isSuccess())
                {
                    log.Info("<--log upload--> response is not success, code: " + httpResponse.Code);
                    retCode = -1;
                    resultCode = httpResponse.Code;
                }
                else
                {
                    log.Info("<--log upload--> response is success ");
                    retCode = 0;
                    resultCode = 200;

                    var crashFiles = getUnuploadedCrashfiles();
                    if (crashFiles != null)
                    {
                        foreach (var file in crashFiles)
                        {
                            var source = file;
                            // Cuts the name at the last dot, dropping the extension before the
                            // suffix is added.
                            var dest = file.Remove(source.LastIndexOf("."));
                            if (dest != null)
                            {
                                dest = dest + uploadedCrashfilePostFix;
                                try
                                {
                                    File.Move(source, dest);
                                }
                                catch (Exception e)
                                {
                                    log.Error("copy " + file + " exception: !!" + e);
                                }
                            }
                        }

                    }

                }
            }

            if (!uploadFromNconsole)
            {
                mCallbacks.onLogUploadResult(mCurLogType, retCode == 0, resultCode);
            }

            // Reset here so the console flag applies only to the upload this response belongs to.
            uploadFromNconsole = false;
        }


        /// <summary>
        /// Copies only files directly in source, not subfolders, and overwrites files of the same
        /// name in target. A file that fails is logged and skipped so the rest are still copied. A
        /// missing source only logs an error and leaves target untouched.
        /// </summary>
        public void CopyFiles(String source, String target)
        {
            try
            {
                if (!Directory.Exists(source))
                {
                    log.Error("source directory isn't existing!!!"); ;
                }
                else
                {
                    if (!Directory.Exists(target))
                    {
                        Directory.CreateDirectory(target);
                    }
                    String[] files = Directory.GetFiles(source);
                    if (files.Length > 0)
                    {
                        foreach (string file in files)
                        { //循环所属源目录的文件列表，然后实现复制             
                            try
                            {
                                File.Copy(file, target + "\\" + file.Substring(file.LastIndexOf("\\") + 1), true);//复制文件到目标目录中,并可以覆盖同名文件
                            }
                            catch (Exception e)
                            {
                                log.Error("copy " + file + " exception: !!" + e);
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                log.Error("copy file exception: ", e);
            }
        }

        public void uploadAudioEnhancement(string path, string comment)
        {
            mHandler.postAction(() =>
            {
                uploadAudioEnhancementAction(path, comment);
            });
        }

        void uploadAudioEnhancementAction(string path, string comment)
        {
            mComments = comment;
            mAEDataPath = path;
            // The type is chosen by matching the comment against the enum name; any other comment
            // selects the Tivoli diagnosis type.
            mCurLogType = mComments == LogType.LOG_TYPE_AE_DIAGNOSIS.ToString() ? LogType.LOG_TYPE_AE_DIAGNOSIS : LogType.LOG_TYPE_TIVOLI_DIAGNOSIS;

            log.Info("uploadAudioEnhancementAction, comment: " + comment);
            try
            {
                if (!Directory.Exists(path))
                {
                    log.Warn("uploadAudioEnhancementAction, not existed path: " + path);
                    mCallbacks.onLogUploadResult(mCurLogType, false, -1);
                    return;
                }

                // The zip is named after the comment and placed inside the folder being
                // compressed; for example, path "D:\ae" with comment "x" gives "D:\ae\x.zip". Any
                // old zip of that name is deleted first.
                String zipPath = (path[path.Length - 1] == Path.DirectorySeparatorChar ? path + comment : path + "\\" + comment) + ".zip";
                if (File.Exists(zipPath))
                {
                    File.Delete(zipPath);
                }
                CompressDirectory(path, zipPath);
                startSendFile(comment, zipPath);
            }
            catch (Exception e)
            {
                log.Info("uploadAudioEnhancementAction, e: " + e);
                mCallbacks.onLogUploadResult(mCurLogType, false, -1);
            }
        }

        /// <summary>
        /// Reads the zip in chunks of 40 MiB (1024 × 1024 × 40 bytes), each sent as its own
        /// synchronous POST; a 100 MiB file goes out as 40, 40 and 20 MiB. The first failed chunk
        /// reports failure and stops the loop. Success is reported by AeDataUploadLength once all
        /// bytes are counted, not here. Once every chunk has succeeded, the whole diagnosis folder,
        /// zip included, is deleted.
        /// </summary>
        void startSendFile(String comments, String file)
        {
            if (File.Exists(file))
            {
                FileStream fileStream = null;
                try
                {
                    bool result = true;
                    long perReadByteLength = 1024 * 1024 * 40;
                    long readByteLength = 0;
                    fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                    mAEDataToSendTotalLen = fileStream.Length;
                    mAEDataSendLen = 0;
                    do
                    {
                        // Takes a full chunk or whatever remains, whichever is smaller.
                        long byteLength = fileStream.Length - readByteLength > perReadByteLength ? perReadByteLength : fileStream.Length - readByteLength;
                        byte[] dataBytes = new byte[byteLength];
                        fileStream.Read(dataBytes, 0, dataBytes.Length);
                        HttpResponse httpResponse = startSendCommands(comments, dataBytes);
                        if (httpResponse == null || !httpResponse.isSuccess())
                        {
                            mCallbacks.onLogUploadResult(mCurLogType, false, -1);
                            result = false;
                            break;
                        }
                        readByteLength += byteLength;
                    } while (readByteLength < mAEDataToSendTotalLen);
                    fileStream.Close();
                    if (result)
                    {
                        Directory.Delete(mAEDataPath, true);
                    }
                }
                catch (Exception e)
                {
                    fileStream?.Close();
                    log.Info("upload audio diagnosis exception:" + e);
                    // 数据已全部发出时，成功结果已由AeDataUploadLength回调
                    if (fileStream == null || mAEDataSendLen < mAEDataToSendTotalLen)
                        mCallbacks.onLogUploadResult(mCurLogType, false, -1);
                }
            }
            else
            {
                mCallbacks.onLogUploadResult(mCurLogType, false, -1);
            }

        }

        /// <summary>
        /// Receives byte counts as data is sent. The running total carries across chunks because it
        /// is reset only when a file starts. Success is reported once the total reaches the file
        /// length.
        /// </summary>
        void AeDataUploadLength(long length)
        {
            mAEDataSendLen += length;
            mCallbacks.onLogUploadProgress(mCurLogType, (int)(mAEDataSendLen * 100 / mAEDataToSendTotalLen));
            if (mAEDataSendLen >= mAEDataToSendTotalLen)
            {
                mCallbacks.onLogUploadResult(mCurLogType, true, 200);
            }
        }

        /// <summary>
        /// Sends one chunk synchronously, with all metadata in the query string appended with
        /// "&amp;" to the log server URI and the raw bytes as the body. Comments are tagged with
        /// client type and software version, e.g. "WinPC_feedback_&lt;version&gt;_x". Bruce sends
        /// deviceId and SN; other clients send userId and account. Both use the provision display
        /// name for the user and device names.
        /// </summary>
        private HttpResponse startSendCommands(string comments, byte[] dataBuffer)
        {
            String feedbackurl = mRestAPI.getLogUploadServerUri().ToString();
            String taggedComments = STR_CLIENT_TYPE + "_feedback_" + VersionUtil.getSoftwareVersion() + "_" + comments;

            if (STR_CLIENT_TYPE == "Bruce")
            {
                feedbackurl = feedbackurl + "&comments=" + System.Web.HttpUtility.UrlEncode(taggedComments) + "&dataType=audio data&deviceType=" + mDeviceType + "&deviceId=" + mRestAPI.getProvision().deviceId + "&number=" + mRestAPI.getProvision().id + "&SN=" + mRestAPI.GetNemoRoomSN() + "&userDisplayName=" + System.Web.HttpUtility.UrlEncode(mRestAPI.getProvision().displayName) + "&deviceDisplayName=" + System.Web.HttpUtility.UrlEncode(mRestAPI.getProvision().displayName);
            }
            else
            {
                feedbackurl = feedbackurl + "&comments=" + System.Web.HttpUtility.UrlEncode(taggedComments) + "&dataType=audio data&deviceType=" + mDeviceType + "&userId=" + mRestAPI.getProvision().id + "&number=" + mRestAPI.getProvision().id + "&account=" + System.Web.HttpUtility.UrlEncode(mRestAPI.getLoginRequest().account) + "&userDisplayName=" + System.Web.HttpUtility.UrlEncode(mRestAPI.getProvision().displayName) + "&deviceDisplayName=" + System.Web.HttpUtility.UrlEncode(mRestAPI.getProvision().displayName);
            }

            log.Info("<--audio diagnosis upload--> urlWithData:" + feedbackurl);

            HttpPost post = new HttpPost(ResourceHelper.CreateUri(feedbackurl));
            post.setData(dataBuffer);

            return HttpConnector.sendExecute(post, 120, AeDataUploadLength);
        }

        /// <summary>
        /// Exports System and Application events from the last 86400000 ms (24 × 60 × 60 × 1000,
        /// one day) into the log folder as .evtx files, so they are copied and zipped with the
        /// logs. Earlier exports are deleted first. Export errors are swallowed, so a failed export
        /// just leaves that file out.
        /// </summary>
        void packLocalEvtLogRecord()
        {
            if (File.Exists(STR_LOG_FOLDER + "system.evtx"))
            {
                File.Delete(STR_LOG_FOLDER + "system.evtx");
            }
            if (File.Exists(STR_LOG_FOLDER + "application.evtx"))
            {
                File.Delete(STR_LOG_FOLDER + "application.evtx");
            }
            EventLogSession session = new EventLogSession();
            try
            {
                string strQuerySystem = "<QueryList>" +
                "<Query Id=\"0\" Path=\"System\">" +
                "<Select Path =\"System\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 86400000]]]</Select> " +
                "</Query>" +
                "</QueryList>";
                session.ExportLogAndMessages("System", PathType.LogName, strQuerySystem, STR_LOG_FOLDER + "system.evtx", false, CultureInfo.CurrentCulture);
            }
            catch (Exception) { }
            try
            {
                string strQueryApplication = "<QueryList>" +
                "<Query Id=\"0\" Path=\"Application\">" +
                "<Select Path =\"Application\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 86400000]]]</Select> " +
                "</Query>" +
                "</QueryList>";
                session.ExportLogAndMessages("Application", PathType.LogName, strQueryApplication, STR_LOG_FOLDER + "application.evtx", false, CultureInfo.CurrentCulture);
            }
            catch (Exception) { }
            session.Dispose();
        }
    }
}
