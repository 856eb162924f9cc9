/*
 * Runs LogUploader against an in-process cloud started by LocalCloud, reached through a RestAPI
 * that logs in as alice, with observer callbacks recorded by a Moq mock. Each test writes files
 * into the log folder or a data folder, triggers an upload and waits for onLogUploadResult. It
 * then inspects what the cloud received, unzipping it and comparing entries byte for byte. LogIn
 * is what gives the uploader a log server: one test skips it to see the failure, and another shows
 * that logging in alone sends a pending crash dump.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CloudStandIn;
using ICSharpCode.SharpZipLib.Zip;
using Moq;
using VellaLix.Module.DataCenter;
using VellaLix.Module.Log;
using VellaLix.Module.RestAPI;
using VellaLix.Service;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;
using Xunit;

namespace VellaLix.Tests
{
    /// <summary>
    /// The log uploads through LogUploader as the service builds it, over a RestAPI logged in to the cloud
    /// stand-in (in-process), with the callbacks recorded by Moq.
    /// </summary>
    [Collection("NemoService")] // HttpConnector's worker is process-wide
    public class LogUploaderTests : IDisposable
    {
        static readonly TimeSpan WAIT = TimeSpan.FromSeconds(20);

        readonly string mAppData = Path.Combine(Path.GetTempPath(), "logup-" + Guid.NewGuid().ToString("N"));
        readonly string mLogFolder;
        readonly CloudServer mCloud;
        readonly Mock<INemoServiceObserver> mEvents = new Mock<INemoServiceObserver>();
        readonly RestAPI mRestAPI;
        readonly LogUploader mUploader;

        public LogUploaderTests()
        {
            // The log folder sits under the app data folder handed to LogUploader, and uploadLog
            // sends that folder's files.
            mLogFolder = Path.Combine(mAppData, "log");
            Directory.CreateDirectory(mLogFolder);
            CloudState state = new CloudState();
            state.Accounts.Add(new CloudAccount { Id = 101, Account = "alice", Password = "secret", DisplayName = "Alice" });
            mCloud = LocalCloud.Start(state);
            mRestAPI = new RestAPI(mEvents.Object, new FakeDatabase(), WinDeviceType.PC_CLIENT);
            // RestAPI is pointed at the local cloud's address before any login.
            mRestAPI.setServerAddress(mCloud.Address());
            mUploader = new LogUploader(mRestAPI, mEvents.Object, mAppData, WinDeviceType.PC_CLIENT);
        }

        public void Dispose()
        {
            // The uploader stops before the cloud; a locked or access-denied file does not fail
            // cleanup.
            mUploader.shutdown();
            mCloud.Stop();
            try { Directory.Delete(mAppData, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>Logs in, waits for the server config and hands its log server over as the service does.</summary>
        void LogIn()
        {
            mRestAPI.Login("alice", "secret", null);
            Wait("onRestServerConfigChanged");
            // Without this hand-over the uploader has no log server, as the failure test shows.
            mUploader.updateLogServer(mRestAPI.getLogServer());
        }

        object[] Wait(string callback)
        {
            return mEvents.WaitFor(callback, WAIT);
        }

        static Dictionary<string, byte[]> WriteFiles(string folder, params string[] names)
        {
            Directory.CreateDirectory(folder);
            // Each file's content holds its name and the tick count, so files differ from each
            // other and between runs; the bytes are kept for the comparison.
            var files = names.ToDictionary(n => n, n => Encoding.UTF8.GetBytes(n + " written at " + DateTime.Now.Ticks));
            foreach (var file in files)
                File.WriteAllBytes(Path.Combine(folder, file.Key), file.Value);
            return files;
        }

        /// <summary>The zip's entries are exactly the files, byte for byte.</summary>
        static void AssertZipOf(Dictionary<string, byte[]> files, byte[] zip)
        {
            using (ZipFile zipFile = new ZipFile(new MemoryStream(zip)))
            {
                // Maps entry name to bytes. Names are compared sorted, so entry order does not
                // matter, but each must equal the bare file name, so the zip is flat.
                var entries = zipFile.Cast<ZipEntry>().ToDictionary(e => e.Name, e =>
                {
                    MemoryStream data = new MemoryStream();
                    zipFile.GetInputStream(e).CopyTo(data);
                    return data.ToArray();
                });
                Assert.Equal(files.Keys.OrderBy(n => n), entries.Keys.OrderBy(n => n));
                foreach (var file in files)
                    Assert.True(file.Value.SequenceEqual(entries[file.Key]), file.Key + " differs");
            }
        }

        [Fact]
        public void UploadLogSendsTheLogFolderZipped()
        {
            var files = WriteFiles(mLogFolder, "app.log", "app.log.1", "sdk.txt");
            LogIn();

            mUploader.uploadLog("it froze");

            // The result carries the log type, true and 200; the cloud gets one standard log with
            // the comment and dataType userSubmit.
            Assert.Equal(new object[] { LogType.LOG_TYPE_APP, true, 200 }, Wait("onLogUploadResult"));
            StandardLogUpload upload = Assert.Single(mCloud.StandardLogs);
            Assert.Equal("it froze", upload.Fields["comments"]);
            Assert.Equal("userSubmit", upload.Fields["dataType"]);
            AssertZipOf(files, Assert.Single(upload.Files).Data);
        }

        [Fact]
        public void UploadLogWithoutLogServerReportsFailure()
        {
            WriteFiles(mLogFolder, "app.log");

            mUploader.uploadLog("it froze");

            // No login, so no log server: the result is false with -1, and nothing reaches the
            // cloud.
            Assert.Equal(new object[] { LogType.LOG_TYPE_APP, false, -1 }, Wait("onLogUploadResult"));
            Assert.Empty(mCloud.StandardLogs);
        }

        [Fact]
        public void LogServerKnownUploadsCrashDumpAndMarksItUploaded()
        {
            var files = WriteFiles(mLogFolder, "app.log", "crash1.dmp");

            // No upload call: logging in alone sends the .dmp with the whole log folder under
            // dataType crash, then renames it with an _upload suffix.
            LogIn();

            Assert.Equal(new object[] { LogType.LOG_TYPE_APP_CRASH, true, 200 }, Wait("onLogUploadResult"));
            StandardLogUpload upload = Assert.Single(mCloud.StandardLogs);
            Assert.Equal("crash", upload.Fields["dataType"]);
            AssertZipOf(files, Assert.Single(upload.Files).Data);
            Assert.Equal(new[] { "app.log", "crash1_upload.dmp" },
                Directory.GetFiles(mLogFolder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void UploadAudioEnhancementSendsTheDataInChunks()
        {
            string aeFolder = Path.Combine(mAppData, "ae");
            var files = WriteFiles(aeFolder, "mic.pcm");
            // Seeded random bytes are reproducible yet barely compress, so the zip stays near 41
            // MB.
            files["dump.bin"] = new byte[41 * 1024 * 1024]; // more than one 40 MB chunk once zipped
            new Random(7).NextBytes(files["dump.bin"]);
            File.WriteAllBytes(Path.Combine(aeFolder, "dump.bin"), files["dump.bin"]);
            LogIn();

            // The log type travels as its enum name.
            mUploader.uploadAudioEnhancement(aeFolder, LogType.LOG_TYPE_AE_DIAGNOSIS.ToString());

            Assert.Equal(new object[] { LogType.LOG_TYPE_AE_DIAGNOSIS, true, 200 }, Wait("onLogUploadResult"));
            // The data folder is deleted after the upload; it is polled because the deletion can
            // follow the result callback.
            Recorded.Eventually(() => !Directory.Exists(aeFolder), WAIT, "data folder kept");
            // These are the second arguments of the progress callbacks: they never decrease and
            // end at 100.
            int[] progress = mEvents.Calls("onLogUploadProgress").Select(a => (int)a[1]).ToArray();
            Assert.Equal(100, progress.Last());
            Assert.Equal(progress.OrderBy(p => p), progress);
            DebugLogChunk[] chunks = mCloud.DebugLogChunks;
            Assert.Equal(2, chunks.Length);
            Assert.Contains("LOG_TYPE_AE_DIAGNOSIS", chunks[0].Query["comments"]);
            // The two chunks concatenated in order rebuild the whole zip, and the first chunk's
            // comments name the log type.
            AssertZipOf(files, chunks.SelectMany(c => c.Data).ToArray());
        }
    }
}
