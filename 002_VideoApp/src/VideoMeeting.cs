/*
 * The one meeting of the program, over the NemoSDK facade. App.xaml.cs creates it at start-up and logs in
 * (initSdk); the socket commands hand it their session (setVideoSession) and call join/create/stop/share/
 * shareExit/exit on the UI thread, and read CanCall/IsVideoing/VideoCount on their own threads.
 * The facade reports on its threads (INemoSDKCallback): each callback sets the state fields at once, so that
 * the commands answer the latest state, and travels as a CallbackData to the UI thread, where the meeting
 * window shows it and the state change is reported to the stored session ("cmd|1|text" done, "cmd|0|text"
 * failed or ended, "-1|cmd|..." the usage).
 * Nothing reachable from the constructor, the state getters or the callbacks touches a WPF type: the window
 * is held through IMeetingView, so the commands' answers work wherever WPF is absent.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using log4net;
using NemoSDK;
using VideoApp.Common.ComConst;
using VideoApp.Common.Message;

namespace VideoApp
{
    public class VideoMeeting : INemoSDKCallback
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VideoMeeting));

        private static readonly object mInstanceLock = new object();
        private static VideoMeeting mInstance = null;

        private INemoSDK mSDK = null;
        /// <summary>The UI thread's dispatcher, taken by initSdk; the facade's callbacks are handled there.</summary>
        private Dispatcher mDispatcher = null;
        /// <summary>The connection of the last command; every report goes to it.</summary>
        private volatile VideoSession mVideoSession = null;
        /// <summary>The meeting window while a call runs.</summary>
        private IMeetingView mView = null;

        // State, written by the UI thread and the facade's threads, read by the commands' threads.
        private volatile bool mLoggedIn = false;
        /// <summary>From join/create until the call is disconnected.</summary>
        private volatile bool mInCall = false;
        private volatile bool mVideoing = false;
        private volatile int mVideoCount = 0;
        private volatile bool mSharing = false;

        // What the UI thread asked for, to answer it when the facade reports.
        /// <summary>Cmd.Join or Cmd.Create while a call they started runs, else null.</summary>
        private string mCallCmd = null;
        /// <summary>True once the facade reported a state of the requested call.</summary>
        private bool mCallStarted = false;
        private bool mStopRequested = false;
        /// <summary>Cmd.Share or Cmd.ShareExit until the content state answers it.</summary>
        private string mShareCmd = null;

        private VideoMeeting()
        {
        }

        public static VideoMeeting getInstance()
        {
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    mInstance = new VideoMeeting();
                }
                return mInstance;
            }
        }

        /// <summary>Logged in and in no call: a join or create can start.</summary>
        public bool CanCall
        {
            get { return mLoggedIn && !mInCall; }
        }

        /// <summary>The call is connected.</summary>
        public bool IsVideoing
        {
            get { return mVideoing; }
        }

        /// <summary>The number of video streams of the call.</summary>
        public int VideoCount
        {
            get { return mVideoCount; }
        }

        public void setVideoSession(VideoSession session)
        {
            mVideoSession = session;
        }

        /// <summary>
        /// Creates the facade, sets the proxies and the login server and logs in; called once, on the UI
        /// thread. A port that is not a number clears its proxy. The login's result arrives as OnLoginState.
        /// </summary>
        public void initSdk(string userId, string displayName, string shareExtID, string httpProxy, string httpProxyPort, string udpProxy, string udpProxyPort, string loginServer)
        {
            mDispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                mSDK = NemoSDKFactory.Create(this, BasicPath.LogPath);
                mSDK.Start(httpProxy, toPort(httpProxyPort), udpProxy, toPort(udpProxyPort), loginServer);
                mSDK.Login(userId, displayName, shareExtID);
            }
            catch (Exception e)
            {
                log.Error("initSdk failed", e);
            }
        }

        private static int toPort(string port)
        {
            int value;
            return int.TryParse(port, out value) ? value : -1;
        }

        /// <summary>
        /// JOIN's checked parameters: [0] meeting id, [1] user id, [2] user name, [3] display mode (0 default,
        /// 1 maximised, 2 hidden), [4] meeting name, [5] extra info. Opens the window and calls the meeting.
        /// </summary>
        public void join(string[] parameters)
        {
            if (!checkCanCall(Cmd.Join))
                return;
            startCall(Cmd.Join, string.IsNullOrEmpty(parameters[4]) ? parameters[0] : parameters[4], parameters[3]);
            mSDK.JoinMeeting(parameters[0], parameters[2], "");
        }

        /// <summary>
        /// CREATE's parameters: [0] meeting name, [1] user name, [2] display mode as join's. Opens the window
        /// and has the cloud create the meeting, which is then called; "create|1|连接成功|number" tells the
        /// number for the others to join.
        /// </summary>
        public void create(string[] parameters)
        {
            if (parameters.Length != 3)
            {
                send("-1|create|会议名称|创建用户名称|会诊房间显示模式（0默认；1最大化；2隐藏）");
                return;
            }
            if (string.IsNullOrEmpty(parameters[0]))
            {
                send("会议名称不能为空");
                return;
            }
            if (string.IsNullOrEmpty(parameters[1]))
            {
                send("用户名称不能为空");
                return;
            }
            if (!checkCanCall(Cmd.Create))
                return;
            startCall(Cmd.Create, parameters[0], parameters[2]);
            mSDK.CreateConference(parameters[0], parameters[1]);
        }

        private bool checkCanCall(string cmd)
        {
            if (mSDK == null || !mLoggedIn)
            {
                send(cmd + "|0|未登录");
                return false;
            }
            if (mInCall)
            {
                send(cmd + "|0|正在会诊");
                return false;
            }
            return true;
        }

        private void startCall(string cmd, string title, string displayMode)
        {
            mInCall = true;
            mCallCmd = cmd;
            mCallStarted = false;
            mStopRequested = false;
            int mode;
            int.TryParse(displayMode, out mode);
            closeWindow();
            MeetingWindow window = new MeetingWindow(mSDK, title);
            mView = window;
            window.open(mode);
            window.showStatus(MessInfo.GetCallState(SDKCallState.CALL_CONNECTING));
        }

        /// <summary>Ends the call; answered "stop|1|断开连接" when it is disconnected.</summary>
        public void stop()
        {
            if (!mInCall || mSDK == null)
            {
                send("stop|0|没有进行中的会诊");
                closeWindow();
                return;
            }
            mStopRequested = true;
            mSDK.Hangup();
        }

        /// <summary>Starts the screen share when none runs, stops it when one runs.</summary>
        public void share()
        {
            if (!mVideoing)
            {
                send("share|0|未在会诊中");
                return;
            }
            mShareCmd = Cmd.Share;
            if (mSharing)
                mSDK.StopShare();
            else
                mSDK.StartShare();
        }

        /// <summary>Stops the screen share; nothing when none runs.</summary>
        public void shareExit()
        {
            if (!mSharing)
            {
                log.Info("shareExit: no share runs");
                return;
            }
            mShareCmd = Cmd.ShareExit;
            mSDK.StopShare();
        }

        /// <summary>
        /// Leaves the meeting, logs out, shuts the facade down and quits the program (the exit command, and
        /// the monitor thread of /stop).
        /// </summary>
        public void exit()
        {
            log.Info("exit");
            if (mSDK != null)
            {
                if (mLoggedIn)
                    mSDK.Logout(); // hangs up first
                mSDK.Shutdown();
                mSDK = null;
            }
            mLoggedIn = false;
            mInCall = false;
            mVideoing = false;
            mVideoCount = 0;
            mSharing = false;
            closeWindow();
            send("exit|1|退出程序");
            Application.Current.Shutdown();
        }

        private void closeWindow()
        {
            IMeetingView view = mView;
            mView = null;
            if (view != null)
                view.closeWindow();
        }

        private void send(string text)
        {
            VideoSession session = mVideoSession;
            log.Info("report: " + text);
            if (session != null)
                session.Send(text);
        }

        #region INemoSDKCallback (the facade's threads)
        public void OnSDKError(SDKError error)
        {
            post(CallBackFunc.OnSDKError, new SdkErrorData { Error = error });
        }

        public void OnLoginState(SDKLoginState state, SDKError error, SDKLoginInfo info)
        {
            mLoggedIn = state == SDKLoginState.LOGIN_SUCCESS;
            post(CallBackFunc.OnLoginState, new LoginData { State = state, Error = error, Info = info });
        }

        public void OnCallState(SDKCallStateInfo callStateInfo)
        {
            SDKCallState state = callStateInfo.state;
            mVideoing = state == SDKCallState.CALL_CONNECTED;
            if (state == SDKCallState.CALL_DIS_CONNECTED)
            {
                mInCall = false;
                mVideoCount = 0;
                mSharing = false;
            }
            else
            {
                mInCall = true;
            }
            post(CallBackFunc.OnCallState, new CallStateData { CallStateInfo = callStateInfo });
        }

        public void OnAddCalleeSate(SDKAddCalleeSate state)
        {
            post(CallBackFunc.OnAddCalleeSate, new AddCalleeSateData { State = state });
        }

        public void OnVideoStreams(SDKVideoStreamInfo[] streams, int participantNumber)
        {
            mVideoCount = streams == null ? 0 : streams.Length;
            post(CallBackFunc.OnVideoStreams, new VideoStreamsData { Streams = streams, ParticipantNumber = participantNumber });
        }

        public void OnDeviceEvent(SDKDeviceEventParam evtParam)
        {
            post(CallBackFunc.OnDeviceEvent, new DeviceEventData { EvtParam = evtParam });
        }

        public void OnIncomingCall(SDKIncomingCallInfo callInfo)
        {
            post(CallBackFunc.OnIncomingCall, new IncomingCallData { CallInfo = callInfo });
        }

        public void OnContentState(SDKContentState state)
        {
            mSharing = state == SDKContentState.CONTENT_STARTED;
            post(CallBackFunc.OnContentState, new ContentStateData { State = state });
        }

        public void OnRosterInfo(SDKRosterInfo info)
        {
            post(CallBackFunc.OnRosterInfo, new RosterInfoData { Info = info });
        }

        public void OnNetworkIndicatorLevel(int lvl)
        {
            post(CallBackFunc.OnNetworkIndicatorLevel, new NetworkIndicatorLevelData { lvl = lvl });
        }

        public void OnLogUploadResult(int errorCode, bool result)
        {
            post(CallBackFunc.OnLogUploadResult, new LogUploadResultData { errorCode = errorCode, result = result });
        }

        public void OnLogUploadProgress(int progress)
        {
            post(CallBackFunc.OnLogUploadProgress, new LogUploadProgress { progress = progress });
        }

        public void OnHoldMedia(int callIndex, bool onHold)
        {
            post(CallBackFunc.OnHoldMedia, new HoldMediaData { callIndex = callIndex, onHold = onHold });
        }

        /// <summary>Hands the callback to the UI thread; before initSdk there is no UI to tell.</summary>
        private void post(CallBackFunc func, object data)
        {
            Dispatcher dispatcher = mDispatcher;
            if (dispatcher == null)
                return;
            CallbackData callback = new CallbackData { FuncName = func, CallbackParamas = data };
            dispatcher.BeginInvoke(new Action<CallbackData>(handleCallback), callback);
        }
        #endregion

        #region the callbacks on the UI thread
        private void handleCallback(CallbackData data)
        {
            try
            {
                switch (data.FuncName)
                {
                    case CallBackFunc.OnSDKError:
                        handleError(((SdkErrorData)data.CallbackParamas).Error);
                        break;
                    case CallBackFunc.OnLoginState:
                        LoginData login = (LoginData)data.CallbackParamas;
                        if (login.Error != null)
                            log.Warn(string.Format("login state {0}: {1} {2}", login.State, login.Error.code, login.Error.msg));
                        else
                            log.Info("login state " + login.State);
                        break;
                    case CallBackFunc.OnCallState:
                        handleCallState(((CallStateData)data.CallbackParamas).CallStateInfo);
                        break;
                    case CallBackFunc.OnVideoStreams:
                        if (mView != null)
                            mView.showVideos(((VideoStreamsData)data.CallbackParamas).Streams);
                        break;
                    case CallBackFunc.OnDeviceEvent:
                        if (mView != null)
                            mView.handleDevChanged(((DeviceEventData)data.CallbackParamas).EvtParam.devType);
                        break;
                    case CallBackFunc.OnContentState:
                        handleContentState(((ContentStateData)data.CallbackParamas).State);
                        break;
                    default:
                        log.Debug("callback " + data.FuncName);
                        break;
                }
            }
            catch (Exception e)
            {
                log.Error("callback " + data.FuncName + " failed", e);
            }
        }

        private void handleError(SDKError error)
        {
            string text = error == null ? "" : error.msg;
            log.Warn("SDK error: " + text);
            if (mView != null)
                mView.showStatus(text);
            if (mCallCmd != null && !mCallStarted)
            {
                // The call could not be started (e.g. the cloud refused to create the meeting).
                send(mCallCmd + "|0|" + text);
                mCallCmd = null;
                mInCall = false;
                closeWindow();
            }
            else if (mShareCmd != null)
            {
                send(mShareCmd + "|0|" + text);
                mShareCmd = null;
            }
        }

        private void handleCallState(SDKCallStateInfo info)
        {
            string text = MessInfo.GetCallState(info.state);
            log.Info(string.Format("call state {0} {1}", info.state, info.reason));
            mCallStarted = true;
            if (mView != null)
                mView.showStatus(text);
            switch (info.state)
            {
                case SDKCallState.CALL_CONNECTED:
                    if (mCallCmd == Cmd.Create)
                        send(string.Format("{0}|1|{1}|{2}", Cmd.Create, text, info.meetingNumber));
                    else if (mCallCmd != null)
                        send(string.Format("{0}|1|{1}", mCallCmd, text));
                    break;
                case SDKCallState.CALL_DIS_CONNECTED:
                    if (mStopRequested)
                        send(string.Format("{0}|1|{1}", Cmd.Stop, text));
                    else if (mCallCmd != null)
                        send(string.Format("{0}|0|{1}", mCallCmd, string.IsNullOrEmpty(info.reason) ? text : info.reason));
                    mCallCmd = null;
                    mStopRequested = false;
                    mShareCmd = null;
                    closeWindow();
                    break;
            }
        }

        private void handleContentState(SDKContentState state)
        {
            bool sharing = state == SDKContentState.CONTENT_STARTED;
            if (mView != null)
                mView.showShareState(sharing);
            string cmd = mShareCmd ?? Cmd.Share;
            mShareCmd = null;
            send(string.Format("{0}|1|{1}", cmd, sharing ? "开始共享" : "停止共享"));
        }
        #endregion
    }
}
