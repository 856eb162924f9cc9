using System;
using System.Collections.Generic;
using System.Linq;
using WinXYSDK;
using System.Security.Cryptography;
using VellaLix.Module.RestAPI;
using VellaLix.Service.Types;
using System.Windows;
using System.Windows.Threading;
using VellaLix.Service.RestAPI.Contact;
using System.Drawing;
using System.Device.Location;
using VellaLix.Utils;
using Newtonsoft.Json.Linq;
using VellaLix.Utils.http;

namespace VellaLix.Service
{
	public interface INemoService
	{

        string getSigVersion();

        void orientationChanged(int orientation);

        /// <summary>
        /// 发起呼叫
        /// </summary>
        int startCall(MakeCallInfo info);

        /// <summary>
        /// 获取当前活动呼叫的呼叫编号
        /// </summary>
        /// <returns>正常返回活动设备的呼叫编号，没有活动设备返回-1</returns>
        int getActiveCallIndex();

        /// <summary>
        /// 接受呼叫
        /// </summary>
        void acceptCall(AcceptCallInfo info);

        /// <summary>
        /// 添加第三方
        /// </summary>
        void addOtherCallee(AddOtherCalleeInfo info);

        /// <summary>
        /// 取消添加第三方
        /// </summary>
        void cancelAddCallee(CancelAddCallee info);

        /// <summary>
        /// 挂断呼叫
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="reason">挂断原因</param>
        void hangup(int callIndex, string reason);

        /// <summary>
        /// 主持人结束会议
        /// </summary>
        void endMeeting(string meetingId, string callUri, string conferenceNo);

        /// <summary>
        /// 改变呼叫的类型
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="callMode">待切换的呼叫类型,AUDIO，AUDIOVIDEO</param>
        /// <param name="audioMute">打开声音</param>
        /// <param name="videoMute">打开画面</param>
        void changeCallMode(int callIndex, CallModeManaged callMode, bool audioMute = false, bool videoMute = false);

        /// <summary>
        /// 分享会议信息
        /// </summary>
        void restGetMultiConfig(string userId, long updateTimeMillis, string configType = "all");

        /// <summary>
        /// 查询密码策略
        /// </summary>
        void restEnhancePasswordConfig(string account);

        /// <summary>
        /// 设置焦点视频
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="isFocus">会议中是否设为焦点</param>
        void setForcedFocus(int callIndex, bool isFocus);

        /// <summary>
        /// 会议中发送信息
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="uriList">消息接收者的URILIST</param>
        /// <param name="info">消息类型 text 聊天消息 json 举手等操作</param>
        void sendInformation(int callIndex, List<string> uriList, Information info);

        /// <summary>
        /// 发起录制,-1为全部成员录制
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="remoteUri">与会人的URI</param>
        /// <param name="isLocal">是否本地录制 暂时不用</param>
        void requestStartRecording(int callIndex, string remoteUri, bool isLocal);

        /// <summary>
        /// 暂停录制
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="remoteUri">与会人的URI</param>
        void requestPauseRecording(int callIndex, string remoteUri);

        /// <summary>
        /// 恢复录制
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="remoteUri">与会人的URI</param>
        void requestResumeRecoring(int callIndex, string remoteUri);

        /// <summary>
        /// 结束录制
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="remoteUri">与会人的URI</param>
        void requestStopRecording(int callIndex, string remoteUri);

        /// <summary>
        /// 设置特殊设备配置
        /// </summary>
        void setDeviceConfig(DeviceConfigs deviceConfigs);

        /// <summary>
        /// 设置socks5代理参数.
        /// </summary>
        void setSOCKS5ProxyParm(string ip, int port, string username, string pwd);

        /// <summary>
        /// 设置显示名称
        /// </summary>
        void setDisplayName(string name);

        /// <summary>
        /// 允许收发fecc
        /// </summary>
        /// <param name="enabled"></param>
        void enableFecc(bool enabled);

        /// <summary>
        /// 对方远遥指令
        /// </summary>
        void farEndHardwareControl(int participantId, FECCCommandMananged command, int angle);

        /// <summary>
        /// 音频诊断 
        /// </summary>
        void audioDiagnoseProcess(string wavPath, out string sRet, bool isReverbEn, bool isClockDriftEn, bool isInitDelayEn);

        void setSpkSampleRate(int sampleRate);

        /// <summary>
        /// 媒体文件共享 准备
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="volume">音量</param>
        void mediaFilePrepare(string fileName, float volume);

        /// <summary>
        /// 媒体文件共享 开始
        /// </summary>
        void mediaFileStart();

        /// <summary>
        /// 媒体文件共享 暂停
        /// </summary>
        void mediaFilePause();

        /// <summary>
        /// 媒体文件共享 停止
        /// </summary>
        void mediaFileStop();

        /// <summary>
        /// 媒体文件共享 跳转到指定位置
        /// </summary>
        void mediaFileSeek(long postion);

        /// <summary>
        /// 媒体文件共享 调整播放音量
        /// </summary>
        void mediaFileAdjustVolume(float volume);

        /// <summary>
        /// 媒体文件共享 释放资源
        /// </summary>
        void mediaFileRelease();

        /// <summary>
        /// 会议预告共振inavcall
        /// </summary>
        /// <param name="meetingNumber">会议号</param>
        void restGetOnlyScheduledCall(string meetingNumber);

        /// <summary>
        /// 会议预告
        /// </summary>
        /// <param name="flag">true:订阅会议预告 false:取消订阅会议预告</param>
        void restModifyConferenceConfig(string meetingNumber, bool flag);

        /// <summary>
        /// 纯视频模式   外部纯视频模式，此情况下音频通路由外部处理，videoFile为文件 不可用
        /// </summary>
        void setMediaFileShareOnlyMode();

        /// <summary>
        /// 获取多媒体文件类型
        /// </summary>
        MediaFileInfoManaged getMediaFileType(string fileName);

        /// <summary>
        /// 开启双流
        /// </summary>
        /// <param name="mode">开启双流的方式</param>
        /// <param name="type">开启双流的数据类型</param>
        /// <param name="bEnableAnnotation">开启双流的开启标注</param>
        void dualStreamStart(int callIndex, DualStreamModeManaged mode, DualStreamTypeManaged type, bool bEnableAnnotation = false);

        /// <summary>
        /// 结束双流
        /// </summary>
        void dualStreamStop(int callIndex, DualStreamModeManaged mode, DualStreamTypeManaged type);

        /// <summary>
        /// 除非必要，一律不得设置此参数
        /// </summary>
        void setAudioInDRCParam(int gain);

        /// <summary>
        /// 是否使用多流混合
        /// </summary>
        /// <param name="dualStreamSupport"></param>
        void setDualStreamSupport(bool dualStreamSupport);

        /// <summary>
        /// 发送二次拨号
        /// </summary>
        /// <param name="callIndex">呼叫编号</param>
        /// <param name="peerUri">二次拨号的目标用户URI</param>
        /// <param name="content">要发送的二次拨号内容</param>
        void dialDtmf(int callIndex, string peerUri, string content);

        /// <summary>
        /// 铃声相关
        /// </summary>
        void setMicArrayProcess(MicArrayProcessManaged processingMode, int param);

        /// <summary>
        /// 网络嗅探?? 暂时不清楚啥用  传进来信令消息
        /// </summary>
        ///
        void notifyCallMsgReceived(byte[] sigMsg, bool isSurv);

        /// <summary >
        /// 网络变化 出口ip ,网关地址,网络唯一性标识
        /// </summary>
        /// <param name="ipAddr">ip地址</param>
        /// <param name="networkType">1:有线 2:无线</param>
        /// <param name="netKey">获取网关出口MAC地址</param>
        void notifyNetworkChanged(string ipAddr, NetworkTypeManaged networkType, string netKey);

        /// <summary>
        /// 开始远程白板
        /// </summary>
        void startWhiteboard(int callIndex, string data);

        /// <summary>
        /// 停止白板
        /// </summary>
        void stopWhiteboard(int callIndex);

        /// <summary>
        /// 开启标注
        /// </summary>
        void startAnnotation(int callIndex);

        /// <summary>
        /// 关闭标注
        /// </summary>
        void stopAnnotation(int callIndex);

        /// <summary>
        /// 验证代理配置是否正常
        /// </summary>
        /// revalidTime：ClientInstallInfo::FULL_REVALID_TIME = 0
        /// onlyNewVersionRevalid：ClientInstallInfo::ONLY_NEW_VERSION = false
        void validateSocksProxy(string ip, int port, string username, string password);

        /// <summary>
        /// 设置体验升级期望的版本号、强制更新的版本号
        /// </summary>
        void reportVersionInfo(RegisterVersionInfo info);

        /// <summary>
        /// 设置apple watch配对UA address
        /// </summary>
        void SetPairDeviceUri(String uri);

        /// <summary>
        /// 进入会议之后操作json相关配置，要求在进入会议之前调用。
        /// </summary>
        ///  videolessvoice = false    纯音频mode  不启动视频
        ///  "fecc" = true             设置支持远遥
        ///  rollcall = false          开启签到监控 暂时测试不启动
        ///  subject = ""              设置标题
        ///  extra = ""                额外上传json解析  暂时没有使用
        ///  "encryption":false        启用码流加密，默认关闭（true:开启； false：关闭）,暂时没有使用
        ///  AUDIO_ONLY                音频路 AudioDeviceSourceManaged.AUDIO_ONLY暂不应用 
        ///  PCApp                     PC设置为PCApp
        ///  Matrix                    Matrix设置为Matrix
        ///  Bruce                     Bruce设置为Bruce
        void SetJsonConfig(String json);

        /// <summary>
        /// 设置是否接受mic等音频设备音量变化通知,默认不开启
        /// </summary>
        /// <param name="enabled"/>
        void setAudioPeakMeterEnabled(bool enabled);

        //采集异常检测
        void enableVideoInputAbnormalCheck(bool enabled);

        //设置视频预处理器参数
        void SetVideoPreprocessorParam(VideoCaptureOrdinalManaged ordinal, VideoPreprocessorNameManaged name, VideoPreprocessorParamManaged param);

        /// <summary>
        /// 频房间声蓝联防
        /// </summary>
        /// <param name="isSubscribe"></param>
        void subscribeInOutReminder(bool isSubscribe);

        // 打开音频输出端点
		void StartAudioRender(AudioEndpointOrdinalManaged ordinal);
		// 关闭音频输出端点
		void StopAudioRender(AudioEndpointOrdinalManaged ordinal);
		// 打开音频采集端点
		void StartAudioCapture(AudioEndpointOrdinalManaged ordinal);
		// 关闭音频采集端点
		void StopAudioCapture(AudioEndpointOrdinalManaged ordinal);

        /// <summary>
        /// 设置客户端数据通道为音乐模式，提升过噪音苛刻场景对音乐传播效果，会导致语音稍差
        /// </summary>
        void setAudioMusicMode(bool musicModeEnabled);

        /// <summary>
        /// 开启强制焦点流，设置焦点流partId
        /// </summary>
        void setLayoutForceTarget(uint partId);

        /// <summary>
        /// 请求会议布局
        /// 1.会议中有布局改变后系统自动向会控上报布局信息
        /// 2.也可以通过applyCallInfo接口直接获取到布局信息
        /// </summary>
        void requestLayoutInfo();

        /// <summary>
        /// 请求名册
        /// </summary>
        void requestRoster(int startIndex, int length);

        /// <summary>
        /// 名册配置
        /// </summary>
        void subscribeRoster(List<string> devices);

        /// <summary>
        /// 开关用户布局
        /// </summary>
        void toggleCustomLayout(bool enabled, bool needRoster);

        /// <summary>
        /// 用户布局
        /// </summary>
        void customLayout(CustomLayoutInfoManaged layoutInfo);

        /// <summary>
        /// 设置手动轮询模式  暂不用
        /// </summary>
        void setManualPollingMode(bool enable);

        /// <summary>
        /// 自动音量控制
        /// </summary>
        void enableAGC(bool enable);

        /// <summary>
        /// 是否根据dsp的myWaitingToSpk状态来设置送入encoder的exchMicData
        /// </summary>
        void setMicDataByAEEnabled(bool enabled);


		/// <summary>
		/// 设置是否需要出声
		/// </summary>
		void enableNeedSpeakers(bool enabled);

		/// <summary>
		/// 设置音频初始延时
		/// </summary>
		void setAudioInitDelay(int delay);

        /// <summary>
        /// 设置固定的增益，不设置的话取默认值0 范围0-60
        /// </summary>
        void setMicFixedGain(int gain);

        /// <summary>
        /// DT双讲
        /// </summary>
        void enbaleEchoSuppressDT(bool enable);

        /// <summary>
        /// 设置音频设备来源（优先级）
        /// </summary>
        /// <param name="devSource">设备来源（优先级）</param>
        /// <param name="isContent">是否应用于内容源：true应用于内容源；false应用于会场源</param>
        void setAudioDeviceSources(List<AudioDeviceSourceManaged> devSource, bool isContent);

        /// <summary>
        /// 设置正在使用的内容源优先级：当设置为本地时，以前的“按照优先级择优选择内容源”的工作模式，变更为“总是以本地内容源为准”；
        /// 当设置为远端时，SDK恢复为“按照优先级择优选择内容源”
        /// 仅用于内容共享设备通道的测试
        /// </summary>
        /// <param name="isLocal">true:设置正在使用的内容源为本地；false:设置正在使用的内容源为远端</param>
        void setActiveContent(bool isLocal);

        /// <summary>
        /// 暂停/唤醒内容源的音频共享通道
        /// </summary>
        void suspendAudioShareContent(bool isSuspended);

        /// <summary>
        /// 对于渲染设备：sourceKey源的数据只能被从enable=true开始，一直到调用本函数的last设置为true时为止的这一段时间里，
        /// 在这一时间段里新出现的渲染设备使用子集，在调用了本函数并且last设置为true之前，新出现的设备总不会拿到过sourceKey源的数据。
        /// </summary>
        void AudioRenderLimitSourceKey(int sourceKey, bool enable, bool isContent);

        /// <summary>
        /// 对于采集设备：sourceKey源的数据只能被从enable=true开始，一直到调用本函数的last设置为true时为止的这一段时间里，
        /// 在这一时间段里新出现的采集设备使用子集，在调用了本函数并且last设置为true之前，新出现的设备总不会有sourceKey源的数据送去发言
        /// </summary>
		void AudioCaptureLimitSourceKey(int sourceKey, bool enable, bool isContent);

        /// <summary>
        /// 清除AudioRenderLimitSourceKey的标记
        /// </summary>
        void ClearAudioRenderLimitSourceKey(bool isContent);

        /// <summary>
        /// 清除AudioCaptureLimitSourceKey的标记
        /// </summary>
        void ClearAudioCaptureLimitSourceKey(bool isContent);

        /// <summary>
        /// 启动直接传流
        /// </summary>
        void startExStreamManager(string ip, int port);

        /// <summary>
        /// 停止直接传流
        /// </summary>
        void stopExStreamManager();

        /// <summary>
        /// 原始多流的几个接口：直接传流模块，与缓存流传输功能无任何关系
        /// </summary>
        /// 获取直接传流的画面
        System.Windows.FrameworkElement getVideoElement4ExStream();

        /// <summary>
        /// 停止直接传流当前的连接，并等待下一个传流服务器的连接
        /// </summary>
        void stopActiveExStream();

        /// <summary>
        /// 打开音视频会话
        /// 
        /// 打开音视频会话包括行为：发送MakeCallRequest(已存在MakeCallInfo.extraType=1、MakeCallInfo.avSessionParam != null)、收到MakeCallComple
        /// MakeCallRequest：
        /// 【1】 inviteType=DATA，说明是额外媒体会话邀请；
        /// 【2】 avSessionParam.controlerType == LOCAL，说明远端的sessionId是根据算法通过本端的sessionId计算得出的，且远端会占用该sessionId，
        /// 因此openSession时本端的sessionId必须细心计算出来（规则为会议号+本端设备usi，再计算出字符串hash值）
        /// avSessionParam.controlerType == REMOTE时，本端的sessionId可以传入0，则由SDK内部生成
        /// 
        /// MakeCallComple：
        /// 【1】sessionInfo.controlerType == SELF,说明本端对该会话拥有绝对控制权（可更新、可断开），任何呼叫状态(远端同时openExtraMediaSession或Accept远端的数据会话)下，sessionInfo.controlerType都可能会变为OTHERS，收方需要注册回调接口OnSessionInfo来捕获会话状态的变化
        /// -
        /// (以上说明SessionId(同openSession sessionId或inner autoSessionId)只能用于进会后的identify，断会自动清除)
        /// API使用建议：呼叫无关，独立使用，拨打额外媒体时CallIndex != 0，无正在进行的其它会话。openSession与updateSession不共享CallIndex
        /// </summary>
        /// <param name="param">音频会话参数</param>
        void openExtraMediaSession(AVSessionParamManaged param);

        /// <summary>
        /// 关闭音频会话
        /// param = bruce_createSessionIdBufByIp(ip)
        /// </summary>
        /// <param name="sessionId">音频参数</param>
        void closeExtraMediaSession(int sessionId);

        /// <summary>
        /// 更新音视频会话
        /// </summary>
        /// <param name="param">参数</param>
        void updateExtraMediaSession(AVSessionParamManaged param);

        /// <summary>
        /// 切换主会话
        ///只有sessionInfo.controlerType == SELF,才可达到切换主会话的效果
        /// </summary>
        /// <param name="sessionId"></param>
        void switchMajorMediaSession(int sessionId);

        /// <summary>
        /// 是否启用本地FD + 辅流4080（agConnectServices.json中的clientId和clientSecret可访问）
        /// </summary>
        void enableLocalFD(bool enabled);

        /// <summary>
        /// 添加静音标记 注意此处有用的函数是addSilenceSign。若不确定是不是最后一个包尽量不用
        /// </summary>
        void silenceSign(bool beLast);

        /// <summary>
        /// 保存日志 maclog文件
        /// </summary>
        void saveDump();

        /// <summary>
        /// 获取会中统计信息。
        /// </summary>
        void getStatistics(XYSDKStatisticsManaged sta);

        /// <summary>
        /// 获取会议统计的信息
        /// </summary>
        StatisticsInfo getStatisticsInfo();

		/// <summary>
		/// 设置需要抓取的包
		/// </summary>
		void setMediaDumpMask(uint dumpMask);

        /// <summary>
        /// 应用层采集
        /// </summary>
        void startScreenCapture();

        /// <summary>
        /// 停止采集
        /// </summary>
        void stopScreenCapture();

        /// <summary>
        /// 暂停共享
        /// </summary>
        void pauseScreenCapture();

        /// <summary>
        /// 不屏蔽壁纸窗口
        /// </summary>
        void SetNotIgnoreCaptureWnd(IntPtr hwnd);

        /// <summary>
        /// 区域共享
        /// </summary>
        void EnableReionalCapture(bool enable);

        /// <summary>
        /// 区域共享设置
        /// </summary>
        void UpdateRegionalCaptureArea(Rectangle rc);

        /// <summary>
        /// 启用指定扫描帧率
        /// </summary>
        void EnableFluentMode(bool enable);

        /// <summary>
        /// 屏幕共享获取显示器列表
        /// </summary>
        MonitorInfoManaged[] getMonitorList();

        /// <summary>
        /// 屏幕共享获取显示器列表
        /// </summary>
        void selectMonitorToShare(string monitorName);

        /// <summary>
        /// 应用共享获取应用列表
        /// </summary>
        AppInfoManaged[] GetTopLevelAppList();

        /// <summary>
        /// 共享特定应用 即根据显示器列表的名称调用该方法
        /// </summary>
        bool SelectAppWindowToShare(IntPtr hAppMain);

        /// <summary>
        /// 混合收集，本来软件是否启用了启用混合收集
        /// </summary>
        /// <param name="hCoverdWnd"></param>
        /// <param name="bIgnore"></param>
        void AppSharingIgnoreCoveredWindow(IntPtr hCoverdWnd, bool bIgnore);

        /// <summary>
        /// 获取共享软件的可视范围
        /// </summary>
        /// <param name="hAppMain">共享窗口句柄</param>
        /// <param name="rect">返回矩形区域</param>
        void GetAppWindowVisibleArea(IntPtr hAppMain, ref Rectangle rect);

        /// <summary>
        /// 识别要共享软件的最顶层的窗口
        /// </summary>
        /// <param name="hAppMain">需要获取的共享软件数组窗口句柄</param>
        IntPtr GetAppTopmostWindow(IntPtr hAppMain);

        /// <summary>
        /// 开启视频监控
        /// {
        ///     "ipcs"			: [Master.IPC,Slave.IPC+],
        ///     "PlayerEnabled"	: false,
        ///     "PlayerMode"	: 0, // 0：二会场模式，1：四会场模式
        ///     "PlayerMute"	: false,
        ///     "PlayerVolume"	: [], // 音量（最大60），与ipcs一一对应，取值范围[0~60]
        ///     "PlayerURI"		: [], // 视频名称设置，与ipcs一一对应，默认的视频名称为：WSy摄像头Z 其中：y表示的是“序列号”，Z表示的是“名称”。例如：WS0摄像头1
        ///     "AlarmedEnabled"	: false,
        ///     "AlarmedMode"		: [],// 0：声光报警；1：声报警；2：光报警，与ipcs一一对应
        ///     "AlarmedVolume"		: [deviceid,volume],
        /// }
        /// </summary>
        void startSurveillances(string ipcJsonStr);

        /// <summary>
        /// 关闭视频监控
        /// 1)	设备型号=XYBruceII时候，指定ipcs为"**_**_all"来关闭所有，同时把PlayerEnabled设置为false；
        /// 2)	直接关闭apk内部启动的子进程；
        /// </summary>
        void stopSurveillances(string ipcJsonStr);

        /// <summary>
        /// 获取网络质量监控帧率、带宽、丢包、抖动等统计信息， 包括 像素大小 编码格式 jitter delay等
        /// </summary>

        StatisticsInfo getSurvStatistics();

		/*API-CloudMeeting-14.	批量获取在线状态*/
		/// <summary>
		/// 根据候选列表查询其在线状态
		/// </summary>
		/// <param name="uris">URI列表，最大支持60个</param>
		void restGetContactPresence(string uris);

		/*API-CloudMeeting-14.	全量获取通讯录*/
		/// <summary>
		/// 根据企业ID查询通讯录记录
		/// </summary>
		/// <param name="version">企业通讯录版本</param>
		/// <param name="entId">所属企业Id （如果不传则认证企业）</param>
		void restGetContactZip(string version, string entId, Action<HttpResponse> action, Action<Exception> onError);

		//游客登录
		void restAnonymousLogin(string displayName);

		void restAnonymousCallInfo(string shareCode);


		//游客退出
		void restAnonymousLogout();

		//**@brief 登录
		//**@param user 用户名
		//**@param password 密码

		void restLogin(string user, string password, LoginResponse loginRep = null);

		// 登录
		void LXLogin(string token, string path);

        // 扫描二维码登录
        void restLoginAssistantQR(string token);

		//登录助理
		//**@brief 登录
		//**@param user 用户名
		//**@param password 密码
		void restLoginAssistant(string user, string password, LoginAssistantResponse response = null);

		//**@brief 教育获取用户可加入会议列表
		void restGetEduClasses(long userId, string securityKey, DateTime desDt, string devUri);
		//**@brief 教育获取用户角色以及权限（如老师或学生）
		void restGetEduRole(string securityKey, string classConfId, string devUri);
		//**@brief 教育课程单独 搜索用户精品课
		void restGetHYCloudRoomNo(string securityKey, string courseId);
		//**@brief 设备号获取与该设备绑定的终端IP
		void restGetDeviceIpByDN(string deviceNum);
		//**@brief 教育清除所有举手 
		void restClearHands(string securityKey, string classConfId, string meetingId);
		//**@brief 教育会议校验
		void restVerify(string securityKey, string classConfId, string liveVideoId, string password);
		//**@brief 教育-已绑定账户登录
		void restSdkEduLogin(string enterpriseId, string disPlayName, string externalUserId, int deviceType);
		//**@brief 教育-绑定账户登录
		void restEduBindSdkAccount(string securityKey, string sdkAccount, string userId);
		//**@brief 教育-云班通接口
		void restEduCreateLive(string securityKey, string courseItemId, string cloudConfNo);
		//**@brief 教育-云班会控制/mc/tool/course-item/live-control
		void restEduLiveControl(string securityKey, string courseItemId, string cloudConfNo, bool isStart);
		//**@brief 获取会议室信息
		void restGetcloudMeetingNum(string meetingNum);
		/*API-Sign-2 客户端上报签到信息
		 */
		void restSoftSign(SignVo signVo);
		void restSlienceSignFinished(string questionnaireId, string deviceId);

		void restFaceSign(string data, int userId, bool isSilence, Action<int, string> func);

		/*API-Meeting-11.	获取站点的盒子地址sitePathUrl
		参数说明：
		callUrl:待拨打的用户URI
		返回值:
		jsonStr:请求结果
		{
			code:"",
			msg：“”，
			data:{
				"sitePathUrl":XXX,//合法的URL地址，如果没有配置盒子地址，则该值为“”
			}

		*/
		void restGetDefaultSite(string callUrl);

		//**@brief Galvelio Room 登录
		void restNemoRoomlogin(string sn, string model, LoginEPResponse lastLoginResp);

		//Galvelio Room Touch登录，用Matrix序列号代替Nemo Room MachineCode
		void restNemoRoomTouchlogin(string machineCode, string model, LoginEPResponse lastLoginResp);

        // GalvelioTouchLicense的激活
        void restNemoRoomTouchLicenseActive(string machineCode, string activationCode);

        //**@brief Galvelio Room 登出
		void restNemoRoomlogout(string sn);
        //**@brief 登出
        void restLogout(string user);

        //**@brief 查询呼叫URL信息
        //**@param notfallback 是否不需要回退到原始calltype
        //* @param isConfReplace 是否替换卡片号中的confno
        void restGetIncomingCallUrlInfo(string callUrl, bool isConfReplace);

		//**@brief 查询呼叫URL信息
		//**@param notfallback 是否不需要回退到原始calltype
		//* @param isConfReplace 是否替换卡片号中的confno
		void restGetMeetingUserUrlInfo(string callUrl);

		//**@brief 查询发起呼叫URL信息
		//**@param number 待拨打的目的地号码
		void restGetCallUrlInfo(string number);

        //查询云会议配置信息
        void restGetCloudMeetingConfig(string number);

		//**@brief 查询UID对应的访问URL信息[注：该接口无用]
		//**@param userId 用户id
		void restGetUserIdCallUrlInfo(string userId);

		//**@brief 验证被呼叫会议密码
		//**@param number 本终端URI或UA
		//**@param password 密码
		void restValidateCalleePassword(string number, string password);
		//**@brief 上传日志
		//**@param comments 备注
		void restUploadLog(string comments);
        // @brief 如果uploadType=1，则上传音效
        void restUploadAudioEnhancement(string path, string comment);
      
		//**@brief 获取企业通讯录（包含等级）
        void restGetEnterpriseContacts();

		//**@brief 录制权限查询
		//**@param conferenceNo 云会议号
		void restCheckRecordAuth(string conferenceNo);

		//**@brief 录够空间不足查询
		//**@param recordingUrl 录制地址
		void restCheckChargeStorage(string recordingUrl);

		//**@brief 设置显示名称
		//**@param name 修改后的名称
		//**@param isManualSet 修改设置类型，0：修改主账号名，1：修改名称框名或会议上修改名称
		void restSetDisplayName(string name, bool isManualSet);

		//**@brief 会议中举手操作
		void restHandsup(string conferenceNo);
		//**@brief 会议中取消举手操作
		void restHandsdown(string conferenceNo);
		//**@brief 会议中停止发言
		void restEndSpeaking(string conferenceNo);

		//**@brief 修改登陆密码
		//**@param password 原密码
		//**@param newPassword 新密码
		void restModifyPassword(string password, string newPassword, string phone, string verficationCode);
		//**@brief 验证验证码是否正确
		//**@param cellPhone 用户手机号
		//**@param vertificationCode 手机验证码
		void restVerifyVerficationCode(string cellPhone, string vertificationCode);
		//**@brief 发送手机验证码
		//**@param user 用户号码
		//**@param type 获取验证码类型(0:修改密码获取验证码1:注册时获取验证码)
		void restVerficationCode(string cellphone, bool isRegister);

		//**@brief 创建账号
		//**@param user 用户号码
		//**@param password 用户密码
		//**@param displayName 用户昵称
		//**@param email 邮箱地址
		void restRegisterAccountCode(string cellphone, string displayName, string password, string email, string vertificationCode);

		//**@brief 绑定邮箱
		//**@param email 邮箱地址
		void restBindEmail(string email);

		//**@brief 设置头像
		//**@param image 图片字符串
		void restUploadProfilePicture(Byte[] image);

		//**@brief 合法性检查,如昵称敏感检查,密码等级检查等
		//**@param type 1:账户名	2：昵称	3：邮箱	4：密码	5.企业账户
		//**@param validateStr 检查字符串
		//返回值:{"status":false,checkRet:{code:0,message:"OK"}} 成功码返回0

		void restCheckRegisterFormat(int type, string validateStr);

		/*API-CloudMeeting-4
		更新会议室设置项
		会议室管理员可以更新会议室详情页的设置项*/
		void restModifyCloudMeeting(CloudMeetingRoom meeting);

		//**@brief 检查Wss时间是否有更新，通过这个api来判断得失效时间
		void restCheckWssTime();

		/*API-GetLatestVersion-1 调用版本更新检查接口
		返回值: 返回版本检查结果
		返回参数：
		hasNew：是否有新版本
		url：新版本安装包的下载地址
		updateLog：版本更新内容，以HTML数组格式返回*/
		void restGetLatestVersion(string platform);

		//**@brief 获取自定义配置  (urlPrefix)
		void restGetCustomConfig();

		//**@brief 获取自定义配置  (urlPrefix)
		void restGetShareConference(string number);

		//**@brief 上报历史记录
		void RestSetCallHistory2Server(CallHistory callHistory);

		/*API-AICenter-3.	查询人员能力信息
	  描述：
	  获取用户的个人能力信息，如人脸和声纹。。
	  5.1.	根据用户Id查询
	  请求方式：GET
	  请求URL：http://127.0.0.1:9090/ai/getUserInfo
	  请求参数：
	  请放在URI query param中
		{
			"userId":	用户Id//sdk自动使用本地Id上传
		}
	  响应：
		{
			“code”： 	//返回结果状态码
			“msg”:		//返回信息
			“data”：
				{
					 “hasface”:bool,//是否有头像
					 "hasvoice":bool //是否有声纹
				}
		}
	  */
		void restGetAiUserInfo(int userId);

		/*API-AICenter-1.	人员能力信息修改/人脸注册（直接向某账号/邮箱发送一条想要修改能力信息的请求）
	  描述：
	  向某账号/邮箱发送一条想要修改能力信息的请求。
	  请求方式：POST
	  请求URL：http://127.0.0.1:9090/ai/getUserInfo
	  请求参数：
	  这里以人脸为例
	  1.人脸（face）
	  {
		  "userId"：直接向谁发送想要修改人脸信息的请求。//sdk自动使用本地Id上传
	  }
	  某人想要修改自己的能力信息，传入自己的userId。

	  图片关联使用base64编码，将Base64字符串转换成字节码再转换成图片就可以了。
	  响应：//httpResponse直接返回给前端
		{
			“code”： 	//返回结果状态码
			"msg"：		//返回信息
			“data”：	//响应体数据
		}

	  */
		void restGetAiProfile(int userId, string imageId = "");


		//**@brief 调用问卷获取短链接
		void restGetVoteShortUrl(string longUrl);

		//**@brief SDK登陆
		void restSDKLogin(string extId, string username, string password);

		//***@brief SDK自动登陆注册
		void restSDKAutoRegisterAndLogin(string extID, string extUserId, string displayName);

        //**@brief SDK查询呼叫URL信息
		void restSDKGetCallUrlInfo(string number);

		//**@brief SDK登出
		void restSDKLogout();

		//扫码登陆  检测是否已登陆
		void RestCheckAutoScanLogin(ScanLoginTickets ticket);

		/// <summary>
		/// 人员管理---获取用户信息
		/// </summary>
		/// <param name="extId">企业外部标识。多方会创建者ExtId，客户系统的唯一标识，本端自动重用独立的凭证</param>
		/// <param name="displayName">显示名，displayName、extUserId两者必选其一 displayName优先</param>
		/// <param name="extUserId">外部用户标识</param>
		void restSDKGetUser(string extId, string displayName, string extUserId);

		/// <summary>
		/// 查询会议
		/// </summary>
        /// <param name="extId">企业外部标识。多方会创建者ExtId，客户系统的唯一标识，本端自动重用独立的凭证</param>
		/// <param name="request">请求参数</param>
		void restSDKGetConference(string extId, SDKConferenceRequest request);


        //**@brief SDK登陆(SN)
        void restSDKLoginSN(string extId, string sn);

        //**@brief SDK激活(SN)
        void restSDKActivateSN(string activateCode, string sn);


		/// <summary> 
		/// 上报获取设备应答状态 同时用于能会检测
		/// </summary> 
		void restReportInspectionResult(int type, string result);

        //获取配置地址
        Provision restGetProvision();

        //设置配置地址
        void restSetDeviceConfig(string configJson);

        //获取iGalvelio-room 在线体验地址
        string restGetNemoRoomLiveUrl();

        //获取盒子地址
        string restGetSitPathUrl();

        /// <summary>
        /// 获取端口有效期
        /// </summary>
        void restGetPortExpire();

        //恢复出厂
        void restNemoRoomReset();

        /// <summary>
        /// 获取分享号信息
        /// </summary>
        void restGetShareCodeInfo(string num);

        /// <summary>
        /// 获取企业名称
        /// </summary>
        void restgetEnterpriseInfo();

        /// <summary>
        /// 查询人脸技术是否开启
        /// <param name="entId"> 企业id为空返回公有云企业 否则返回指定企业 </param>
        /// </summary>
        void restGetFaceDetectAbility(string entId);

        /// <summary>
        /// 获取预约会议列表
        /// <param name="startTime"> 起始时间戳，毫秒，不传返回当前时间之后的会议</param>
        /// <param name="days"> 往后查询天数，默认30天</param>
        /// </summary>
        void restGetScheduledEvents(long startTime = 0, int days = 30);


		/// <summary>
		/// 获取错误码列表
		/// </summary>
		void restGetErrorCode();

        /// <summary>
        /// 发送设备状态
        /// </summary>
        void restSendDeviceState(string stateMsg, double delay = 0);

        //查询会议URL信息
        void restGetCallUrlInfoUseVcnumber(string number);

        //下载第三方应用
        void restGetThirdAppDownloadUrl(string url, string sn, string number, string mac);


		/*铃声******************************/
		void StartPlayRing(string wavfile, Int32 loopTimes);

		void StopPlayRing();

        /*安卓****************************/
        //设置数据库地址结构体
        //addr 	   ：  V5服务器地址
        //dialPort ： H245协议端口,第二优先级
        //httpPort ， HTTP协议端口，第一优先级
        //caresPort ： CARES协议端口，第三优先级
        void setServerAddress(DBAddressInfo addressinfo);


        //设置用户自定义昵称，类似于账户名略有区别
        void setCustomerKey(string customerKey);

        //是否启用IPTOS
        void enableDSCP4IP(bool enabled);

        //登录定制版时是否需要探测sds
        void SetLoginPath(string loginPath, string loginToken, bool detect);

        //**@brief 设置选择线路
        void restSetRouteSelectedOption(string sitePathId);

        //设置默认线路
        void restSetDefaultRouteOption();

        //**@brief 获取线路
        void restGetRouteOptions();

        void restGetNetToolServer();

        /// <summary>
        /// 重建数据库
        /// </summary>
        void dbReCreate();

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        void dbRestoreFactory();

        /*  --------服务器地址表----------*/

        /// <summary>
        ///  获取服务器地址信息
        /// </summary>
        DBAddressInfo dbGetServerAddress();

        /// <summary>
        ///  更新服务器地址信息
        /// </summary>
        void dbUpdateServerAddress(DBAddressInfo addressinfo);


        /*-------------配置信息表--------------*/
        
        /// <summary>
        /// 获取NemoRoom配置信息
        /// </summary>
        DBNemoRoomConfig dbGetNemoRoomConfig();

        /// <summary>
        /// 更新NemoRoom配置信息
        /// </summary>
        void dbUpdateNemoRoomConfig(DBNemoRoomConfig config, bool waitDone = false);


        /*  -------------camera_preset 摄像头预置位数据库--------------*/

        /// <summary>
        /// 清空预置位表
        /// </summary>
        void dbClearCameraPreset();

        /// <summary>
        /// 删除某个预置位
        /// </summary>
        void dbDelCameraPreSet(string location,int index = -1);

        /// <summary>
        /// 修改某个摄像头预置位数据
        /// </summary>
        void dbUpdateCameraPreset(string location, int index, DBCameraPresetInfo config);

        /// <summary>
        /// 获取预置位数据
        /// </summary>
        Dictionary<string, Dictionary<int, DBCameraPresetInfo>> dbGetCameraPresetDict();

        /*  -------------camera_param_setting 摄像头参数设置数据库----------*/

        /// <summary>
        /// 清空摄像头参数设置表
        /// </summary>
        void dbClearAllCameraSetting();

        /// <summary>
        /// 根据索引删除某个摄像头配置项
        /// </summary>
        void dbDelCameraSetting(string KeyId);

        /// <summary>
        /// 更新某个摄像头设置信息
        /// </summary>
        void dbUpdateCameraSetting(DBCameraParamSettingInfo config);

        /// <summary>
        /// 获取摄像头设置集合
        /// </summary>
        List<DBCameraParamSettingInfo> dbGetAllCameraSetting();

        /*  -------------camera_autoswitch 摄像头自动切换位数据库--------------*/

        /// <summary>
        /// 清空摄像头自动切换位表
        /// </summary>
        void dbClearCameraAutoSwitchConfig();

        /// <summary>
        /// 删除某个自动切换位
        /// </summary>
        void dbDelCameraAutoSwitch(string location, int micChannel);

        /// <summary>
        /// 修改某个摄像头自动切换位数据
        /// </summary>
        void dbUpdateCameraAutoSwitch(string location, int micChannel, DBCameraAutoSwitchInfo info);

        /// <summary>
        /// 获取自动切换位
        /// </summary>
        Dictionary<string, Dictionary<int, DBCameraAutoSwitchInfo>> dbGetCameraAutoSwitchDict();


        /*  ---------------登陆信息表---------------*/
       
        
        /// <summary>
        ///  获取当前用户列表
        /// </summary>
        void dbGetLoginUserList();

        /// <summary>
        ///  获取当前用户列表,同步获取，不会回调
        /// </summary>
        List<DBLoginUserInfo> dbSyncGetLoginUserList();

        /// <summary>
        /// 更新用户信息
        /// </summary>
        void dbUpdateLoginUser(DBLoginUserInfo userInfo);

        /// <summary>
        /// 删除一个用户
        /// </summary>
        void dbDeleteLoginUser(string userID);

        /// <summary>
        /// 清空所有的用户
        /// </summary>
        void dbClearAllLoginUser();

        /// <summary>
        /// 获取用户信息
        /// </summary>
        void dbGetLoginUser(string userID);


        /*-----------------取消预约--------------------------*/
		//是否存在
		bool dbHasScheduleById(string id);

        /*  -----------------会议预约表-------------------*/
        
        
        /// <summary>
        /// 获取会议预约列表
        /// </summary>
        void dbGetScheduleInfoList(String yearWeek);

        /// <summary>
        /// 更新会议预约
        /// </summary>
        void dbUpdateScheduleInfo(DBScheduleInfo info);

        /// <summary>
        /// 删除会议预约
        /// </summary>
        void dbDeleteScheduleInfo(string id);


        /*-------------最近通话表--------------*/

        
        /// <summary>
        /// 获取最近通话记录表
        /// </summary>
        void dbGetCallRecordInfoList(string userID);
        
        /// <summary>
        /// 修改最近通话记录
        /// </summary>
        void dbUpdateCallRecordInfo(DBCallRecordInfo callInfo);

        /// <summary>
        /// 删除某条通话记录
        /// </summary>
        void dbDeleteCallRecordInfo(string recordID);

        /// <summary>
        /// 清空某个用户的通话记录
        /// </summary>
        void dbClearCallRecordInfoByUser(string userID);

        /// <summary>
        /// 清空所有用户的通话记录
        /// </summary>
        void dbClearAllCallRecordInfo(bool waitDone = false);

		/*--------------设置-----------------*/
		

		/// <summary>
		/// 修改用户设置
		/// </summary>
		void dbUpdateAppSettings(DBAppSettingsInfo appSettingsInfo);

		/// <summary>
		/// 修改通讯录版本
		/// </summary>
		void dbUpdateContactsVersion(EnterpriseContactVersion info);

        /// <summary>
        /// 获取登陆用户设置
        /// </summary>
        DBAppSettingsInfo dbGetAppSettings(string userID);


        /*----------------企业通讯录-----------------*/
        
        /// <summary>
        /// 修改一个企业通讯录成员
        /// </summary>
        void dbUpdateEntContactInfo(DBEnterpriseContactInfo info);
       
        /// <summary>
        /// 批量修改企业通讯录
        /// </summary>
        void dbUpdateEntContactInfoWitchList(List<DBEnterpriseContactInfo> contactList);

        /// <summary>
        /// 获取企业通讯录 讨论组：DEVICE_TYPE_GROUP 成员：DEVICE_TYPE_QYCONTACT 其他：other  
        /// </summary>
        List<DBEnterpriseContactInfo> dbGetEntContactInfo(string deviceType);

        /// <summary>
        /// 获取多类型数据
        /// 参数：要找的类型 {AppStatic.DEVICE_TYPE_GROUP,...}
        /// </summary>
        Dictionary<string,List<DBEnterpriseContactInfo>> dbGetEntContactInfoWithTypes(string[] deviceTypes);

        /// <summary>
        /// 删除某个企业通讯录
        /// </summary>
        void dbDeleteEntContactInfo(string Id);

        /// <summary>
        /// 删除多个企业通讯录
        /// </summary>
        void dbDeleteEntContactInfoWithIds(List<string> Ids);

        /// <summary>
        /// 清空全部通讯录
        /// </summary>
        void dbClearEntContactInfo();

        /*----------------配置-----------------------*/
        /// <summary>
        /// 获取客户定制信息(urlPrefix)
        /// </summary>
        string dbGetCustomerConfig();


        /// <summary>
        /// 修改客户定制信息(urlPrefix)
        /// </summary>
        void dbUpdateCustomerConfig(DBCustomerInfo info);


        /// <summary>
        /// 获取代理配置信息
        /// </summary>
        string dbGetProxyInfo();

        /// <summary>
        /// 修改代理
        /// </summary>
        void dbUpdateProxyInfo(string proxyInfo);

        /// <summary>
        /// 更新讨论组信息，根据Id和userIds匹配，
        /// 返回数据字符串，以,分割。存储时过滤了","字符
        /// </summary>
        List<string> dbGetEntGroupConInfo(string groupId);

        /// <summary>
        /// 修改群组讨论成员
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="userIds"></param>
        void dbUpdateEntGroupConInfo(string groupId,List<string> userIds);

        /// <summary>
        /// 删除某个讨论组成员
        /// </summary>
        void dbDeleteEntGroupConInfo(string groupId, List<string> userIds);


        /// <summary>
        /// 清空所有讨论组成员
        /// </summary>
        void dbClearAllEntGroupConInfo();
        
        /// <summary>
        /// 更新公告呼出
        /// </summary>
        /// <param name="info"></param>

        void dbUpdateAutoRecallInfo(DBAutoRecallInfo info);

        /// <summary>
        /// 获取公告呼出配置
        /// </summary>
        DBAutoRecallInfo dbGetAutoRecallInfo();


        /// <summary>
        /// 更新SDK服务线路信息
        /// </summary>
        /// <param name="info"></param>

        void dbUpdateServerRouteInfo(DBServerRouteConfig info);

        /// <summary>
        /// 删除SDK服务线路信息
        /// </summary>
        void dbDeleteServerRouteInfo();


        /// <summary>
        /// 获取SDK公告呼出配置
        /// </summary>
        DBServerRouteConfig dbGetServerRouteInfo();

        /// <summary>
        /// 更新普通kv表
        /// </summary>
        void dbUpdateCommonStringInfo(String key, String value);

        /// <summary>
        /// 查询kv值
        /// </summary>
        String dbGetCommonStringInfo(String key);


        /// <summary>
        /// 新通讯录v2
        /// </summary>
        /// <param name="infos"></param>
        void dbUpdateContactMembers(List<ContactMemberTable> infos);

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        /// <param name="infos"></param>
        void dbUpdateContactDepartments(List<DepartmentTable> infos);

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        /// <param name="infos"></param>
        void dbUpdateContactGroups(List<GroupTable> infos);

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        /// <param name="infos"></param>
        void dbUpdateContactRooms(List<RoomTable> infos);


        /// <summary>
        /// 新通讯录v2
        /// </summary>
        string dbGetDepartmentsStringByUid(String uid);
        /// <summary>
        /// 新通讯录v2
        /// </summary>
        List<ContactItemVo> dbGetContactMainListData(int dId = 0, int pageIndex = 0);

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        List<ContactItemVo> dbGetContactMainListDataEx(String orderFirst, int dId = 0, int pageIndex = 0);

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        void ClearCurContactPageResource();


        /// <summary>
        /// 新通讯录v2
        /// </summary>
        List<ContactItemVo> dbGetContact4Search(string key, int pageIndex, int pageNum);


        /// <summary>
        /// 新通讯录v2
        /// </summary>
        List<ContactItemVo> dbGetContactGroup();

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        List<ContactItemVo> dbGetContactGroupMember(String groudId);

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        List<ContactItemVo> dbGetContactRooms();

        /// <summary>
        /// 新通讯录v2
        /// </summary>
        void dbResetAllContactTable();


        /// <summary>
        /// 获取保存的配对设备的地址
        /// </summary>
        String dbGetAssistantPairDeviceAddr();

        /// <summary>
        /// 设置保存的配对设备的地址
        /// </summary>
        void dbUpdateAssistantPairDeviceAddr(String sAddr);

        //批注数据
        String getDbAnnotateInfo();
        //批注数据
        void dbUpdateAnnotateInfo(String info);

        /*------------------视频输出相关操作---------------------------*/

        /// <summary>
        /// 获取视频窗口
        /// </summary>
        System.Windows.FrameworkElement getVideoElement(string videoSourceId);

        /// <summary>
        /// 获取camera视频输出窗口
        /// </summary>
        FrameworkElement getVideoElement4Camera(VideoCaptureOrdinalManaged ordinal);

        /// <summary>
        /// 获取多媒体文件视频窗口
        /// </summary>
        System.Windows.FrameworkElement getVideoElement4MediaFile();

        /// <summary>
        /// 摄像头camera控制
        /// </summary>
        bool cameraControl_GetRange(VideoCaptureOrdinalManaged ordinal, CameraControlProperty camCtrlProperty, ref int minVal, ref int maxVal, ref int step, ref int defaultVal, ref bool supportAuto);
        bool cameraControl_GetValue(VideoCaptureOrdinalManaged ordinal, CameraControlProperty camCtrlProperty, ref int val, ref bool isAuto);
        bool cameraControl_SetValue(VideoCaptureOrdinalManaged ordinal, CameraControlProperty camCtrlProperty, int val, bool isAuto);

        bool cameraVideoProcAmp_GetRange(VideoCaptureOrdinalManaged ordinal, VideoProcAmpProperty procAmpProperty, ref int minVal, ref int maxVal, ref int step, ref int defaultVal, ref bool supportAuto);
        bool cameraVideoProcAmp_GetValue(VideoCaptureOrdinalManaged ordinal, VideoProcAmpProperty procAmpProperty, ref int val, ref bool isAuto);
        bool cameraVideoProcAmp_SetValue(VideoCaptureOrdinalManaged ordinal, VideoProcAmpProperty procAmpProperty, int val, bool isAuto);

        //设置图像对称设置
        bool CameraControl_SetFlipping(VideoCaptureOrdinalManaged ordinal, bool bMirror, bool bFlip);
        //查询图像对称设置
        bool CameraControl_GetFlipping(VideoCaptureOrdinalManaged ordinal, ref bool bMirror, ref bool bFlip);

        /*------------------音频输出相关操作---------------------------*/

        /// <summary>
        /// 
        /// 设置是否接受mic等音频设备音量变化通知,默认不开启
        /// </summary>
        void EnableMicStatusEstimate(bool enable);


        /// <summary>
        /// 设置默认语音输出设备
        /// 注意：该函数需要选用必须在window7*32和XP以上操作系统中使用！xRedirect32.dll windows7-32 & XP 服务被占用
        /// 注意：与本接口相关的测试 ，vista下有问题，不研发
        /// </summary>
        bool SetDefaultAudioPlaybackDevice(String symbolicLink);


        /// <summary>
        /// 打开/关闭语音试闻
        /// </summary>
        void EnableListenTest(AudioEndpointOrdinalManaged ordinal, bool bListen);


        /// <summary>
        /// 获取AES混音后的本次音频电平
        /// </summary>
        AudioMeterInfoManaged[] GetRemoteAudioMeters();

        // for test
        void SetVideoCapturePaused(VideoCaptureOrdinalManaged ordinal, bool bPaused);

        void SetVideoBkColor(byte r, byte g, byte b);

        /// <summary>
        /// 关闭SDK
        /// </summary>
        void shutdown();

        // 通呼声场景下设置通呼状态（静音模式下真实静音，whiteboard不受影响）
        void SetVideoMute(int callIndex, bool bMute);

        /// <summary>
        /// 打开摄像头  Unable to marshal type 'System.Collections.Generic.List`1[WinXYSDK.FormatManaged]' because it is missing a StructLayoutAttribute
        /// </summary>
        void StartCamera(VideoCaptureOrdinalManaged ordinal, bool useDshow = false, bool rgbFormat = false, int skipFrameCnt = 0);

        /// <summary>
        /// 关闭摄像头
        /// </summary>
        void StopCamera(VideoCaptureOrdinalManaged ordinal, bool shutDown = true);

        /// <summary>
        /// 本地视频设置 本地视频翻转 ok
        /// </summary>
        void SetLocalPreviewFlipping(VideoCaptureOrdinalManaged ordinal, bool flipping);

        /*
		函数名： SelectVideoInput
		函数说明： 设置视频的数据源，不需要停止采集等操作，立即生效
			Demo只显示码流统计图，对于CameraMain/CameraAux对应CIF分辨率时，自动开启编码预览。
		  
		输入参数：
		  VideoStreamTypeManaged streamType - 视频流类型，对于内容共享双流和媒体文件共享双流的设置无效
		  VideoCaptureOrdinalManaged videoInput - 视频采集源类型
		  */
        void SelectVideoInput(VideoStreamTypeManaged streamType, VideoCaptureOrdinalManaged videoInput);

        // 应用工作者：对于XYLink协议，采集端的XYLink模式可以设置为自动匹配相关协议
        void SetXYLinkVGA_DVIFormat(VideoCaptureOrdinalManaged videoInput, XYLinkVGAFormatManaged fmt);

        // 应用工作者：用于屏蔽结构化光输入插入式输出的黑图情况，会在视频输出上粘上一张预留的有黑屏字样的图片
        void ShowLocalPreviewMuteIcon(VideoCaptureOrdinalManaged ordinal, bool bShowMuteIcon);

        void SetCameraCapabilityLimit(VideoCaptureOrdinalManaged ordinal, VideoCaptureCapabilityManaged cap);

        VideoCaptureCapabilityManaged GetMaxCameraCapability(VideoCaptureOrdinalManaged ordinal);

        //设置摄像头（主摄像头）采集延时
        void SetVideoCaptureLatency(VideoCaptureOrdinalManaged ordinal, int latency);

        // 获取默认/选中输出设备端音量 ok 
        float GetSpeakerEndpointVolumeScaler();
        // 设置默认/选中输出设备端音量
        void SetSpeakerEndpointVolumeScaler(float level);

        // 获取默认/选中麦克设备端音量 ok
        float GetMicEndpointVolumeScaler();

        // 设置默认/选中麦克设备端音量
        void SetMicEndpointVolumeScaler(float level);

        // 获取会议音量
        void SetSpeakerVolume(int volume);

        //设置会议音量静音
        void SetSpeakerMute(bool bMute);

        //设置麦克静音 ，会话音频静音时内部调Sysmute
        void SetMute(int callIndex, bool bMute, MediaMuteTypeManaged type = MediaMuteTypeManaged.MEDIA_MUTE_AUDIO);

        // 只设置麦克静音
        void SetMicMute(int callIndex, bool bMute);

        /// <summary>
        /// 麦克静音 
        /// 注：这种方法收傻不收聋
        /// </summary>
        void SetSysMicMute(bool bMute);

        /// <summary>
        /// 对本地扬声器音量的读取 ok
        /// </summary>
        int GetSpeakerVolume();

        /// <summary>
        /// 获取当前送到扬声器的能量值
        /// </summary>
        int GetMicOutEnergy();

        /// <summary>
        /// 获取共享数据源的声音峰值
        /// </summary>
        float GetCapturePeakMeter(AudioEndpointOrdinalManaged ordinal);

        /// <summary>
        /// 获取本地多媒体文件在扬声器中的声音峰值
        /// </summary>
        float GetRenderPeakMeter();

        /// <summary>
        /// 开始抓取音频数据
        /// </summary>
        /// 开始抓取音频数据
        /// path        抓取音频数据的保存路径，必须是绝对路径
        /// capacityInMB    期望抓包数据的大小，SDK会保证此最大值，但不代表会全写满到这么大
        void enableAEDumper(string path, uint capacityInMB);

        /// <summary>
        /// 取消抓取音频数据， 并释放资源 
        /// </summary>
        void disableAEDumper();

        /// <summary>
        /// 写入标识
        /// </summary>
        void markAEDumper();

        /// <summary>
        /// 设置指定屏幕区域的相对位置x，y和左上角相对应的尺寸信息w和h（x, y, w, h是以Pixel像素点为单位 ok
        /// </summary>
        void setSeleteScreenRect(Rectangle rect);

        /// <summary>
        /// 区分音视频采集设备 v音频，MEDIA_DEV_TYPE_MIC 视频，从第三方窗口共享，MEDIA_DEV_TYPE_DISPLAY
        /// 输入参数：
        /// t - 设备类型，用以区分音视频采集设备，MEDIA_DEV_TYPE_MIC查询麦克风信息，MEDIA_DEV_TYPE_CAMERA查询摄像头
        ///      返回：WinXYSDK::MediaDevInfoManaged 设备显示名称
        /// （从第三方窗口共享请参考GetDisplayDevList）
        /// </summary>
        MediaDevInfoManaged[] GetMediaDevList(MediaDevTypeManaged t);

        // 选择音频输入，音频输出， 音频容量名设备
        void ChooseMediaDev(ChooseDevParamManaged chooseDevParams);


        /// <summary>
        /// 获取第三方窗口列表,根据返回的结构体中的uuid判断是否为屏幕共享
        /// 输入参数：
        /// 输出参数：
        /// WinXYSDK::DispDevInfoManaged - 窗口列表
        /// </summary>
        DisplayDevInfoManaged[] GetDisplayDevList();

        /// <summary>
        /// 设置windows下系统代理服务器，用以保证SDK获取代理信息成功， 该接口调用前，需要先先使用开发包提供的DumpAuthInfo.exe工具，
        /// 将代理信息抓取得到并保存至工程文件夹下。注意：这个导出的工具需要和SDK一起打包！
        /// 输入参数：
        /// host- 代理服务器地址以及端口形如
        ///   "http=127.0.0.1:2096;https=127.0.0.1:2097;socks=127.0.0.1:1080"
        ///   "socks=127.0.0.1:1080"
        ///   "127.0.0.1:1080"
        /// port - 代理服务器端口
        /// recvBuffSize - 代理服务器返回数据buf长度（1KB）
        /// </summary>
        void setWebProxy(string host, int port, int recvBuffSize = 1024);

        //媒体透传代理设置
        void setMediaProxy(string host, int port);


        //设置最大分辨率
        void setAppVideoParam(AppVideoParam param);

        /// <summary>
        /// 开始远程白板操作
        /// </summary>
        void startDrawing(String color, int width, List<System.Windows.Point> pointList);

        /// <summary>
        /// 继续远程白板操作
        /// </summary>
        void continueDrawing(List<System.Windows.Point> pointList, bool isComplete);

        /// <summary>
        /// 清除远程白板操作
        /// </summary>
        void clearWhiteboard();

        /*--------------本地服务上报接口----------------*/
        //上报客户端是否在线
        void accessServerConnect(Uri url = null);
        //断开上报客户端服务
        void accessServerDisconnect();
        //更新自动上传的地址
        void logMgrUpdateLogServer();

        //告诉sdk使用外部数据
        void EnabelExternalMediaInput(bool externalPeopleVideo, bool externalPeopleAudio, bool externalContentVideo, bool externalContentAudio);

        //发送外部数据
        bool InputExternalVideoData(ExternalVideoData videoData);

        //发送外部数据
        bool InputExternalAudioData(ExternalAudioData audioData);

        //通过数据源获取截屏
         byte[] TakePictureBySourceId(String datasourceId);

        //发送批注数据
        void updateAnnotation(AnnotationStateInfoManaged info, bool mIsOpenBySelf);

        //开始批注
        void startAnnotationDrawing(String color, int width, List<System.Windows.Point> pointList, string cid="");

        //继续批注
        void continueAnnotationDrawing(List<System.Windows.Point> pointList, bool isComplete, string cid = "");


        //告诉sdk批注已经接受
        void notifyAnnotationRecved(string cid);

        /// <summary>
        ///设置是否在开始批注时，清空远遥
        /// @param clear 是否
        /// </summary>
        void SetStartAnnotationWithClear(bool clear);

        //清除批注
        void clearAnnotation();
        /// <summary>
        /// 获取第三方登录平台 配置URL4
        /// </summary>
        void restGetThirdPlatform();

        /// <summary>
        /// 第三方登录
        /// </summary>
        /// <param name="type">1微信 2微信企业版</param>
        /// <param name="code">第三方code</param>
        /// <param name="personid">第三方openid或userId)</param>
        void restThirdLogin(string type, string code, string personid);

        //获取我的历史记录
        void restGetCallHistory();


		//设置白板文件的URL前缀
		void setWhiteBordUrlPrefix(string prefix);

		//获取云会议列表信息
		void getCloudMeetingList(int uid = -1);

		/// <summary>
		/// 获取点播文件夹信息
		/// </summary>
		void restGetVodFolderInfo();


		//扫描登陆二维码
		void getLoginQRInfo();


		//查询登陆二维码状态
		void getLoginQRcodeStatus();


		//登陆
		void QRLogin();

		//读取数据库保存的二维数据
		String dbGetQRloginConfig();

		//保存二维码登陆信息
		void updateQRloginConfig(DBQRloginConfig config);

		
		//获取会议预约信息
		void getmeetingSchduler(double starttime);

        void dbUpdateEnterpriseDomain(DBEnterpriseDomain domain);

        DBEnterpriseDomain getEnterpriseDomain();

        void getLdapEnterpriseDomain(String emailOrDomain);

        //保存入会提示音
        void dbUpdateEnteringTone(Boolean flag);

        Boolean getEnteringTone();

		//匿名用户获取验证码
        void restAnonymousVerficationCode(string cellphone);

        //匿名用户验证码登陆
        void restVerifyCodeLogin(string cellphone, string verifyCode, string displayname);

        Boolean getUserFirstExperience(string userID);

        //添加记录用户首次登录
        void AddUserFirstExperience(string userID);

        //将数据缓存出来
        void RestRegisterAndLoginSetInfo(string mAnonymousNewUserDisplayname, string mAnonymousNewUserPassword, string AnonymousName);


        /// <summary>
        /// 获取用户自动登陆信息
        /// </summary>
        UserLoginAutoInfo getUserAutoLoginInfo( string username, string pwd);

        /// <summary>
        /// 更新用户自动登陆信息
        /// </summary>
        void updateOrAddUserAutoLoginInfo(string username, string pwd, DateTime startTime, string loginResponseInfo);

        /// <summary>
        /// 删除所有自动登陆信息
        /// </summary>
        void DelteAllUserLoginAutoInfo();


		void restGetZoneDomain(Action action, Dictionary<string, object> paramMap);

		//消除回声：当前正在播放的人；
		void onCurrentSpeakers(IList<SpeakersInfoPutManaged> speakersList);

        //update configuration from v5
        void updateConfig();

        //update Pvtx camera
        void UpdatePvtxCapture(string capture);

        //啸叫检测到回调
        void onHowlingDetected(bool detected);
	}


}
