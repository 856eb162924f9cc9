/*
 * Runs the control server on a free loopback port and talks to it over a real TCP socket. Meeting
 * events are pushed straight into the VideoMeeting singleton, and each text request must be
 * answered from that shared state. StartServer sets up and starts the server, and the test stops
 * it in its finally block. A separate test points the process-wide log path at a temporary folder
 * and checks the day's log file.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using NemoSDK;
using SuperSocket.SocketBase.Config;
using VideoApp;
using VideoApp.Common.ComConst;
using VideoApp.Common.Logs;
using VideoApp.Protocol;
using Xunit;

namespace VellaLix.Tests
{
    /// <summary>
    /// VideoApp's control server, as a client program talks to it: one UTF-8 line a request, fields separated
    /// by '|'. Only the commands whose path touches no WPF type run here (Mono has no WPF).
    /// </summary>
    public class VideoServerTests
    {
        [Fact]
        public void StateCommandsAnswerFromTheMeetingState()
        {
            // Started outside the try: if setup or start fails, the assertion throws before there
            // is a server to stop.
            VideoServer server = StartServer(out int port);
            try
            {
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                    // UTF8Encoding(false) writes no byte-order mark, so the first request line
                    // begins directly with the command text.
                    var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                    // Writes one line and reads one line, so it relies on the server answering
                    // each request with exactly one line; otherwise later replies would be paired
                    // with the wrong requests.
                    string Ask(string request)
                    {
                        writer.WriteLine(request);
                        return reader.ReadLine();
                    }

                    // Started, not logged in yet.
                    VideoMeeting meeting = VideoMeeting.getInstance();
                    // Assumes the singleton meeting has not yet been logged in or called by
                    // earlier code in this process.
                    Assert.Equal("cancall|False", Ask("cancall"));
                    Assert.Equal("checkstatus|0", Ask("checkstatus"));
                    Assert.Equal("videocount|0|ligh", Ask("videocount"));

                    // The facade reports the login, then a connected call with two video streams.
                    meeting.OnLoginState(SDKLoginState.LOGIN_SUCCESS, null, new SDKLoginInfo { userId = "u1", displayName = "Doctor" });
                    // The uppercase request gets the same reply as the lowercase one, which shows
                    // command matching ignores case while the reply keeps its lowercase keyword.
                    Assert.Equal("cancall|True", Ask("CANCALL"));
                    meeting.OnCallState(new SDKCallStateInfo { callIndex = 1, state = SDKCallState.CALL_CONNECTED, meetingNumber = "9001" });
                    // The count answered below is 2, the number of stream entries, not the 3
                    // passed alongside them.
                    meeting.OnVideoStreams(new[] { new SDKVideoStreamInfo { sourceId = "a" }, new SDKVideoStreamInfo { sourceId = "b" } }, 3);
                    // While a call is connected, no new call can be placed.
                    Assert.Equal("cancall|False", Ask("cancall"));
                    Assert.Equal("checkstatus|1", Ask("checkstatus"));
                    Assert.Equal("videocount|2|ligh", Ask("videocount"));

                    // The call ends: no streams are left and a new call can start.
                    meeting.OnCallState(new SDKCallStateInfo { callIndex = 1, state = SDKCallState.CALL_DIS_CONNECTED, reason = "REMOTE_HANGUP" });
                    // The disconnect alone resets both the status and the video count to 0, with
                    // no stream event sent.
                    Assert.Equal("checkstatus|0", Ask("checkstatus"));
                    Assert.Equal("videocount|0|ligh", Ask("videocount"));
                    Assert.Equal("cancall|True", Ask("cancall"));
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheDayLogIsWrittenInItsFolderAndAFailedWriteLetsTheProgramGoOn()
        {
            // Saved so the finally block can restore the static path for the rest of the process.
            string logPath = BasicPath.LogPath;
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            BasicPath.LogPath = Path.Combine(folder, "Log") + Path.DirectorySeparatorChar;
            try
            {
                // Before FileInit the folder is missing: the write fails and returns.
                LogText.WriteLog("before the folder");
                // After FileInit the same kind of write succeeds, so the file gets only this one
                // line.
                LogText.FileInit();
                LogText.WriteFormat("VideoApp 启动开始 传入userId：{0}", "u1");
                // The file name is the local date as yyyy-MM-dd plus a fixed suffix; Single also
                // proves the write before FileInit left nothing.
                string[] lines = File.ReadAllLines(BasicPath.LogPath + DateTime.Now.ToString("yyyy-MM-dd") + "_VieoApp.txt");
                Assert.Single(lines);
                // Only the end is checked: " >>> " followed by the message with {0} replaced by
                // "u1"; whatever precedes it is not compared.
                Assert.EndsWith(" >>> VideoApp 启动开始 传入userId：u1", lines[0]);
            }
            finally
            {
                BasicPath.LogPath = logPath;
                Directory.Delete(folder, true);
            }
        }

        private static VideoServer StartServer(out int port)
        {
            port = CloudStandIn.CloudServer.FreePort();
            var server = new VideoServer();
            // Setup must succeed before Start, and both report success as a bool.
            Assert.True(server.Setup(new ServerConfig { Ip = "127.0.0.1", Port = port, TextEncoding = "UTF-8" }));
            Assert.True(server.Start());
            return server;
        }
    }
}
