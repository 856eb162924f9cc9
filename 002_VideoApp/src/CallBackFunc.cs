namespace VideoApp
{
    /// <summary>
    /// 所有SDK回调方法类型
    /// </summary>
    public enum CallBackFunc
    {
        /// <summary>
        /// SDK异常时回调，一般用于提示和打印sdk错误信息，开发者可以通过此回调方法可追踪所有的异常。
        /// </summary>
        OnSDKError,

        /// <summary>
        /// 登录状态 回调方法
        /// </summary>
        OnLoginState,

        /// <summary>
        /// 呼叫状态回调
        /// </summary>
        OnCallState,

        /// <summary>
        /// 呼叫增加与会者回调
        /// </summary>
        OnAddCalleeSate,

        /// <summary>
        /// 所有视频流信息回调，聊天室信息回调方法
        /// </summary>
        OnVideoStreams,

        /// <summary>
        /// 设备事件回调
        /// </summary>
        OnDeviceEvent,

        /// <summary>
        /// 视频输入状态回调
        /// </summary>
        OnVideoInputLockedState,

        /// <summary>
        /// 收到呼入回调
        /// </summary>
        OnIncomingCall,

        /// <summary>
        /// 内容共享状态回调
        /// </summary>
        OnContentState,

        /// <summary>
        /// 会议主持人权限变化回调
        /// </summary>
        OnConfManagmentState,

        /// <summary>
        /// 花名册状态回调
        /// </summary>
        OnRosterInfo,

        /// <summary>
        /// 麦克风CHIP状态回调
        /// </summary>
        OnMicArrayBestMicChanged,

        /// <summary>
        /// 网络拓扑检测完成回调
        /// </summary>
        OnNetworkTopologyDetectionFinished,

        /// <summary>
        /// 音频数据回调，用于自动增益，通常来说并不需要回调出来，设备会自动增益。
        /// </summary>
        onMicDataByAEReady,

        /// <summary>
        /// 网络状态数据回调
        /// </summary>
        OnNetworkIndicatorLevel,

        /// <summary>
        /// 网络状态回调
        /// </summary>
        OnNetworkStateChanged,

        /// <summary>
        /// 语音识别结果回调
        /// </summary>
        OnCaptionNotify,

        /// <summary>
        /// 远程前端布局回调
        /// </summary>
        OnSurveillanceLayoutInfoChanged,

        /// <summary>
        /// 日志上传结果回调
        /// </summary>
        OnLogUploadResult,

        /// <summary>
        /// 日志上传进度
        /// </summary>
        OnLogUploadProgress,

        /// <summary>
        /// 现实扬声器ID变化回调
        /// </summary>
        OnCurrentSpeakers,

        /// <summary>
        /// 呼叫记录回调(组网专用)
        /// </summary>
        onCallHistoryInfo,

        /// <summary>
        /// 会议录制通知回调
        /// </summary>
        onRecordingStateNotification,

        /// <summary>
        /// 高拍仪状态变化
        /// </summary>
        onWhiteboardStateChanged,

        /// <summary>
        /// 高拍仪和高拍仪服务器网络连接状态变化
        /// </summary>
        onWhiteboardServerConnChanged,

        /// <summary>
        /// 高拍仪焦点模式 打开
        /// </summary>
        onWhiteboardOpened,

        /// <summary>
        /// 高拍仪焦点模式 关闭
        /// </summary>
        onWhiteboardClosed,

        /// <summary>
        /// 收到画线信息
        /// </summary>
        onWhiteboardLineDrawed,

        /// <summary>
        /// 擦除所有线
        /// </summary>
        onWhiteboardAllLinesCleared,

        /// <summary>
        /// 主会场举手通知
        /// </summary>
        OnAccessServerHandDownNotify,

        /// <summary>
        /// 会议暂坡状态
        /// </summary>
        OnHoldMedia,

        /// <summary>
        /// 进出会场会议提醒通知
        /// </summary>
        OnInOutReminder,

        /// <summary>
        /// 监视会议静音状态
        /// </summary>
        OnMonitorHideModeAudioMute
    }
}
