/*
 * Runs once per start-up: it uses a global named semaphore to tell whether another copy is already
 * running, and parses command-line switches into proxy, user and login-server fields. A copy that
 * is not the first shuts down. The first copy configures log4net, opens the control socket server
 * and then initialises the meeting SDK with the parsed values. A background procedure can wait on
 * the same semaphore and close the meeting on the UI thread when another process releases it.
 */
using System;
using System.Windows;
using System.Threading;
using VideoApp.Common.Logs;
using SuperSocket.SocketBase.Config;
using SuperSocket.SocketBase;
using VideoApp.Protocol;
namespace VideoApp
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Static so that code elsewhere can reach the one meeting object; it is assigned only in
        /// the first instance, after the socket server has been started.
        /// </summary>
        static public VideoMeeting mVideoMeeting = null;

        /// <summary>
        /// Shown when arguments are given but none of them is /start or /stop; it lists the proxy
        /// switches but not the /displayName, /userId, /shareExtID or /loginServer switches that
        /// are also parsed.
        /// </summary>
        string mHelpMsg = "A desktop sharing utility (c) 示例医疗\nUsage:\n  1. VideoApp.exe /start /httpProxy httpProxy /httpProxyPort httpProxyPort /udpProxy udpProxy /udpProxyPort udpProxyPort\n  2. VideoApp.exe /stop \n";
        AppCmd cmd = AppCmd.None;
        string mHttpProxy = "";
        string mHttpProxyPort = "";
        string mUdpProxy = "";
        string mUdpProxyPort = "";
        string displayName = "";
        string userId = "";
        string shareExtID = "SHARE_EXTENSION_ID";
        string loginServer = "";
        /// <summary>
        /// The "Global\" prefix puts the semaphore in the machine-wide namespace, so an instance in
        /// another session also counts as running.
        /// </summary>
        string mSemName = "Global\\examplemedical.VideoApp";
        Semaphore mSem = null;
        bool mFirstInstance = false;
        Thread mMonitorThread = null;

        void Application_Startup(object sender, StartupEventArgs e)
        {
            LogText.FileInit();
            LogText.WriteLog("小鱼程序启动 VideoApp");
            try
            {
                // Success means another process already created the semaphore, so mFirstInstance
                // stays false and this copy shuts down later.
                mSem = Semaphore.OpenExisting(mSemName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                mFirstInstance = true;
                // Initial count 0 and maximum 1, so any WaitOne blocks until another process calls
                // Release.
                mSem = new Semaphore(0, 1, mSemName);
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine("Unauthorized access: {0}", ex.Message);
            }
            // Switches are matched case-insensitively and unknown ones are ignored; a value switch
            // consumes the next argument, and if it is the last argument the loop ends with the
            // default kept, e.g. "/start /userId" leaves userId empty.
            for (int i = 0; i != e.Args.Length; ++i)
            {
                string arg = e.Args[i].ToUpper();
                if (arg == "/START")
                {
                    cmd = AppCmd.Start;
                }
                else if (arg == "/STOP")
                {
                    cmd = AppCmd.Stop;
                }
                else if (arg == "/HTTPPROXY")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    mHttpProxy = e.Args[i];
                }
                else if (arg == "/HTTPPROXYPORT")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    mHttpProxyPort = e.Args[i];
                }
                else if (arg == "/UDPPROXY")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    mUdpProxy = e.Args[i];
                }
                else if (arg == "/UDPPROXYPORT")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    mUdpProxyPort = e.Args[i];
                }
                else if (arg == "/DISPLAYNAME")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    displayName = e.Args[i];
                }
                else if (arg == "/USERID")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    userId = e.Args[i];
                }
                else if (arg == "/SHAREEXTID")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    shareExtID = e.Args[i];
                }
                else if (arg == "/LOGINSERVER")
                {
                    ++i;
                    if (i == e.Args.Length)
                        break;
                    loginServer = e.Args[i];
                }
            }

            // With no arguments at all the help check is skipped and the app starts with default
            // values; after this check cmd is read only by a copy that is not the first (/stop).
            if (e.Args.Length != 0)
            {
                bool bShowHelpMsg = false;
                if (cmd == AppCmd.None)
                {
                    ShowHelpMsg();
                    bShowHelpMsg = true;
                }

                if (bShowHelpMsg)
                {
                    Shutdown();
                    return;
                }
            }

            if (mFirstInstance)
            {
                mSem = mSem ?? new Semaphore(0, 1, mSemName);
                mMonitorThread = new Thread(MonitorThreadProc) { IsBackground = true };
                mMonitorThread.Start();
                // The relative path is resolved against the current working directory, not the
                // executable's folder.
                log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo("./log4net.config")); // 初始化log4net
                if (!startSocketServer()) // 启动socket服务
                    return;
                mVideoMeeting = VideoMeeting.getInstance();
                LogText.WriteFormat("VideoApp 启动开始 传入userId：{0},displayName:{1},shareExtID:{2}", userId, displayName, shareExtID);
                mVideoMeeting.initSdk(userId, displayName, shareExtID, mHttpProxy, mHttpProxyPort, mUdpProxy, mUdpProxyPort, loginServer);
            }
            else
            {
                // A copy started with /stop wakes the running copy's monitor thread.
                if (cmd == AppCmd.Stop && mSem != null)
                {
                    try { mSem.Release(); } catch (SemaphoreFullException) { }
                }
                Shutdown();
            }
        }

        private void ShowHelpMsg()
        {
            MessageBox.Show(mHelpMsg, "示例医疗");
        }
        private void ShowHelpMsgOnError()
        {
            MessageBox.Show(mHelpMsg, "示例医疗 - 参数不正确");
        }

        /// <summary>
        /// Listens for UTF-8 text on port 8889 on every local interface; a setup or start failure
        /// is logged, ends the application and returns false, so the meeting SDK is not started.
        /// </summary>
        private bool startSocketServer()
        {
            var server = new VideoServer();
            ServerConfig config = new ServerConfig();
            config.Port = 8889;
            config.TextEncoding = "UTF-8";
            config.Ip = "0.0.0.0";

            if (!server.Setup(config))
            {
                LogText.WriteLog("Failed to setup!");
                Shutdown();
                return false;
            }
            else if (!server.Start())
            {
                LogText.WriteLog("Failed to start!");
                Shutdown();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks this thread until the named semaphore is released, then queues exit() on the UI
        /// dispatcher instead of calling it from the background thread.
        /// </summary>
        private void MonitorThreadProc()
        {
            // 等待SemName信号量变为signaled状态
            mSem.WaitOne();
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                VideoMeeting.getInstance().exit();
            }), null);
        }
    }
}
