/*
 * Connects the UI to the lower layers: the signalling and audio engine in mXYSDK, the native media
 * object that owns capture devices and renderers, the REST client and its provision, the push,
 * whiteboard and annotation socket managers, the log uploader and a local database. The
 * constructor builds and wires these in a fixed order, and most public methods forward one call to
 * one of them. The engine and media objects call back into this same instance, which adjusts
 * native media or shared fields and then notifies the UI observer. Changes to the REST provision
 * reach the engine only when updateConfig serializes the provision and passes it to setConfig.
 */
using System.Security.AccessControl;
using System.Collections.Generic;
using System.Text;
using System;

using WinXYSDK;

namespace VellaLix.Service
{
    /// <summary>
    /// Implements the UI-facing service interface and both native callback interfaces, so the
    /// constructor hands this same instance to the engine and to native media as their callback
    /// target. Engine events therefore arrive here first and are relayed to mUIObserver, sometimes
    /// after local work.
    /// </summary>
    internal class NemoServiceImpl : INemoService, WinXYSDK.IWinXYSDKCallbacks, WinXYSDK.INativeMediaCallbacks
    {
        /// <summary>
        /// Created before the log, whiteboard, annotation and access managers because each of them
        /// takes it in its constructor. It also owns the provision object that restGetProvision
        /// exposes and that updateConfig serializes for the engine.
        /// </summary>
        private VellaLix.Module.RestAPI.RestAPI mRestAPI;
        /// <summary>
        /// Push-server connection. Outgoing call signalling from onCallMsgSendRequest is sent
        /// through it; accessServerConnect and the ended-call branch of onCallStateUpdated
        /// reconnect it, and several logout methods disconnect it.
        /// </summary>
        private VellaLix.Module.WebSocket.AccessMgr mAccessMgr;
        private WinXYSDK.WinXYSDK mXYSDK;
        /// <summary>
        /// Log uploader; the two room login methods write the device model into its public
        /// mDeviceType field after the REST login is issued.
        /// </summary>
        private VellaLix.Module.Log.LogUploader mLogMgr;
        private WinXYSDK.NativeMedia mNativeMedia;
        /// <summary>
        /// Either a fake store for APPSDK clients or a database under appDataPath; every
        /// db-prefixed method forwards here without extra checks.
        /// </summary>
        private VellaLix.Module.DataCenter.IDatabaseMgr mDbMgr;
        private INemoServiceObserver mUIObserver;
        private VellaLix.Module.WebSocket.WhiteboardMgr mWhiteboardMgr;
        private VellaLix.Module.WebSocket.AnnotationMgr mAnnotationMgr;
        /// <summary>
        /// Audio feature bit mask shared by setAudioFeatures, enableAGC, enbaleEchoSuppressDT and
        /// setAudioInitDelay. Each of them changes this field and then pushes the whole mask, so
        /// every push carries the bits set by the others. EnabelExternalMediaInput pushes its own
        /// mask without storing it here.
        /// </summary>
        private UInt32 mAudioFeatures = 0;
        /// <summary>
        /// Initial-delay value sent with every audio feature push; it stays 0 until
        /// setAudioInitDelay stores a new one.
        /// </summary>
        private Int32 mAudioInitDelay = 0;
        /// <summary>
        /// Filled once in the constructor from the engine and used to ask the REST client for the
        /// push server address when no external address has been given.
        /// </summary>
        private string mSigVersion = "";
        /// <summary>
        /// Address last passed to accessServerConnect, kept so a reconnect after a call ends uses
        /// the same server; null means the address derived from the REST client and mSigVersion.
        /// </summary>
        private Uri mExternalWSUrl = null;
        /// <summary>
        /// Audio configuration JSON last received through setDeviceConfig; SetAudioConfig reads it
        /// each time it runs, and it stays empty until a non-empty value arrives.
        /// </summary>
        private string mAudioConfig = string.Empty;
        private static log4net.ILog mLogger = log4net.LogManager.GetLogger(typeof(NemoServiceImpl).Name);
        /// <summary>
        /// Set by ChooseMediaDev when the chosen audio capture device id contains a fixed
        /// substring; while true, SetAudioConfig overrides five fields of the audio configuration
        /// before sending it.
        /// </summary>
        private bool mIsAoniAudioCapture = false;
        /// <summary>
        /// Overwritten in the constructor with the caller's client type; many methods branch on it,
        /// most often on BRUCE and APPSDK.
        /// </summary>
        private VellaLix.Service.Types.WinDeviceType mWinDeviceType = VellaLix.Service.Types.WinDeviceType.PC_CLIENT;

        /// <summary>
        /// Holds -1 until startCall generates an index or onCallStateUpdated reports a call in the
        /// calling state; both paths overwrite it.
        /// </summary>
        private int mCallIndex = -1;
        /// <summary>
        /// True from startWhiteboard until stopWhiteboard, so that onWhiteboardStateChanged can
        /// tell the whiteboard manager whether this side opened the board.
        /// </summary>
        private bool mWhiteboardOpenBySelf = false;

        /// <summary>
        /// Ordinal of the camera that feeds the people stream; SelectVideoInput updates it, and
        /// UpdatePeopleVideoMaxCapture reads it to size the provision's capture limits.
        /// </summary>
        WinXYSDK.VideoCaptureOrdinalManaged mPeopleCameraOrdinal = WinXYSDK.VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA;
        /// <summary>
        /// maxRecvVideoStreams of zero or less keeps the provision's own receive limit, useHwCodec
        /// only matters when hardware encoding is available, and forceBaseRender is passed straight
        /// to the native media startup.
        /// </summary>
        public NemoServiceImpl(INemoServiceObserver nemoObServer,
            string appDataPath,
            bool bDevEnv,
            VellaLix.Service.Types.WinDeviceType winClientType,
            int maxRecvVideoStreams = 0,
            bool useHwCodec = true,
            bool forceBaseRender = false)
        {
            // Set before any module is created, since the REST layer reads this global flag; a
            // true bDevEnv selects the non-production environment.
            VellaLix.Module.RestAPI.GlobalDefs.IsProductionEnv = !bDevEnv;
            mWinDeviceType = winClientType;
            mUIObserver = nemoObServer;
            // APPSDK clients get a fake database, so db-prefixed calls in that mode do not touch
            // files under appDataPath.
            if (VellaLix.Service.Types.WinDeviceType.APPSDK == winClientType)
            {
                mDbMgr = new VellaLix.Module.DataCenter.FakeDatabase();
            }
            else
            {
                mDbMgr = new VellaLix.Module.DataCenter.DatabaseMgr(mUIObserver, appDataPath);
            }
            /// 必须在httpmgr初始化之前设置证书回调
            VellaLix.Utils.Common.HttpConnector.initServerAuthCallback();

            // The REST client must exist before the next four managers, which all take it as a
            // constructor argument; the access manager also takes the log uploader, so the
            // uploader is built first.
            mRestAPI = new VellaLix.Module.RestAPI.RestAPI(mUIObserver, mDbMgr, winClientType);

            mLogMgr = new VellaLix.Module.Log.LogUploader(mRestAPI, mUIObserver, appDataPath, winClientType);
            // The whiteboard manager receives an empty string as its last argument;
            // setWhiteBordUrlPrefix can change its host prefix later.
            mWhiteboardMgr = new VellaLix.Module.WebSocket.WhiteboardMgr(mRestAPI, mUIObserver, winClientType, "");
            mAnnotationMgr = new VellaLix.Module.WebSocket.AnnotationMgr(mRestAPI, mUIObserver, winClientType);
            mAccessMgr = new VellaLix.Module.WebSocket.AccessMgr(mRestAPI, mLogMgr, mDbMgr, mUIObserver, winClientType);

            // Parameter block for creating the engine; every field is filled before the
            // constructor call, after which these values are fixed for the engine's lifetime.
            WinXYSDK.WinXYSDKParamManaged param = new WinXYSDK.WinXYSDKParamManaged();
            if (winClientType == VellaLix.Service.Types.WinDeviceType.APPSDK)
            {
                // APPSDK writes engine logs straight into appDataPath; other client types use its
                // "log" subfolder, for example C:\data becomes C:\data\log.
                param.logpath = appDataPath;
            }
            else
            {
                param.logpath = appDataPath + "\\log";
            }

            param.logLevel = 3;
            // Maps client type to the engine's system type: BRUCE to SDA, APPSDK to APPSDK, and
            // every other type to the desktop client. The same value is later cast back and handed
            // to native media startup.
            switch (winClientType)
            {
                case VellaLix.Service.Types.WinDeviceType.BRUCE:
                    param.sysType = (int)WinXYSDK.SoftSysTypeManaged.SYSTYPE_SDA;
                    break;
                case VellaLix.Service.Types.WinDeviceType.APPSDK:
                    param.sysType = (int)WinXYSDK.SoftSysTypeManaged.SYSTYPE_APPSDK;
                    break;
                default:
                    param.sysType = (int)WinXYSDK.SoftSysTypeManaged.SYSTYPE_DESKCLIENT;
                    break;
            }
            // Only the dispatcher client reports its own machine type; all other types report
            // "PC".
            if (winClientType == VellaLix.Service.Types.WinDeviceType.DISPATCHER_CLIENT)
            {
                param.nemoMachineType = "WinDispatcherClient";
            }
            else
            {
                param.nemoMachineType = "PC";
            }

            // Fixed identity strings; only the OS version comes from the running system.
            param.deviceModel = "PC";
            param.osVersion = System.Environment.OSVersion.VersionString;
            param.swVersion = "1";
            param.hwVersion = "PC";

            param.mpDebugFodler = appDataPath;    // dmp
            param.mpDebugMask = 0x00;
            param.recordingStorageFolder = ".";   // NNR/NMR
            param.sdkFolder = ".";

            // The engine is created with this instance as its callback target and the shared SDK
            // log sink. Every mXYSDK call below depends on this line having run.
            mXYSDK = new WinXYSDK.WinXYSDK(param, this, Utils.Common.SdkLog.log);

            // Cached so accessServerConnect and the reconnect in onCallStateUpdated can request
            // the push server address without querying the engine again.
            mSigVersion = mXYSDK.getSigVersion();
            // Initial capability switches: content off, audio loopback on, dual stream on.
            // setDualStreamSupport can change the last one later.
            mXYSDK.setContentSupport(false);
            mXYSDK.setAudioLpbSupported(true);
            mXYSDK.setDualStreamSupport(true);
            if (winClientType == VellaLix.Service.Types.WinDeviceType.APPSDK)
            {
                // Only APPSDK turns peak metering on at startup; setAudioPeakMeterEnabled can
                // toggle it for any client type afterwards.
                mXYSDK.setAudioPeakMeterEnabled(true);
            }
            // The engine reads its audio configuration from appDataPath; BRUCE additionally gets a
            // fixed logging folder on the next branch.
            mXYSDK.setAudioConfigPath(appDataPath);
            if (VellaLix.Service.Types.WinDeviceType.BRUCE == winClientType)
            {
                mXYSDK.setAELoggingFolder("d:\\");
            }
            // Seeds mAudioFeatures for this client type and pushes it; this needs the engine
            // created above and mWinDeviceType already set.
            setAudioFeatures();

            // Native media is obtained here and, like the engine, receives this instance as its
            // callback target in Startup below.
            mNativeMedia = NativeMedia.GetInstance();
            // Clamps the requested receive stream count before storing it in the provision, for
            // example 80 becomes 55 and 12 stays 12. Startup below reads the value back from the
            // provision, so this must happen first.
            if (maxRecvVideoStreams > 0)
            {
                if (maxRecvVideoStreams > 55)
                {
                    maxRecvVideoStreams = 55;
                }
                mRestAPI.getProvision().maxRecvVideo = maxRecvVideoStreams;
            }
            // Hardware encoding is used only when native media reports the hardware codec
            // available and the caller allowed it; false in either gives software encoding.
            bool hwEncoding = mNativeMedia.IsIntelMediaSDKAvailable() && useHwCodec;
            mLogger.Info(string.Format("hwEncoding: {0}, useHwCodec: {1}", hwEncoding, useHwCodec));
            IconDataManaged iconData = null;
            // Starts native media with the receive limit from the provision, the encoding choice
            // and the system type chosen above. The render pool and VA pool read next come from
            // native media after this call.
            mNativeMedia.Startup(this, true, mRestAPI.getProvision().maxRecvVideo, hwEncoding, iconData, (WinXYSDK.SoftSysTypeManaged)param.sysType, forceBaseRender);

            if (iconData != null && iconData.data != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(iconData.data);
            }

            // Each render handle from native media becomes one layout resource, so the pool size
            // sets how many video views the engine can lay out; for example, a pool of nine
            // handles yields nine resources with matching viewIds in the same order.
            WinXYSDK.LayoutModeManaged layoutMode = WinXYSDK.LayoutModeManaged.LAYOUT_MODE_GALLERY_CUSTOM;
            IntPtr[] renderPool = mNativeMedia.GetRenderPool();
            WinXYSDK.UILayoutResourceManaged[] uiResources = new UILayoutResourceManaged[renderPool.Length];

            for (int i = 0; i < renderPool.Length; i++)
            {
                var uiResource = new UILayoutResourceManaged();
                uiResource.viewId = renderPool[i];
                uiResources[i] = uiResource;
            }

            mXYSDK.setLayoutConfig(layoutMode, uiResources);

            //Telepresence
            if (VellaLix.Service.Types.WinDeviceType.BRUCE == winClientType)
            {
                // Only BRUCE gives the engine a render target for the extra stream, matching the
                // getVideoElement4ExStream element.
                mXYSDK.setExStreamUIResource(mNativeMedia.GetExStreamRender());
            }

            // for VA
            IntPtr[] vaPool = mNativeMedia.GetVAProcessorPool();
            // A null VA pool means no processors are passed to the encoder; an empty array is
            // still passed on.
            if (vaPool != null)
            {
                mXYSDK.setVAProcessor4Encoder(vaPool);
            }

            // Selects the hardware codec framework in the engine only when hwEncoding was enabled
            // above; otherwise the engine keeps its default.
            if (hwEncoding)
            {
                mXYSDK.setVideoCodecFramework(HWCodecFrameworkManaged.HW_CODEC_FRAMEWORK_INTEL_MSDK);
            }
        }

        ~NemoServiceImpl()
        {
        }

        #region sdk音频配置设置
        public void setAudioMusicMode(bool musicModeEnabled)
        {
            mXYSDK.setAudioMusicMode(musicModeEnabled);
        }

        private void enableAEStreamAliNew(bool enable)
        {

        }

        /// <summary>
        /// Stores the delay and resends the current feature mask with it as the third argument, for
        /// example delay 40 with mask 0x3CE sends (1, 0x3CE, 40).
        /// </summary>
        public void setAudioInitDelay(int delay)
        {
            /// ae init delay
            mAudioInitDelay = delay;
            mXYSDK.setAudioFeatures(1, mAudioFeatures, (uint)mAudioInitDelay);
        }

        /// <summary>
        /// Sets or clears bit 0x2 of the shared mask and pushes the whole mask with the current
        /// delay, so the other bits are kept.
        /// </summary>
        public void enableAGC(bool enable)
        {
            /// AGC
            if (enable)
            {
                // For example 0x3CC becomes 0x3CE; calling again with true leaves the mask
                // unchanged.
                mAudioFeatures |= 0x2u;
            }
            else
            {
                // For example 0x3CE becomes 0x3CC; with the bit already clear this has no effect.
                mAudioFeatures &= ~0x2u;
            }

            mXYSDK.setAudioFeatures(1, mAudioFeatures, (uint)mAudioInitDelay);
        }

        /// <summary>
        /// Sets or clears bit 0x10000 of the shared mask and pushes it, for example 0x3CE becomes
        /// 0x103CE when enabled.
        /// </summary>
        public void enbaleEchoSuppressDT(bool enable)
        {
            if (enable)
            {
                mAudioFeatures |= 0x10000u;
            }
            else
            {
                mAudioFeatures &= ~0x10000u;
            }

            mXYSDK.setAudioFeatures(1, mAudioFeatures, (uint)mAudioInitDelay);
        }

        public void setMicDataByAEEnabled(bool enabled)
        {
            mXYSDK.setMicDataByAEEnabled(enabled);
        }

        public void enableNeedSpeakers(bool enabled)
        {
            mXYSDK.enableNeedSpeakers(enabled);
        }

        /// <summary>
        /// The list is copied into an array for the engine; isContent selects the content audio
        /// path instead of the people path.
        /// </summary>
        public void setAudioDeviceSources(System.Collections.Generic.List<WinXYSDK.AudioDeviceSourceManaged> devSource, bool isContent)
        {
            mXYSDK.setAudioDeviceSources(devSource.ToArray(), isContent);
        }

        /// <summary>
        /// Chooses the starting mask by client type, overwriting whatever bits were set before, and
        /// pushes it as module 1 with the current init delay.
        /// </summary>
        private void setAudioFeatures()
        {
            if (mWinDeviceType == VellaLix.Service.Types.WinDeviceType.BRUCE)
            {
                mAudioFeatures = 0x74E;
            }
            else
            {
                mAudioFeatures = 0x3CE;
            }

            mXYSDK.setAudioFeatures(1, mAudioFeatures, (uint)mAudioInitDelay);
        }

        public void setMicFixedGain(Int32 gain)
        {
            // Clamps gain to the range -20..20 before passing it on, for example 35 becomes 20,
            // -30 becomes -20 and 7 stays 7.
            gain = gain > 20 ? 20 : gain < -20 ? -20 : gain;
            mXYSDK.setMicFixedGain(gain);
        }

        /// <summary>
        /// ---UI--- BM上有接多阵列mic阵列，开启该功能，会导致mic输出声音特别小，暂时UI不开启，后续mic阵列的波束形成，根部本身就会有音量处理
        /// </summary>
        /// <param name="isEnable"></param>
        void enableBestMicSelect(bool isEnable)
        {
            mLogger.Info("---UI--- isEnable: " + isEnable);
            // Disabled selects no array processing; enabled selects best-microphone selection.
            // Both pass -1 as the mode parameter. setDeviceConfig calls this only for non-BRUCE
            // clients.
            var processingMode = WinXYSDK.MicArrayProcessManaged.MIC_ARRAY_PROCESS_NONE;
            var param = -1;
            if (isEnable)
            {
                processingMode = WinXYSDK.MicArrayProcessManaged.MIC_ARRAY_PROCESS_BEST_MICROPHONE_SELECTION;
            }
            mXYSDK.setMicArrayProcess(processingMode, param);
        }

        /// <summary>
        /// Public variant that passes the caller's mode and parameter unchanged, unlike
        /// enableBestMicSelect, which fixes the parameter to -1.
        /// </summary>
        public void setMicArrayProcess(WinXYSDK.MicArrayProcessManaged processingMode, Int32 param)
        {
            mXYSDK.setMicArrayProcess(processingMode, param);
        }

        /// <summary>
        /// setDeviceConfig calls this with 1 for BRUCE clients in place of best-microphone
        /// selection.
        /// </summary>
        public void setFilterBankDelayMode(uint mode)
        {
            mXYSDK.setFilterBankDelayMode(mode);
        }
        #endregion

        #region camera
        /// <summary>
        /// The five ref arguments are filled by native media with the property's limits and whether
        /// automatic mode is supported; the bool result reports whether the query succeeded.
        /// </summary>
        public bool cameraControl_GetRange(WinXYSDK.VideoCaptureOrdinalManaged ordinal, WinXYSDK.CameraControlProperty camCtrlProperty,
            ref Int32 minVal, ref Int32 maxVal, ref Int32 step, ref Int32 defaultVal, ref bool supportAuto)
        {
            return mNativeMedia.CameraControl_GetRange(
                ordinal, camCtrlProperty,
                ref  minVal, ref   maxVal, ref   step, ref   defaultVal, ref   supportAuto);
        }

        public bool cameraControl_GetValue(WinXYSDK.VideoCaptureOrdinalManaged ordinal,
           WinXYSDK.CameraControlProperty camCtrlProperty, ref Int32 val, ref bool isAuto)
        {
            // val and isAuto are filled with the current setting when the call returns true.
            return mNativeMedia.CameraControl_GetValue(ordinal, camCtrlProperty, ref val, ref isAuto);
        }

        public bool cameraControl_SetValue(WinXYSDK.VideoCaptureOrdinalManaged ordinal,
          WinXYSDK.CameraControlProperty camCtrlProperty, Int32 val, bool isAuto)
        {
            // isAuto asks the device to control the property itself, in which case val may be
            // ignored by the device.
            return mNativeMedia.CameraControl_SetValue(ordinal, camCtrlProperty, val, isAuto);
        }

        public void setAudioInDRCParam(Int32 gain)
        {
            mXYSDK.setAudioInDRCParam(gain);
        }

        /// <summary>
        /// Mirror and flip are set together for the given camera; GetFlipping reads both back
        /// through ref arguments.
        /// </summary>
        public bool CameraControl_SetFlipping(WinXYSDK.VideoCaptureOrdinalManaged ordinal, bool bMirror, bool bFlip)
        {
            return mNativeMedia.CameraControl_SetFlipping(ordinal, bMirror, bFlip);
        }

        public bool CameraControl_GetFlipping(WinXYSDK.VideoCaptureOrdinalManaged ordinal, ref bool bMirror, ref bool bFlip)
        {
            return mNativeMedia.CameraControl_GetFlipping(ordinal, ref bMirror, ref bFlip);
        }

        public bool cameraVideoProcAmp_GetRange(WinXYSDK.VideoCaptureOrdinalManaged ordinal, WinXYSDK.VideoProcAmpProperty procAmpProperty,
          ref Int32 minVal, ref Int32 maxVal, ref Int32 step, ref Int32 defaultVal, ref bool supportAuto)
        {
            // Same pattern as cameraControl_GetRange, but for image properties such as those of
            // the video processing amplifier instead of camera control properties.
            return mNativeMedia.CameraVideoProcAmp_GetRange(ordinal,
                procAmpProperty, ref  minVal, ref   maxVal, ref   step, ref   defaultVal, ref   supportAuto);
        }

        public bool cameraVideoProcAmp_GetValue(WinXYSDK.VideoCaptureOrdinalManaged ordinal,
           WinXYSDK.VideoProcAmpProperty procAmpProperty, ref Int32 val, ref bool isAuto)
        {
            return mNativeMedia.CameraVideoProcAmp_GetValue(ordinal, procAmpProperty, ref val, ref isAuto);
        }

        public bool cameraVideoProcAmp_SetValue(WinXYSDK.VideoCaptureOrdinalManaged ordinal,
          WinXYSDK.VideoProcAmpProperty procAmpProperty, Int32 val, bool isAuto)
        {
            return mNativeMedia.CameraVideoProcAmp_SetValue(ordinal, procAmpProperty, val, isAuto);
        }
        #endregion

        #region media dump
        /// <summary>
        /// Starts audio engine dumping into path with a size cap in megabytes; markAEDumper and
        /// disableAEDumper act on the same dumper.
        /// </summary>
        public void enableAEDumper(string path, uint capacityInMB)
        {
            mXYSDK.enableAEDumper(path, capacityInMB);
        }

        public void disableAEDumper()
        {
            mXYSDK.disableAEDumper();
        }

        public void markAEDumper()
        {
            mXYSDK.markAEDumper();
        }

        public void setMediaDumpMask(uint dumpMask)
        {
            mXYSDK.setMediaDumpMask(dumpMask);
        }
        #endregion

        #region native media
        public void SetVideoMute(int callIndex, bool bMute)
        {
            mLogger.Info("---UI--- SetVideoMute bMute is : " + bMute);
            // Mutes video capture for the given call through the engine, not the local camera
            // device; the camera keeps running.
            mXYSDK.mute(callIndex, WinXYSDK.MediaMuteTypeManaged.MEDIAMUTE_TYPE_VIDEO_CAPTURE, bMute);
            
        }

        /// <summary>
        /// useDshow, rgbFormat and skipFrameCnt are passed through unchanged and are logged with
        /// the ordinal first.
        /// </summary>
        public void StartCamera(WinXYSDK.VideoCaptureOrdinalManaged ordinal, bool useDshow = false, bool rgbFormat = false, int skipFrameCnt = 0)
        {
            mLogger.Info(string.Format("---UI---StartCamera:{0}, useDshow: {1}, rgbFormat:{2}, skipFrameCnt:{3}", 
                ordinal.ToString(), useDshow, rgbFormat, skipFrameCnt));
            mNativeMedia.StartCamera(ordinal, useDshow, rgbFormat, skipFrameCnt);
        }

        public void StopCamera(WinXYSDK.VideoCaptureOrdinalManaged ordinal, bool shutDown = true)
        {
            mLogger.Info(string.Format("---UI---StopCamera:{0}, shutDown: {1}", ordinal.ToString(), shutDown));
            // shutDown defaults to true; passing false asks native media to stop the camera
            // without a full shutdown.
            mNativeMedia.StopCamera(ordinal, shutDown);
        }

        public void SetLocalPreviewFlipping(WinXYSDK.VideoCaptureOrdinalManaged ordinal, bool flipping)
        {
            mNativeMedia.SetLocalPreviewFlipping(ordinal, flipping);
        }

        public void SelectVideoInput(WinXYSDK.VideoStreamTypeManaged streamType, WinXYSDK.VideoCaptureOrdinalManaged videoInput)
        {
            // The input is switched in native media first; for the people stream the ordinal is
            // then recorded and the provision's capture limits are recomputed from that camera.
            mNativeMedia.SelectVideoInput(streamType, videoInput);

            if (streamType == VideoStreamTypeManaged.VIDEO_STREAM_TYPE_PEOPLE)
            {
                mPeopleCameraOrdinal = videoInput;
                UpdatePeopleVideoMaxCapture();
            }
        }

        public void SetXYLinkVGA_DVIFormat(WinXYSDK.VideoCaptureOrdinalManaged videoInput, WinXYSDK.XYLinkVGAFormatManaged fmt)
        {
            mNativeMedia.SetXYLinkVGA_DVIFormat(videoInput, fmt);
        }

        public void SetCameraCapabilityLimit(WinXYSDK.VideoCaptureOrdinalManaged ordinal, WinXYSDK.VideoCaptureCapabilityManaged cap)
        {
            // Limits the capture format native media may choose for the camera; setAppVideoParam
            // calls the same method with fixed sizes.
            mNativeMedia.SetCameraCapabilityLimit(ordinal, cap);
        }

        public WinXYSDK.VideoCaptureCapabilityManaged GetMaxCameraCapability(WinXYSDK.VideoCaptureOrdinalManaged ordinal)
        {
            return mNativeMedia.GetMaxCameraCapability(ordinal);
        }

        public void SetVideoCaptureLatency(WinXYSDK.VideoCaptureOrdinalManaged ordinal, int latency)
        {
            mNativeMedia.SetVideoCaptureLatency(ordinal, latency);
        }

        public void SetVideoPreprocessorParam(WinXYSDK.VideoCaptureOrdinalManaged ordinal, WinXYSDK.VideoPreprocessorNameManaged name, WinXYSDK.VideoPreprocessorParamManaged param)
        {
            mNativeMedia.SetVideoPreprocessorParam(ordinal, name, param);
        }

        public void SetSpeakerVolume(Int32 volume)
        {
            mLogger.Debug("---UI--- SetSpeakerVolume value is : " + volume);
            // Sets the device speaker volume in native media; this is separate from muting a call,
            // which goes through the engine.
            mNativeMedia.SetSpeakerVolume(volume);
        }

        public void SetSpeakerMute(bool bMute)
        {
            mNativeMedia.SetSpeakerMute(bMute);
        }

        /// <summary>
        /// Mutes the system microphone endpoint, unlike SetMicMute, which mutes audio capture
        /// inside a call.
        /// </summary>
        public void SetSysMicMute(bool bMute)
        {
            mNativeMedia.SetMicMute(bMute);
        }

        public void SetMute(int callIndex, bool bMute, WinXYSDK.MediaMuteTypeManaged type)
        {
            mLogger.Debug("---UI--- SetMute mute is : " + bMute + ", type: " + type);
            // Mutes one media type of one call in the engine; SetMicMute and SetVideoMute are
            // fixed-type shortcuts to the same engine call.
            mXYSDK.mute(callIndex, type, bMute);
        }

        public void SetMicMute(Int32 callIndex, bool bMute)
        {
            // Mutes call audio capture, then shows or hides the mute icon on the webcam preview.
            // The icon always goes to the webcam ordinal, even when a different camera feeds the
            // people stream.
            SetMute(callIndex, bMute, WinXYSDK.MediaMuteTypeManaged.MEDIAMUTE_TYPE_AUDIO_CAPTURE);
            ShowLocalPreviewMuteIcon(WinXYSDK.VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA, bMute);
        }

        public void ShowLocalPreviewMuteIcon(WinXYSDK.VideoCaptureOrdinalManaged ordinal, bool bShowMuteIcon)
        {
            mNativeMedia.ShowLocalPreviewMuteIcon(ordinal, bShowMuteIcon);
        }

        public void SetAudioSpeakerPosition(string position)
        {
            mLogger.Debug("---UI--- SetAudioSpeakerPosition position is : " + position);
            mNativeMedia.SetAudioSpeakerPosition(position);
        }

        /// <summary>
        /// The endpoint scaler getters and setters act on the system endpoint volume through native
        /// media.
        /// </summary>
        public float GetSpeakerEndpointVolumeScaler()
        {
            return mNativeMedia.GetSpeakerEndpointVolumeScaler();
        }

        public void SetSpeakerEndpointVolumeScaler(float level)
        {
            mNativeMedia.SetSpeakerEndpointVolumeScaler(level);
        }

        public float GetMicEndpointVolumeScaler()
        {
            return mNativeMedia.GetMicEndpointVolumeScaler();
        }

        public void SetMicEndpointVolumeScaler(float level)
        {
            mNativeMedia.SetMicEndpointVolumeScaler(level);
        }

        public Int32 GetSpeakerVolume()
        {
            return mNativeMedia.GetSpeakerVolume();
        }

        public Int32 GetMicOutEnergy()
        {
            return mNativeMedia.GetMicOutEnergy();
        }

        /// <summary>
        /// Peak meter reads for one capture endpoint or the render side; the constructor enables
        /// peak metering in the engine only for APPSDK.
        /// </summary>
        public float GetCapturePeakMeter(WinXYSDK.AudioEndpointOrdinalManaged ordinal)
        {
            return mNativeMedia.GetCapturePeakMeter(ordinal);
        }

        public float GetRenderPeakMeter()
        {
            return mNativeMedia.GetRenderPeakMeter();
        }

        public WinXYSDK.MediaDevInfoManaged[] GetMediaDevList(WinXYSDK.MediaDevTypeManaged t)
        {
            return mNativeMedia.GetDevList(t);
        }

        /// <summary>
        /// Adds or removes one source key from the render limit set of the people or content path;
        /// the Clear methods below drop the whole set for one path.
        /// </summary>
        public void AudioRenderLimitSourceKey(Int32 sourceKey, bool enable, bool isContent)
        {
            mNativeMedia.AudioRenderLimitSourceKey(sourceKey, enable, isContent);
        }

        public void AudioCaptureLimitSourceKey(Int32 sourceKey, bool enable, bool isContent)
        {
            mNativeMedia.AudioCaptureLimitSourceKey(sourceKey, enable, isContent);
        }

        public void ClearAudioRenderLimitSourceKey(bool isContent)
        {
            mNativeMedia.ClearAudioRenderLimitSourceKey(isContent);
        }

        public void ClearAudioCaptureLimitSourceKey(bool isContent)
        {
            mNativeMedia.ClearAudioCaptureLimitSourceKey(isContent);
        }

        public WinXYSDK.DisplayDevInfoManaged[] GetDisplayDevList()
        {
            var devList = mNativeMedia.GetDisplayDevList();
            // For BRUCE with a device list, the engine is told the screen count capped at two:
            // three displays send 2, one display sends 1, and an empty list sends 0. Other client
            // types only get the list back.
            if (mWinDeviceType == Types.WinDeviceType.BRUCE && devList != null)
            {
                var screenCountCofig = new Types.ScreenCountCofig();
                screenCountCofig.screenNum = devList.Length > 2 ? 2 : devList.Length;
                var screenCountJson = Utils.Common.JsonUtil.toJson(screenCountCofig);
                mLogger.Info("GetDisplayDevList: " + devList.Length + ", screenCountJson: " + screenCountJson);
                mXYSDK.setConfig(screenCountJson);
            }

            return devList;
        }

        public void SetPairDeviceUri(string  uri)
        {
            // A null uri is ignored; otherwise it is wrapped into a one-key JSON object and sent
            // to the engine.
            if (uri == null)
            {
                return;
            }

            mXYSDK.setConfig("{\"deviceParingId\":\"" + uri + "\"}");
        }

        public void SetJsonConfig(string json)
        {
            // Null or empty strings are ignored; anything else is logged and passed to the engine
            // as is.
            if (json != null && json.Length > 0)
            {
                mLogger.Info("SetJsonConfig: " + json);
                mXYSDK.setConfig(json);
            }
        }

        /// <summary>
        /// ChooseMediaDev calls the start methods after choosing an audio device so the new device
        /// is opened right away.
        /// </summary>
        public void StartAudioRender(WinXYSDK.AudioEndpointOrdinalManaged ordinal)
        {
            mNativeMedia.StartAudioRender(ordinal);
        }

        public void StopAudioRender(WinXYSDK.AudioEndpointOrdinalManaged ordinal)
        {
            mNativeMedia.StopAudioRender(ordinal);
        }

        public void StartAudioCapture(WinXYSDK.AudioEndpointOrdinalManaged ordinal)
        {
            mNativeMedia.StartAudioCapture(ordinal);
        }

        public void StopAudioCapture(WinXYSDK.AudioEndpointOrdinalManaged ordinal)
        {
            mNativeMedia.StopAudioCapture(ordinal);
        }

        /// <summary>
        /// Rewrites every people-video send and receive resolution field with the same value, for
        /// example "1280_720". The media configuration is parsed from the provision's JSON, changed
        /// and written back as JSON, then updateConfig passes the provision to the engine.
        /// </summary>
        public void UpdatePvtxCapture(string capture)
        {
            VellaLix.Module.RestAPI.Provision provision = restGetProvision();
            VellaLix.Module.RestAPI.MediaConfigs mediaConfigs = VellaLix.Utils.Common.JsonUtil.toObject<Module.RestAPI.MediaConfigs>(provision.mediaConfig);
            mediaConfigs.pvtxResolution = capture;
            mediaConfigs.pvtxResolution265 = capture;
            mediaConfigs.pvtxResolution265V2 = capture;

            mediaConfigs.pvrxResolution = capture;
            mediaConfigs.pvrxResolution265 = capture;
            mediaConfigs.pvrxResolution265V2 = capture;
            // The provision also keeps the capture limit outside the JSON; it is set too so both
            // agree.
            provision.maxResolutionPvtxCapture = capture;

            provision.mediaConfig = VellaLix.Utils.Common.JsonUtil.toJson(mediaConfigs);
            updateConfig();
        }

        /// <summary>
        /// Refreshes the provision's people capture limit from the largest format the current
        /// people camera offers. When native media returns null nothing changes and updateConfig is
        /// not called.
        /// </summary>
        private void UpdatePeopleVideoMaxCapture()
        {
            VellaLix.Module.RestAPI.Provision provision = restGetProvision();
            WinXYSDK.VideoCaptureCapabilityManaged cap = mNativeMedia.GetMaxCameraCapability(mPeopleCameraOrdinal);
            if (cap != null)
            {
                // The frame rate is fixed at 60 regardless of the camera's reported rate; only
                // width and height come from the capability.
                provision.maxFrameRatePvtxCapture = 60;
                // Width and height are joined with an underscore, for example 1920 by 1080 becomes
                // "1920_1080", the same form UpdatePvtxCapture uses.
                provision.maxResolutionPvtxCapture = cap.width.ToString() + "_" + cap.height.ToString();

                updateConfig();
            }
        }

        /// <summary>
        /// Chooses a device in native media, then reacts by device type: audio devices are started
        /// at once, a new people camera refreshes capture limits, and an audio capture choice also
        /// rebuilds the engine's audio sources and audio configuration.
        /// </summary>
        public void ChooseMediaDev(WinXYSDK.ChooseDevParamManaged chooseDevParams)
        {
            mLogger.Info("---UI--- chooseDevParams devType: " + chooseDevParams.devType + ", symbolicLink: " + chooseDevParams.symbolicLink);
            mNativeMedia.ChooseDev(chooseDevParams);

            if (chooseDevParams.devType == WinXYSDK.MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE)
            {
                StartAudioCapture(chooseDevParams.audioEndpointOrdinal);
            }
            else if (chooseDevParams.devType == WinXYSDK.MediaDevTypeManaged.MEDIADEV_TYPE_AUDIORENDER)
            {
                StartAudioRender(chooseDevParams.audioEndpointOrdinal);
            }

            // Only a video capture choice for the ordinal that feeds the people stream changes the
            // provision's capture limits.
            if (chooseDevParams.devType == WinXYSDK.MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP
                && chooseDevParams.vidCapOrdinal == mPeopleCameraOrdinal)
            {
                UpdatePeopleVideoMaxCapture();
            }

            // The flag is reset before scanning so a previous device's state does not carry over
            // when the new device is not matched.
            if (chooseDevParams.devType == WinXYSDK.MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE)
            {
                //ao-ni摄像机机的需要调整些参数
                mIsAoniAudioCapture = false;
                // The device list is searched for the entry whose symbolic link equals the chosen
                // one; the loop stops at the first match.
                WinXYSDK.MediaDevInfoManaged[] audioCaptureDevices = mNativeMedia.GetDevList(WinXYSDK.MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE);
                foreach (WinXYSDK.MediaDevInfoManaged entry in audioCaptureDevices)
                {
                    if (entry.symbolicLink == chooseDevParams.symbolicLink)
                    {
                        // Non-BRUCE clients register the chosen microphone as the single local
                        // audio source of the people path; BRUCE skips this step.
                        if (mWinDeviceType != VellaLix.Service.Types.WinDeviceType.BRUCE)
                        {
                            // for ARM bruce, it doesn't work
                            System.Collections.Generic.List<WinXYSDK.AudioDeviceSourceManaged> audioDeviceList = new System.Collections.Generic.List<WinXYSDK.AudioDeviceSourceManaged>();
                            audioDeviceList.Add(new WinXYSDK.AudioDeviceSourceManaged() {
                                aeCase = WinXYSDK.AECaseManaged.AE_HOST_TYPE_LOCALSPEAKER, bLocal = true, channelID = -1,
                                decisionType = WinXYSDK.AudioDecTypeManaged.AD_TYPE_SPKDATA_ONLY, deviceId = entry.deviceId,
                                energyThreshold = 0, weight = 1
                            });
                            setAudioDeviceSources(audioDeviceList, false);
                        }

                        // The device id is lowercased before the substring test, so the match
                        // ignores case in the id.
                        if (entry.deviceId.ToLower().IndexOf("vid_05a3&pid_9422") >= 0)
                        {
                            mIsAoniAudioCapture = true;
                        }
                        break;
                    }
                }
                /// update audio config
                SetAudioConfig();
            }
        }

        /// <summary>
        /// Builds the audio configuration sent to the engine from mAudioConfig: empty text gives a
        /// default object, otherwise the text is parsed. Native media's audio effect is switched
        /// off when disableAudioEffect is nonzero or when parsing gives null.
        /// </summary>
        private void SetAudioConfig()
        {
            string strJson = mAudioConfig;
            VellaLix.Module.RestAPI.AudioConfig audioConfig = string.IsNullOrEmpty(strJson) ? new VellaLix.Module.RestAPI.AudioConfig() : VellaLix.Utils.Common.JsonUtil.toObject(strJson, typeof(VellaLix.Module.RestAPI.AudioConfig)) as VellaLix.Module.RestAPI.AudioConfig;
            mNativeMedia.DisableAudioEffect(audioConfig != null ? audioConfig.disableAudioEffect != 0 : true);
            // When the flag is set and the object exists, five fields are replaced and the object
            // is serialized again; otherwise the stored text, possibly empty, is sent unchanged.
            if (mIsAoniAudioCapture && audioConfig != null)
            {
                // For example an empty mAudioConfig with the flag set sends a default object
                // serialized with initDelay 60, echoSuppressLevel 2, streamAlignment 0,
                // spkHistoryLen 320 and initDelayOption 1.
                audioConfig.initDelay = 60;
                audioConfig.echoSuppressLevel = 2;
                audioConfig.streamAlignment = 0;
                audioConfig.spkHistoryLen = 320;
                audioConfig.initDelayOption = 1;

                strJson = VellaLix.Utils.Common.JsonUtil.toJson(audioConfig);
            }
            mXYSDK.setNConsoleAudioConfig(strJson);
        }

        /// <summary>
        /// Returns the UI element native media renders the given data source into; the camera,
        /// media file and extra stream variants below do the same for local sources.
        /// </summary>
        public System.Windows.FrameworkElement getVideoElement(string videoSourceId)
        {
            return mNativeMedia.GetVideoElement(videoSourceId);
        }

        public System.Windows.FrameworkElement getVideoElement4Camera(WinXYSDK.VideoCaptureOrdinalManaged ordinal)
        {
            return mNativeMedia.GetVideoElement4Camera(ordinal);
        }

        public System.Windows.FrameworkElement getVideoElement4MediaFile()
        {
            return mNativeMedia.GetVideoElement4MediaFile();
        }

        public System.Windows.FrameworkElement getVideoElement4ExStream()
        {
            return mNativeMedia.GetVideoElement4ExStream();
        }

        public void EnableMicStatusEstimate(bool enable)
        {
            mNativeMedia.EnableMicStatusEstimate(enable);
        }

        public bool SetDefaultAudioPlaybackDevice(string symbolicLink)
        {
            return mNativeMedia.SetDefaultAudioPlaybackDevice(symbolicLink);
        }

        /// <summary>
        /// isLocal tells native media whether the active content is shared by this side or
        /// received.
        /// </summary>
        public void setActiveContent(bool isLocal)
        {
            mNativeMedia.SetActiveContent(isLocal);
        }

        /// <summary>
        /// Forces layout to the given participant id; requestLayoutInfo asks the engine to report
        /// the current layout again.
        /// </summary>
        public void setLayoutForceTarget(uint partId)
        {
            mXYSDK.setLayoutForceTarget(partId);
        }

        public void requestLayoutInfo()
        {
            mXYSDK.requestLayoutInfo();
        }

        #region new ui api
        /// <summary>
        /// Custom layout mode is switched in the engine, and needRoster asks it to supply roster
        /// data for that mode.
        /// </summary>
        public void toggleCustomLayout(bool enabled, bool needRoster)
        {
            mXYSDK.toggleCustomLayout(enabled, needRoster);
        }

        public void customLayout(WinXYSDK.CustomLayoutInfoManaged layoutInfo)
        {
            mXYSDK.customLayout(layoutInfo);
        }

        public void setManualPollingMode(bool enable)
        {
            mXYSDK.setManualPollingMode(enable);
        }

        /// <summary>
        /// Asks the engine for roster entries from startIndex for length entries; subscribeRoster
        /// copies the device list into an array first.
        /// </summary>
        public void requestRoster(int startIndex, int length)
        {
            mXYSDK.requestRoster(startIndex, length);
        }

        public void subscribeRoster(System.Collections.Generic.List<string> devices)
        {
            mXYSDK.subscribeRoster(devices.ToArray());
        }

        /// <summary>
        /// The caller's statistics object is filled by the engine; getStatisticsInfo below instead
        /// parses a JSON string.
        /// </summary>
        public void getStatistics(WinXYSDK.XYSDKStatisticsManaged sta)
        {
            mXYSDK.getStatistics(sta);
        }

        /// <summary>
        /// Returns null when the engine gives null or an empty string; otherwise the JSON is parsed
        /// into StatisticsInfo and the raw text is logged.
        /// </summary>
        public Types.StatisticsInfo getStatisticsInfo()
        {
            Types.StatisticsInfo statisticsInfo = null;
            string statisticsStr = mXYSDK.getStatisticsInfo();
            if (statisticsStr != null && statisticsStr.Length > 0)
            {
                statisticsInfo = (Types.StatisticsInfo)Utils.Common.JsonUtil.toObject(statisticsStr, typeof(Types.StatisticsInfo));
                mLogger.Info(string.Format("StatisticsInfo:{0}", statisticsStr));
            }

            return statisticsInfo;
        }

        #region FECC
        public void enableLocalFD(bool enabled)
        {
            mXYSDK.enableLocalFD(enabled);
        }
        #endregion
        #endregion

        #region async api
        /// <summary>
        /// beLast is forwarded to the engine unchanged.
        /// </summary>
        public void silenceSign(bool beLast)
        {
            mXYSDK.silenceSign(beLast);
        }

        public void saveDump()
        {
            mXYSDK.saveDump();
        }
        #endregion API
        #endregion

        #region RestAPI
        public void restGetContactPresence(string uris)
        {
            mRestAPI.QueryContactOnline(uris);
        }

        /// <summary>
        /// The two callbacks are handed to the REST client, which invokes one of them on completion
        /// or error.
        /// </summary>
        public void restGetContactZip(string version, string entId, Action<Utils.http.HttpResponse> onResponse, Action<Exception> onError)
        {
            mRestAPI.GetContactZip(version, entId, onResponse, onError);
        }

        public void restAnonymousLogin(string displayName)
        {
            mRestAPI.anonymousLogin(displayName);
        }

        public void restAnonymousCallInfo(string shareCode)
        {
            mRestAPI.anonymousCallInfo(shareCode);
        }

        /// <summary>
        /// The push connection is closed before the anonymous REST logout is sent;
        /// restNemoRoomlogout and restLogout send the logout first.
        /// </summary>
        public void restAnonymousLogout()
        {
            mAccessMgr.disconnect();
            mRestAPI.anonymousLogout();
        }

        /// <summary>
        /// loginRep defaults to null and is passed through unchanged.
        /// </summary>
        public void restLogin(string user, string password, VellaLix.Module.RestAPI.LoginResponse loginRep = null)
        {
            mRestAPI.Login(user, password, loginRep);
        }

        public void restLoginAssistant(string user, string password, VellaLix.Module.RestAPI.LoginAssistantResponse response = null)
        {
            mRestAPI.LoginAssistant(user, password, response);
        }

        public void restLoginAssistantQR(string token)
        {
            mRestAPI.LoginAssistantQR(token);
        }

        public void restGetEduClasses(long userId, string securityKey, DateTime desDt, string devUri)
        {
            mRestAPI.GetEduClasses(userId, securityKey, desDt, devUri);
        }

        public void restGetEduRole(string securityKey, string classConfId, string devUri)
        {
            mRestAPI.GetEduRole(securityKey, classConfId, devUri);
        }

        public void restGetHYCloudRoomNo(string securityKey, string courseId)
        {
            mRestAPI.GetHYCloudRoomNo(securityKey, courseId);
        }

        public void restGetDeviceIpByDN(string deviceNum)
        {
            mRestAPI.GetDeviceIpByDN(deviceNum);
        }

        public void restClearHands(string securityKey, string classConfId, string meetingId)
        {
            mRestAPI.ClearHands(securityKey, classConfId, meetingId);
        }

        public void restVerify(string securityKey, string classConfId, string liveVideoId, string password)
        {
            mRestAPI.Verify(securityKey, classConfId, liveVideoId, password);
        }

        public void restSdkEduLogin(string enterpriseId, string disPlayName, string externalUserId, int deviceType)
        {
            mRestAPI.sdkEduLogin(enterpriseId, disPlayName, externalUserId, deviceType);
        }

        public void restEduBindSdkAccount(string securityKey, string sdkAccount, string userId)
        {
            mRestAPI.EduBindSdkAccount(securityKey, sdkAccount, userId);
        }

        public void restEduCreateLive(string securityKey, string courseItemId, string cloudConfNo)
        {
            mRestAPI.EduCreateLive(securityKey, courseItemId, cloudConfNo);
        }

        public void restEduLiveControl(string securityKey, string courseItemId, string cloudConfNo, bool isStart)
        {
            mRestAPI.EduLiveControl(securityKey, courseItemId, cloudConfNo, isStart);
        }



        public void restSilenceSignFinished(Service.Types.SignVo vo)
        {

        }


        public void restFaceSign(string data, int userId, bool isSilence, Action<int, string> cbFun)
        {
            mRestAPI.FaceSign(data, userId, isSilence, cbFun);
        }

        public void restGetDefaultSite(string callUrl)
        {
            mRestAPI.GetDefaultSite(callUrl);
        }

        /// <summary>
        /// The REST login is sent with the serial number, model and previous response, then the
        /// model is recorded for log uploads.
        /// </summary>
        public void restNemoRoomlogin(string sn, string model, Module.RestAPI.LoginEPResponse lastLoginResp)
        {
            mRestAPI.NemoRoomlogin(sn, model, lastLoginResp);
            mLogMgr.mDeviceType = model;
        }

        public void restGetAiUserInfo(int userId)
        {
            mRestAPI.getAiUserInfo(userId);
        }

        public void restGetAiProfile(int userId, string imageId)
        {
            mRestAPI.GetAIUserProfile(userId, imageId);
        }

        //增加Nemoroom touch版本登录接口
        public void restNemoRoomTouchlogin(string machineCode, string model, Module.RestAPI.LoginEPResponse lastLoginResp)
        {
            // Only the machine code and previous response go to the REST login; model is used only
            // to set the log uploader's device type.
            mRestAPI.NemoRoomTouchlogin(machineCode, lastLoginResp);
            mLogMgr.mDeviceType = model;
        }

        public void restGetVoteShortUrl(string longUrl)
        {
            mRestAPI.getVoteShortUrl(longUrl);
        }

        public void restNemoRoomTouchLicenseActive(string machineCode, string activationCode)
        {
            mRestAPI.NemoRoomTouchLicenseActive(machineCode, activationCode);
        }

        public void restNemoRoomlogout(string sn)
        {
            // Logs out with the serial number, then closes the push connection.
            mRestAPI.Logout(sn);
            mAccessMgr.disconnect();
        }

        public void restGetErrorCode()
        {
            mRestAPI.getErrorCodePath();
        }

        /// <summary>
        /// delay defaults to 0 and is passed through unchanged.
        /// </summary>
        public void restSendDeviceState(string stateMsg, double delay = 0)
        {
            mRestAPI.sendDeviceState(stateMsg, delay);
        }

        public void restNemoRoomReset()
        {
            mRestAPI.NemoRoomReset();
        }

        public void restGetShareCodeInfo(string num)
        {
            mRestAPI.restGetShareCodeInfo(num);
        }

        public void restGetPortExpire()
        {
            mRestAPI.getPortExpire();
        }

        /// <summary>
        /// Logs out and then closes all three socket connections: push, whiteboard and annotation.
        /// </summary>
        public void restLogout(string user)
        {
            mRestAPI.Logout(user);
            mAccessMgr.disconnect();
            mWhiteboardMgr.disconnect();
            mAnnotationMgr.disconnect();
        }

        public void restGetFaceDetectAbility(string entId)
        {
            mRestAPI.GetEntFaceDetectAbility(entId);
        }
        /// <summary>
        /// Defaults ask for a 30-day window starting from time 0.
        /// </summary>
        public void restGetScheduledEvents(long startTime = 0, int days = 30)
        {
            mRestAPI.getScheduledEvents(startTime, days);
        }

        public void restGetThirdAppDownloadUrl(string url, string sn, string number, string mac)
        {
            mRestAPI.GetThirdAppDownloadUrl(url, sn, number, mac);
        }

        /// <summary>
        /// Applies a server device configuration in steps: media, remote SDK and ICE changes go to
        /// the provision and are pushed once by a single updateConfig; audio config, speaker
        /// position and microphone processing are applied directly.
        /// </summary>
        public void setDeviceConfig(VellaLix.Module.RestAPI.DeviceConfigs deviceConfigs)
        {
            bool provisionChanged = false;
            // A null mediaConfig also differs from string.Empty, so only an exactly empty string
            // skips this step.
            if (deviceConfigs.config.mediaConfig != string.Empty)
            {
                provisionChanged = true;
                mRestAPI.setProvisionMediaConfig(deviceConfigs.config.mediaConfig);
            }

            // Unlike the provision fields, the audio config is skipped for both null and empty
            // text; a new value replaces mAudioConfig and is sent at once.
            if (!string.IsNullOrEmpty(deviceConfigs.config.audioConfig))
            {
                mAudioConfig = deviceConfigs.config.audioConfig;
                SetAudioConfig();
            }

            if (deviceConfigs.config.RemoteSDKConfig != string.Empty)
            {
                provisionChanged = true;
                mRestAPI.setProvisionRemoteSDKConfig(deviceConfigs.config.RemoteSDKConfig);
            }

            // setEnableIce reports through its return value whether the provision changed, and
            // only a true result triggers the push.
            if (mRestAPI.setEnableIce(deviceConfigs.config.enableIce))
            {
                provisionChanged = true;
            }

            // Collecting the changes into one flag sends the provision once even when several
            // fields changed.
            if (provisionChanged)
            {
                updateConfig();
            }

            if (deviceConfigs.config.audio_spkpos != string.Empty)
                SetAudioSpeakerPosition(deviceConfigs.config.audio_spkpos);

            // Non-BRUCE clients take best-microphone selection from the config; BRUCE instead
            // always sets filter bank delay mode 1.
            if (mWinDeviceType != VellaLix.Service.Types.WinDeviceType.BRUCE)
                enableBestMicSelect(deviceConfigs.config.audio_bestmicselect);
            else
                setFilterBankDelayMode(1);

            enableAEStreamAliNew(deviceConfigs.config.enableAEStreamAliNew);
        }

        /// <summary>
        /// The name is written into the provision and then pushed, so the engine sees it in the
        /// next call.
        /// </summary>
        public void setDisplayName(string name)
        {
            mRestAPI.setDisplayName(name);
            updateConfig();
        }

        /// <summary>
        /// Proxy settings live in the provision, so they must be followed by updateConfig to reach
        /// the engine.
        /// </summary>
        public void setSOCKS5ProxyParm(string ip, Int32 port, string username, string pwd)
        {
            mRestAPI.setSOCKSProxyParam(ip, port, username, pwd);
            updateConfig();
        }

        /// <summary>
        /// The provision gets one fixed value when enabled and 0 when disabled, then the provision
        /// is pushed.
        /// </summary>
        public void enableFecc(bool enabled)
        {
            if (enabled)
            {
                mRestAPI.setFeccOri(22);
            }
            else
            {
                mRestAPI.setFeccOri(0);
            }

            updateConfig();
        }

        /// <summary>
        /// Sends the whole current provision as JSON to the engine. Every method that changes the
        /// provision calls this afterwards, otherwise the engine keeps the old values.
        /// </summary>
        public void updateConfig()
        {
            mXYSDK.setConfig(mRestAPI.getProvisionConfigJson());
        }
        #endregion

        #region sdk mgr
        public void orientationChanged(Int32 orientation)
        {
            mXYSDK.orientationChanged(orientation);
        }

        public Int32 getActiveCallIndex()
        {
            return mXYSDK.getActiveCallIndex();
        }

        /// <summary>
        /// Gets a new index from the engine, writes it and the local type into the caller's info
        /// object, sends the serialized info and returns the index. BRUCE sends "BRUCE" as local
        /// type and every other type sends "DESK".
        /// </summary>
        public Int32 startCall(VellaLix.Service.Types.MakeCallInfo info)
        {
            mCallIndex = mXYSDK.generateCallIndex();
            info.call_index = mCallIndex;
            info.local_type = mWinDeviceType == VellaLix.Service.Types.WinDeviceType.BRUCE ? "BRUCE" : "DESK";
            mXYSDK.startCall(VellaLix.Utils.Common.JsonUtil.toJson(info));
            return mCallIndex;
        }

        /// <summary>
        /// acceptCall, addOtherCallee and cancelAddCallee each serialize the info object to JSON
        /// before passing it to the engine.
        /// </summary>
        public void acceptCall(VellaLix.Service.Types.AcceptCallInfo info)
        {
            mXYSDK.acceptCall(VellaLix.Utils.Common.JsonUtil.toJson(info));
        }

        public void addOtherCallee(VellaLix.Service.Types.AddOtherCalleeInfo info)
        {
            mXYSDK.addOtherCallee(VellaLix.Utils.Common.JsonUtil.toJson(info));
        }

        public void cancelAddCallee(VellaLix.Service.Types.CancelAddCallee info)
        {
            mXYSDK.cancelAddCallee(VellaLix.Utils.Common.JsonUtil.toJson(info));
        }

        /// <summary>
        /// reason is passed to the engine with the call index when ending the call.
        /// </summary>
        public void hangup(Int32 callIndex, string reason)
        {
            mXYSDK.endCall(callIndex, reason);
        }

        /// <summary>
        /// Ends a meeting through the REST client rather than the engine, so it does not take a
        /// call index.
        /// </summary>
        public void endMeeting(string meetingId, string callUri, string conferenceNo)
        {
            mRestAPI.EndMeeting(meetingId, callUri, conferenceNo);
        }

        public void restGetMultiConfig(string userId, long updateTimeMillis, string configType = "all")
        {
            mRestAPI.GetMultiConfig(userId, updateTimeMillis, configType);
        }

        public void restEnhancePasswordConfig(string account)
        {
            mRestAPI.GetEnhancePasswordConfig(account);
        }

        /// <summary>
        /// The enum is cast to its integer value for the engine; both mute flags default to false.
        /// </summary>
        public void changeCallMode(Int32 callIndex, WinXYSDK.CallModeManaged callMode, bool audioMute = false, bool videoMute = false)
        {
            mXYSDK.changeCallMode(callIndex, (Int32)callMode, audioMute, videoMute);
        }

        public void setForcedFocus(Int32 callIndex, bool isFocus)
        {
            mXYSDK.setForcedFocus(callIndex, isFocus);
        }

        /// <summary>
        /// The recipient list is copied to an array and the information object is serialized to
        /// JSON.
        /// </summary>
        public void sendInformation(Int32 callIndex, System.Collections.Generic.List<string> uriList, WinXYSDK.Information info)
        {
            mXYSDK.sendInformation(callIndex, uriList.ToArray(), VellaLix.Utils.Common.JsonUtil.toJson(info));
        }

        /// <summary>
        /// Relays information received for a call to the UI observer.
        /// </summary>
        public void onInformation(Int32 callIndex, string information)
        {
            mUIObserver.onInformation(callIndex, information);
        }

        public void requestStartRecording(Int32 callIndex, string remoteUri, bool isLocal)
        {
            mXYSDK.requestStartRecording(callIndex, remoteUri, isLocal);
        }

        /// <summary>
        /// Pause and resume both use the engine's generic recording operation with fixed operation
        /// names; start and stop have their own engine calls.
        /// </summary>
        public void requestPauseRecording(Int32 callIndex, string remoteUri)
        {
            mXYSDK.requestOperateRecording(callIndex, remoteUri, "PAUSE_RECORD");
        }

        public void requestResumeRecoring(Int32 callIndex, string remoteUri)
        {
            mXYSDK.requestOperateRecording(callIndex, remoteUri, "RESUME_RECORD");
        }

        public void requestStopRecording(Int32 callIndex, string remoteUri)
        {
            mXYSDK.requestStopRecording(callIndex, remoteUri);
        }

        /// <summary>
        /// Loopback audio is captured as content only when starting in presenter mode on a
        /// non-BRUCE client; every other combination switches it off before the engine is told.
        /// </summary>
        public void dualStreamStart(Int32 callIndex, WinXYSDK.DualStreamModeManaged mode, WinXYSDK.DualStreamTypeManaged type, bool bEnableAnnotation)
        {
            if (mode == DualStreamModeManaged.PERSENTER_MODE && type == DualStreamTypeManaged.DUALSTREAM_TYPE_START && mWinDeviceType != VellaLix.Service.Types.WinDeviceType.BRUCE)
            {
                mNativeMedia.SetLoopbackCaptureAsContent(true);
            }
            else
            {
                mNativeMedia.SetLoopbackCaptureAsContent(false);
            }
            mXYSDK.dualStreamStart(callIndex, mode, type, bEnableAnnotation);
        }

        /// <summary>
        /// The engine stops the stream first and loopback content capture is always switched off
        /// afterwards.
        /// </summary>
        public void dualStreamStop(Int32 callIndex, WinXYSDK.DualStreamModeManaged mode, WinXYSDK.DualStreamTypeManaged type)
        {
            mXYSDK.dualStreamStop(callIndex, mode, type);
            mNativeMedia.SetLoopbackCaptureAsContent(false);
        }

        public void setDualStreamSupport(bool dualStreamSupport)
        {
            mXYSDK.setDualStreamSupport(dualStreamSupport);
        }

        public void dialDtmf(Int32 callIndex, string peerUri, string content)
        {
            mXYSDK.dialDtmf(callIndex, peerUri, content);
        }

        /// <summary>
        /// Asks the engine again instead of returning the value cached in mSigVersion.
        /// </summary>
        public string getSigVersion()
        {
            return mXYSDK.getSigVersion();
        }

        /// <summary>
        /// start, stop and pause control native screen capture; selectMonitorToShare and
        /// SelectAppWindowToShare choose what is captured.
        /// </summary>
        public void startScreenCapture()
        {
            mNativeMedia.StartScreenCapture();
        }

        public void stopScreenCapture()
        {
            mNativeMedia.StopScreenCapture();
        }

        public void pauseScreenCapture()
        {
            mNativeMedia.PauseScreenCapture();
        }

        /// <summary>
        /// Passes a window handle to native media so that window is not ignored by capture.
        /// </summary>
        public void SetNotIgnoreCaptureWnd(IntPtr hwnd)
        {
            mNativeMedia.SetNotIgnoreCaptureWnd(hwnd);
        }

        public void EnableReionalCapture(bool enable)
        {
            mNativeMedia.EnableReionalCapture(enable);
        }

        /// <summary>
        /// Sets the capture rectangle used when regional capture is enabled.
        /// </summary>
        public void UpdateRegionalCaptureArea(System.Drawing.Rectangle rc)
        {
            mNativeMedia.UpdateRegionalCaptureArea(rc);
        }

        public void EnableFluentMode(bool enable)
        {
            mNativeMedia.EnableFluentMode(enable);
        }

        public void setAudioPeakMeterEnabled(bool enabled)
        {
            mXYSDK.setAudioPeakMeterEnabled(enabled);
        }

        public void enableVideoInputAbnormalCheck(bool enabled)
        {
            mXYSDK.enableVideoInputAbnormalCheck(enabled);
        }

        public WinXYSDK.MonitorInfoManaged[] getMonitorList()
        {
            return mNativeMedia.GetMonitorList();
        }

        public void selectMonitorToShare(string monitorName)
        {
            mNativeMedia.SelectMonitorToShare(monitorName);
        }

        public WinXYSDK.AppInfoManaged[] GetTopLevelAppList()
        {
            return mNativeMedia.GetTopLevelAppList();
        }

        /// <summary>
        /// Returns native media's result for selecting an application main window as the share
        /// source.
        /// </summary>
        public bool SelectAppWindowToShare(IntPtr hAppMain)
        {
            return mNativeMedia.SelectAppWindowToShare(hAppMain);
        }

        public void AppSharingIgnoreCoveredWindow(IntPtr hCoverdWnd, bool bIgnore)
        {
            mNativeMedia.AppSharingIgnoreCoveredWindow(hCoverdWnd, bIgnore);

        }

        /// <summary>
        /// The rectangle is filled through the ref argument.
        /// </summary>
        public void GetAppWindowVisibleArea(IntPtr hAppMain, ref System.Drawing.Rectangle rect)
        {
            mNativeMedia.GetAppWindowVisibleArea(hAppMain, ref rect);
        }

        public IntPtr GetAppTopmostWindow(IntPtr hAppMain)
        {
            return mNativeMedia.GetAppTopmostWindow(hAppMain);
        }

        /// <summary>
        /// The flag is set before the engine is asked to start, so the state callback for this
        /// start already sees it as opened by this side.
        /// </summary>
        public void startWhiteboard(Int32 callIndex, string data)
        {
            mWhiteboardOpenBySelf = true;
            mXYSDK.whiteboardStart(callIndex, data);
        }

        /// <summary>
        /// The engine stops the whiteboard, the whiteboard socket is closed, and only then is the
        /// flag cleared.
        /// </summary>
        public void stopWhiteboard(Int32 callIndex)
        {
            mXYSDK.whiteboardStop(callIndex);
            mWhiteboardMgr.disconnect();
            mWhiteboardOpenBySelf = false;
        }

        /// <summary>
        /// Annotation has no opened-by-self field; updateAnnotation takes that flag from the caller
        /// instead.
        /// </summary>
        public void startAnnotation(Int32 callIndex)
        {
            mXYSDK.annotationStart(callIndex);
        }

        /// <summary>
        /// Stops annotation in the engine, then closes the annotation socket.
        /// </summary>
        public void stopAnnotation(Int32 callIndex)
        {
            mXYSDK.annotationStop(callIndex);
            mAnnotationMgr.disconnect();
        }

        /// <summary>
        /// The result arrives later through onSocksProxyValidateCompleted, which relays the error
        /// code to the UI.
        /// </summary>
        public void validateSocksProxy(string ip, Int32 port, string username, string password)
        {
            mXYSDK.validateSocksProxy(ip, port, username, password);
        }

        /// <summary>
        /// Starts the engine's extra stream manager at the given address; stopExStreamManager and
        /// stopActiveExStream stop it or its active stream.
        /// </summary>
        public void startExStreamManager(string ip, Int32 port)
        {
            mXYSDK.startExStreamManager(ip, port);
        }

        public void stopExStreamManager()
        {
            mXYSDK.stopExStreamManager();
        }

        public void stopActiveExStream()
        {
            mXYSDK.stopActiveExStream();
        }

        /// <summary>
        /// Extra media sessions are opened, updated and closed by session id;
        /// switchMajorMediaSession makes one of them the major session.
        /// </summary>
        public void openExtraMediaSession(WinXYSDK.AVSessionParamManaged param)
        {
            mXYSDK.openExtraMediaSession(param);
        }

        public void closeExtraMediaSession(int sessionId)
        {
            mXYSDK.closeExtraMediaSession(sessionId);
        }

        public void updateExtraMediaSession(WinXYSDK.AVSessionParamManaged param)
        {
            mXYSDK.updateExtraMediaSession(param);
        }

        public void switchMajorMediaSession(int sessionId)
        {
            mXYSDK.switchMajorMediaSession(sessionId);
        }

        /// <summary>
        /// When subscribed, the engine reports entries and exits through onInOutReminder, which is
        /// relayed to the UI.
        /// </summary>
        public void subscribeInOutReminder(bool isSubscribe)
        {
            mXYSDK.subscribeInOutReminder(isSubscribe);
        }
        #endregion

        #region restAPI
        public void restSlienceSignFinished(string checkInId, string deviceId)
        {
            mRestAPI.DoSlienceSignFinished(checkInId, deviceId);
        }

        public void restSoftSign(VellaLix.Service.Types.SignVo vo)
        {
            mRestAPI.GetSoftSign(vo);
        }

        public void restGetcloudMeetingNum(string meetingNum)
        {
            mRestAPI.GetcloudMeetingNum(meetingNum);
        }

        public void restGetIncomingCallUrlInfo(string callUrl, bool isConfReplace)
        {
            mRestAPI.getIncomingCallUrlInfo(callUrl, isConfReplace);
        }

        public void restGetMeetingUserUrlInfo(string callUrl)
        {
            mRestAPI.getMeetingUserUrlInfo(callUrl);
        }

        public void restGetCallUrlInfo(string number)
        {
            mRestAPI.getCallUrlInfo(number);
        }

        public void restGetCloudMeetingConfig(string number)
        {
            mRestAPI.getCloudMeetingConfig(number);
        }

        public void restGetUserIdCallUrlInfo(string userId)
        {
            mRestAPI.getUserIdCallUrlInfo(userId);
        }

        public void restSDKGetCallUrlInfo(string number)
        {
            mRestAPI.sdkGetCallUrlInfo(number);
        }

        public void restSDKLoginSN(string extId, string sn)
        {
            mRestAPI.sdkLoginSN(extId, sn);
        }

        public void restSDKActivateSN(string activateCode, string sn)
        {
            mRestAPI.sdkActivateSN(activateCode, sn);
        }

        public void restValidateCalleePassword(string number, string password)
        {
            mRestAPI.validateCalleePassword(number, password);
        }

        public void restGetEnterpriseContacts()
        {
            mRestAPI.getEnterpriseContacts();
        }

        /// <summary>
        /// Sends the configuration JSON to the server; it does not change the local provision or
        /// call updateConfig.
        /// </summary>
        public void restSetDeviceConfig(string configJson)
        {
            mRestAPI.updateDeviceConfigToServer(configJson);
        }

        public void restSetRouteSelectedOption(string sitePathId)
        {
            mRestAPI.SetRouteSelectedOption(sitePathId);
        }

        public void restSetDefaultRouteOption()
        {
            mRestAPI.SetDefaultRouteOption();
        }

        public void restGetRouteOptions()
        {
            mRestAPI.GetRouteOptions();
        }

        public void restGetNetToolServer()
        {
            mRestAPI.GetNetToolServer();
        }

        public void restCheckRecordAuth(string conferenceNo)
        {
            mRestAPI.checkRecordAuth(conferenceNo);
        }

        public void restCheckChargeStorage(string recordingUrl)
        {
            mRestAPI.checkChargeStorage(recordingUrl);
        }

        /// <summary>
        /// Unlike setDisplayName, this goes through the REST client only and does not push the
        /// provision to the engine.
        /// </summary>
        public void restSetDisplayName(string name, bool isManualSet = false)
        {
            mRestAPI.SetDisplayName(name, isManualSet);
        }

        public void restHandsup(string conferenceNo)
        {
            mRestAPI.handsUp(conferenceNo);
        }

        public void restHandsdown(string conferenceNo)
        {
            mRestAPI.handsDown(conferenceNo);
        }

        public void restEndSpeaking(string conferenceNo)
        {
            mRestAPI.endSpeaking(conferenceNo);
        }

        public void restModifyPassword(string password, string newPassword, string phone, string verficationCode)
        {
            mRestAPI.changePassword(password, newPassword, phone, verficationCode);
        }

        public void restVerficationCode(string cellphone, bool isRegister)
        {
            mRestAPI.getVerficationCode(cellphone, isRegister);
        }

        public void restVerifyVerficationCode(string cellphone, string vertificationCode)
        {
            mRestAPI.vertifyVerficationCode(cellphone, vertificationCode);
        }

        public void restRegisterAccountCode(string cellphone, string displayName, string password, string email, string vertificationCode)
        {
            mRestAPI.registerAccount(cellphone, displayName, password, email, vertificationCode);
        }

        public void restBindEmail(string email)
        {
            mRestAPI.bindEmail(email);
        }

        public void restUploadProfilePicture(byte[] image)
        {
            mRestAPI.UploadProfilePicture(image);
        }

        public void restCheckRegisterFormat(int type, string validateStr)
        {
            mRestAPI.checkRegisterFormat(type, validateStr);
        }

        public void restModifyCloudMeeting(VellaLix.Module.RestAPI.CloudMeetingRoom meeting)
        {
            mRestAPI.modifyCloudMeeting(meeting);
        }

        public void restCheckWssTime()
        {
            mRestAPI.checkWssTime();
        }

        /// <summary>
        /// Uploads logs with the caller's comment; the second argument is always false here.
        /// </summary>
        public void restUploadLog(string comments)
        {
            mLogMgr.uploadLog(comments, false);
        }

        /// <summary>
        /// Uploads the audio enhancement data at path with a comment through the log uploader.
        /// </summary>
        public void restUploadAudioEnhancement(string path, string comment)
        {
            mLogMgr.uploadAudioEnhancement(path, comment);
        }

        /// <summary>
        /// Stores the server address in the REST client; the database copy is changed separately
        /// through dbUpdateServerAddress.
        /// </summary>
        public void setServerAddress(Service.Types.DBAddressInfo info)
        {
            mRestAPI.setServerAddress(info);
        }

        /// <summary>
        /// The key is given to the REST client and also stored in the REST globals.
        /// </summary>
        public void setCustomerKey(string customerKey)
        {
            mRestAPI.setCustomerKey(customerKey);
            VellaLix.Module.RestAPI.GlobalDefs.mCustomerKey = customerKey;
        }

        public void enableDSCP4IP(bool enabled)
        {
            // The flag is sent as a quoted string, so it arrives as "True" or "False", the .NET
            // text form of a bool.
            mXYSDK.setConfig("{\"enableDSCPtosMode\":\"" + enabled.ToString() + "\"}");
        }

        public void restGetLatestVersion(string platform)
        {
            mRestAPI.getLatestVersion(platform);
        }

        public void restGetCustomConfig()
        {
            mRestAPI.getCustomConfig();
        }

        public void RestSetCallHistory2Server(Module.RestAPI.CallHistory callHistory)
        {
            mRestAPI.SetCallHistory2Server(callHistory);
        }

        /// <summary>
        /// Returns the URL held by the REST client without a network request.
        /// </summary>
        public string restGetNemoRoomLiveUrl()
        {
            return this.mRestAPI.getNemoRoomLiveUrl();
        }

        public string restGetSitPathUrl()
        {
            return this.mRestAPI.getSitPathUrl();
        }

        public void restGetShareConference(string number)
        {
            this.mRestAPI.getShareConferenceInfo(number);
        }

        public void restReportInspectionResult(int type, string result)
        {
            this.mRestAPI.reportInspectionResult(type, result);
        }

        public void restgetEnterpriseInfo()
        {
            this.mRestAPI.getEnterpriseInfo();
        }

        #endregion

        #region db mgr
        /// <summary>
        /// dbReCreate, dbRestoreFactory and the clear methods all forward to the store; with the
        /// fake database for APPSDK no data on disk is affected.
        /// </summary>
        public void dbReCreate()
        {
            mDbMgr.ReCreateDB();
        }

        public Service.Types.DBAddressInfo dbGetServerAddress()
        {
            return mDbMgr.getServerAddress();
        }

        public void dbRestoreFactory()
        {
            mDbMgr.RestoreFactory();
        }

        public void dbUpdateServerAddress(Service.Types.DBAddressInfo address)
        {
            mDbMgr.updateServerAddress(address);
        }

        public Service.Types.DBNemoRoomConfig dbGetNemoRoomConfig()
        {
            return mDbMgr.getNemoRoomConfig();
        }

        /// <summary>
        /// waitDone defaults to false and is passed on unchanged; dbClearAllCallRecordInfo takes
        /// the same kind of flag.
        /// </summary>
        public void dbUpdateNemoRoomConfig(Service.Types.DBNemoRoomConfig config, bool waitDone = false)
        {
            mDbMgr.updateNemoRoomConfig(config, waitDone);
        }

        public string dbGetCustomerConfig()
        {
            return mDbMgr.getCustomerConfig();
        }

        public void dbUpdateCustomerConfig(Service.Types.DBCustomerInfo info)
        {
            mDbMgr.updateCustomerConfig(info);
        }

        public void dbClearCameraPreset()
        {
            mDbMgr.clearCameraPreset();
        }

        /// <summary>
        /// index defaults to -1 and is passed through with the location.
        /// </summary>
        public void dbDelCameraPreSet(string location, int index = -1)
        {
            mDbMgr.delCameraPreSet(location, index);
        }

        public void dbUpdateCameraPreset(string location, int index, Service.Types.DBCameraPresetInfo config)
        {
            mDbMgr.updateCameraPreset(location, index, config);
        }

        /// <summary>
        /// Presets are returned keyed by location and then by preset index.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, Service.Types.DBCameraPresetInfo>> dbGetCameraPresetDict()
        {
            return mDbMgr.getCameraPresetDict();
        }

        public void dbClearAllCameraSetting()
        {
            mDbMgr.clearAllCameraSetting();
        }

        public void dbDelCameraSetting(string KeyId)
        {
            mDbMgr.delCameraSetting(KeyId);
        }

        public void dbUpdateCameraSetting(Service.Types.DBCameraParamSettingInfo config)
        {
            mDbMgr.updateCameraSetting(config);
        }

        public System.Collections.Generic.List<Service.Types.DBCameraParamSettingInfo> dbGetAllCameraSetting()
        {
            return mDbMgr.getAllCameraSetting();
        }

        public void dbClearCameraAutoSwitchConfig()
        {
            mDbMgr.clearCameraAutoSwitchConfig();
        }

        public void dbDelCameraAutoSwitch(string location, int micChannel)
        {
            mDbMgr.delCameraAutoSwitch(location, micChannel);
        }

        public void dbUpdateCameraAutoSwitch(string location, int micChannel, Service.Types.DBCameraAutoSwitchInfo info)
        {
            mDbMgr.updateCameraAutoSwitch(location, micChannel, info);
        }

        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, Service.Types.DBCameraAutoSwitchInfo>> dbGetCameraAutoSwitchDict()
        {
            return mDbMgr.getCameraAutoSwitchDict();
        }

        /// <summary>
        /// This variant returns nothing, while dbSyncGetLoginUserList returns the list directly.
        /// </summary>
        public void dbGetLoginUserList()
        {
            mDbMgr.getLoginUserList();
        }

        public System.Collections.Generic.List<Service.Types.DBLoginUserInfo> dbSyncGetLoginUserList()
        {
            return mDbMgr.getLoginUserListSync();
        }

        public void dbUpdateLoginUser(Service.Types.DBLoginUserInfo userInfo)
        {
            mDbMgr.updateLoginUser(userInfo);
        }

        public void dbDeleteLoginUser(string userID)
        {
            mDbMgr.deleteLoginUser(userID);
        }

        public void dbClearAllLoginUser()
        {
            mDbMgr.clearAllLoginUser();
        }

        public void dbGetLoginUser(string userID)
        {
            mDbMgr.getLoginUser(userID);
        }

        public void dbGetScheduleInfoList(string yearWeek)
        {
            mDbMgr.getScheduleInfoList(yearWeek);
        }

        public bool dbHasScheduleById(string id)
        {
            return mDbMgr.hasScheduleById(id);
        }

        public void dbUpdateScheduleInfo(Service.Types.DBScheduleInfo info)
        {
            mDbMgr.updateScheduleInfo(info);
        }

        public void dbDeleteScheduleInfo(string id)
        {
            mDbMgr.deleteScheduleInfo(id);
        }

        public void dbGetCallRecordInfoList(string userID)
        {
            mDbMgr.getCallRecordInfoList(userID);
        }

        public void dbUpdateCallRecordInfo(Service.Types.DBCallRecordInfo callInfo)
        {
            mDbMgr.updateCallRecordInfo(callInfo);
        }

        public void dbDeleteCallRecordInfo(string recordID)
        {
            mDbMgr.deleteCallRecordInfo(recordID);
        }

        public void dbClearCallRecordInfoByUser(string userID)
        {
            mDbMgr.clearCallRecordInfoByUser(userID);
        }

        public void dbClearAllCallRecordInfo(bool waitDone = false)
        {
            mDbMgr.clearAllCallRecordInfo(waitDone);
        }

        public void dbUpdateAppSettings(Service.Types.DBAppSettingsInfo appSettingsInfo)
        {
            mDbMgr.updateAppSettingsInfo(appSettingsInfo);
        }

        public Service.Types.DBAppSettingsInfo dbGetAppSettings(string userID)
        {
            return mDbMgr.getAppSettingsInfo(userID);
        }

        public void dbUpdateContactsVersion(Service.Types.EnterpriseContactVersion info)
        {
            mDbMgr.updateContactsVersion(info);
        }

        public void dbUpdateEntContactInfo(Service.Types.DBEnterpriseContactInfo info)
        {
            mDbMgr.updateEntConInfo(info);
        }
        /// <summary>
        /// Same store method as dbUpdateEntContactInfo, called with a whole list instead of one
        /// contact.
        /// </summary>
        public void dbUpdateEntContactInfoWitchList(System.Collections.Generic.List<Service.Types.DBEnterpriseContactInfo> contactList)
        {
            mDbMgr.updateEntConInfo(contactList);
        }
        

        public System.Collections.Generic.List<Service.Types.DBEnterpriseContactInfo> dbGetEntContactInfo(string deviceType)
        {
            return mDbMgr.getEntConInfo(deviceType);
        }

        /// <summary>
        /// Returns contacts grouped by each requested device type.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Service.Types.DBEnterpriseContactInfo>> dbGetEntContactInfoWithTypes(string[] deviceTypes)
        {
            return mDbMgr.getEntConInfo(deviceTypes);
        }

        public void dbClearEntContactInfo()
        {
            mDbMgr.clearAllEntConInfo();
        }

        public void dbDeleteEntContactInfo(string Id)
        {
            mDbMgr.deleteEntConInfo(Id);
        }

        public void dbDeleteEntContactInfoWithIds(System.Collections.Generic.List<string> Ids)
        {
            mDbMgr.deleteEntConInfo(Ids);
        }

        public string dbGetProxyInfo()
        {
            return mDbMgr.getProxyInfo();
        }

        public void dbUpdateProxyInfo(string proxyInfo)
        {
            mDbMgr.updateProxyInfo(proxyInfo);
        }

        public System.Collections.Generic.List<string> dbGetEntGroupConInfo(string groupId)
        {
            return mDbMgr.getEntGroupConInfo(groupId);
        }

        public void dbUpdateEntGroupConInfo(string groupId, System.Collections.Generic.List<string> userIds)
        {
            mDbMgr.updateEntGroupConInfo(groupId, userIds);
        }

        public void dbDeleteEntGroupConInfo(string groupId, System.Collections.Generic.List<string> userIds)
        {
            mDbMgr.deleteEntGroupConInfo(groupId, userIds);
        }

        public void dbClearAllEntGroupConInfo()
        {
            mDbMgr.clearAllEntGroupConInfo();
        }

        public void dbUpdateAutoRecallInfo(Service.Types.DBAutoRecallInfo info)
        {
            mDbMgr.updateAutoRecallInfo(info);
        }

        public Service.Types.DBAutoRecallInfo dbGetAutoRecallInfo()
        {
            return mDbMgr.getAutoRecallInfo();
        }

        public void dbUpdateServerRouteInfo(Service.Types.DBServerRouteConfig info)
        {
            mDbMgr.updateServerRouteInfo(info);
        }

        public void dbDeleteServerRouteInfo()
        {
            mDbMgr.deleteServerRouteInfo();
        }

        public Service.Types.DBServerRouteConfig dbGetServerRouteInfo()
        {
            return mDbMgr.getServerRouteInfo();
        }

        public void dbUpdateCommonStringInfo(string key, string value)
        {
            mDbMgr.updateCommonStringInfo(key, value);
        }

        public string dbGetCommonStringInfo(string key)
        {
            return mDbMgr.getCommonStringInfo(key);
        }

        public void dbUpdateContactMembers(System.Collections.Generic.List<Service.RestAPI.Contact.ContactMemberTable> infos)
        {
            mDbMgr.UpdateContactMembers(infos);
        }

        public void dbUpdateContactDepartments(System.Collections.Generic.List<Service.RestAPI.Contact.DepartmentTable> infos)
        {
            mDbMgr.UpdateContactDepartments(infos);
        }

        public void dbUpdateContactGroups(System.Collections.Generic.List<Service.RestAPI.Contact.GroupTable> infos)
        {
            mDbMgr.UpdateContactGroups(infos);
        }

        public void dbUpdateContactRooms(System.Collections.Generic.List<Service.RestAPI.Contact.RoomTable> infos)
        {
            mDbMgr.UpdateContactRooms(infos);
        }

        /// <summary>
        /// dId and pageIndex default to 0; the Ex variant also passes an ordering key first.
        /// </summary>
        public System.Collections.Generic.List<Service.RestAPI.Contact.ContactItemVo> dbGetContactMainListData(int dId = 0, int pageIndex = 0)
        {
            return mDbMgr.GetContactMainListData(dId, pageIndex);
        }

        public System.Collections.Generic.List<Service.RestAPI.Contact.ContactItemVo> dbGetContactMainListDataEx(string orderFirst, int dId = 0, int pageIndex = 0)
        {
            return this.mDbMgr.GetContactMainListDataEx(orderFirst, dId, pageIndex);
        }

        public void ClearCurContactPageResource()
        {
            mDbMgr.ClearCurContactPageResource();
        }

        public string dbGetDepartmentsStringByUid(string uid)
        {
            return mDbMgr.GetDepartmentsStringByUid(uid);
        }

        /// <summary>
        /// Search results are paged by pageIndex and pageNum.
        /// </summary>
        public System.Collections.Generic.List<Service.RestAPI.Contact.ContactItemVo> dbGetContact4Search(string key, int pageIndex, int pageNum)
        {
            return mDbMgr.GetContactPage4Search(key, pageIndex, pageNum);
        }

        public System.Collections.Generic.List<Service.RestAPI.Contact.ContactItemVo> dbGetContactGroup()
        {
            return mDbMgr.GetContactGroup();
        }

        public System.Collections.Generic.List<Service.RestAPI.Contact.ContactItemVo> dbGetContactRooms()
        {
            return mDbMgr.GetContactRooms();
        }

        public System.Collections.Generic.List<Service.RestAPI.Contact.ContactItemVo> dbGetContactGroupMember(string groupId)
        {
            return mDbMgr.GetContactGroupMember(groupId);
        }

        public void dbResetAllContactTable()
        {
            mDbMgr.ResetAllContactDB();
        }

        public string dbGetAssistantPairDeviceAddr()
        {
            return mDbMgr.getPairDeviceAddr();
        }

        public void dbUpdateAssistantPairDeviceAddr(string sAddr)
        {
            mDbMgr.updatePairDeviceAddr(sAddr);
        }

        public string getDbAnnotateInfo()
        {
            return mDbMgr.getDbAnnotateInfo();
        }

        public void dbUpdateAnnotateInfo(string info)
        {
            mDbMgr.UpdateAnnotateInfo(info);
        }
        #endregion API

        /// <summary>
        /// 关闭
        /// </summary>
        public void shutdown()
        {
            // Shuts modules down in a fixed order: push connection, log uploader, database, HTTP
            // layer, native media, engine, whiteboard and annotation sockets, and finally the
            // shared WebSocket handler.
            mAccessMgr.shutdown();
            mLogMgr.shutdown();
            mDbMgr.shutdown();
            VellaLix.Utils.Common.HttpConnector.shutdown();
            mNativeMedia.Shutdown();
            mXYSDK.shutdown();
            mWhiteboardMgr.shutdown();
            mAnnotationMgr.shutdown();
            VellaLix.Module.WebSocket.WebSocketBase.ShutDownStaticHandler();
        }

        /// <summary>
        /// 登陆sdk
        /// </summary>
        /// <param name="extId"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void restSDKLogin(string extId, string username, string password)
        {
            // Logs in through the REST client with the external id and credentials.
            mRestAPI.sdkLogin(extId, username, password);
        }

        /// <summary>
        /// 登出SDK
        /// </summary>
        public void restSDKLogout()
        {
            mRestAPI.sdkLogout();
        }

        /// <summary>
        /// 获取某个终端用户信息
        /// </summary>
        /// <param name="extId"></param>
        /// <param name="displayName"></param>
        /// <param name="extUserId"></param>
        public void restSDKGetUser(string extId, string displayName, string extUserId)
        {
            mRestAPI.sdkGetUser(extId, displayName, extUserId);
        }

        /// <summary>
        /// 注册并登陆
        /// </summary>
        /// <param name="extId"></param>
        /// <param name="extUserId"></param>
        /// <param name="displayName"></param>
        public void restSDKAutoRegisterAndLogin(string extId, string extUserId, string displayName)
        {
            // The REST call receives the display name before the external user id, the reverse of
            // this method's own parameter order.
            mRestAPI.sdkAutoRegisterAndLogin(extId, displayName, extUserId);
        }

        /// <summary>
        /// 获取会议地址
        /// </summary>
        /// <param name="extId"></param>
        /// <param name="request"></param>
        public void restSDKGetConference(string extId, VellaLix.Module.RestAPI.SDKConferenceRequest request)
        {
            mRestAPI.sdkGetConference(extId, request);
        }

        /// <summary>
        /// Chooses the monitor to share from a screen rectangle instead of a monitor name.
        /// </summary>
        public void setSeleteScreenRect(System.Drawing.Rectangle rect)
        {
            mNativeMedia.SelectMonitorByRect(rect);
        }

        /// <summary>
        /// Returns the REST client's provision object itself, so changes to it reach the engine
        /// only after updateConfig.
        /// </summary>
        public VellaLix.Module.RestAPI.Provision restGetProvision()
        {
            return mRestAPI.getProvision();
        }

        #region audiodiagnose
        /// <summary>
        /// Sends a camera control command for the participant; angle is forwarded to the engine
        /// unchanged.
        /// </summary>
        public void farEndHardwareControl(Int32 participantId, WinXYSDK.FECCCommandMananged command, Int32 angle)
        {
            mXYSDK.farEndHardwareControl(participantId, command, angle);
        }
        public void audioDiagnoseProcess(string wavPath,  out string sRet, bool isReverbEn, bool isClockDriftEn, bool isInitDelayEn)
        {
            // Runs the audio diagnosis on a wav file and returns the engine's result text through
            // the out argument.
            sRet = mXYSDK.audioDiagnoseProcess(wavPath, isReverbEn, isClockDriftEn, isInitDelayEn);
        }
        #endregion

        #region media file
        /// <summary>
        /// Sets the speaker sample rate in the engine, listed with the media file methods.
        /// </summary>
        public void setSpkSampleRate(Int32 sampleRate)
        {
            mXYSDK.setSpkSampleRate(sampleRate);
        }

        /// <summary>
        /// Media files are used through the engine in the order prepare, start, optional pause,
        /// seek or volume changes, stop, then release; onMediaFileEvent starts and stops native
        /// rendering as the engine reports progress.
        /// </summary>
        public void mediaFilePrepare(string fileName, float volume)
        {
            mXYSDK.mediaFilePrepare(fileName, volume);
        }

        public void mediaFileStart()
        {
            mXYSDK.mediaFileStart();
        }

        public void mediaFilePause()
        {
            mXYSDK.mediaFilePause();
        }

        public void mediaFileStop()
        {
            mXYSDK.mediaFileStop();
        }

        public void mediaFileSeek(Int64 postion)
        {
            mXYSDK.mediaFileSeek(postion);
        }

        public void mediaFileAdjustVolume(float volume)
        {
            mXYSDK.mediaFileAdjustVolume(volume);
        }

        public void mediaFileRelease()
        {
            mXYSDK.mediaFileRelease();
        }

        public void setMediaFileShareOnlyMode()
        {
            mXYSDK.setMediaFileShareOnlyMode();
        }

        public WinXYSDK.MediaFileInfoManaged getMediaFileType(string fileName)
        {
            // A new info object is created on every call and filled by the engine.
            WinXYSDK.MediaFileInfoManaged info = new WinXYSDK.MediaFileInfoManaged();
            mXYSDK.getMediaFileType(fileName, info);
            return info;
        }
        #endregion

        #region proxy
        /// <summary>
        /// The same proxy is applied to the push connection, the HTTP layer and the whiteboard and
        /// annotation sockets; recvBufferSize goes to the three socket managers only and defaults
        /// to 1024.
        /// </summary>
        public void setWebProxy(string host, Int32 port, int recvBufferSize = 1024)
        {
            mLogger.Info("setWebProxy host " + host + " port " + port + " recvBuffSize " + recvBufferSize);
            mAccessMgr.setWebProxy(host, port, recvBufferSize);
            VellaLix.Utils.Common.HttpConnector.SetProxy(host, port);
            mWhiteboardMgr.setWebProxy(host, port, recvBufferSize);
            mAnnotationMgr.setWebProxy(host, port, recvBufferSize);
        }

        /// <summary>
        /// The media proxy lives in the provision, so it is pushed to the engine right after it is
        /// stored.
        /// </summary>
        public void setMediaProxy(string host, Int32 port)
        {
            mRestAPI.setMediaProxy(host, port);
            updateConfig();
        }
        #endregion

        #region iPad app
        /// <summary>
        /// Maps four exact resolution strings to a webcam capability limit at 60 fps, for example
        /// "1280_720" limits the webcam to 1280 by 720. Any other string sets no limit, but the
        /// parameters are still passed to the REST client.
        /// </summary>
        public void setAppVideoParam(VellaLix.Service.Types.AppVideoParam param)
        {
            WinXYSDK.VideoCaptureCapabilityManaged cap = new VideoCaptureCapabilityManaged();
            if (param.MaxTxResolution == "640_360")
            {
                cap.frameRate = 60;
                cap.width = 640;
                cap.height = 360;
                mNativeMedia.SetCameraCapabilityLimit(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA, cap);
            }
            else if (param.MaxTxResolution == "1280_720")
            {
                cap.frameRate = 60;
                cap.width = 1280;
                cap.height = 720;
                mNativeMedia.SetCameraCapabilityLimit(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA, cap);
            }
            else if (param.MaxTxResolution == "320_180")
            {
                cap.frameRate = 60;
                cap.width = 320;
                cap.height = 180;
                mNativeMedia.SetCameraCapabilityLimit(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA, cap);
            }
            else if (param.MaxTxResolution == "1920_1080")
            {
                cap.frameRate = 60;
                cap.width = 1920;
                cap.height = 1080;
                mNativeMedia.SetCameraCapabilityLimit(VideoCaptureOrdinalManaged.VIDEOCAPTURE_ORDINAL_WEBCAMERA, cap);
            }
            mRestAPI.setAppVideoParam(param);
        }

        /// <summary>
        /// Builds its own feature mask from the fixed starting value instead of mAudioFeatures, and
        /// sends delay 0. With any external audio the module mask becomes 0 and bit 0x80 is
        /// cleared, so 0x3CE becomes 0x34E.
        /// </summary>
        public void EnabelExternalMediaInput(bool externalPeopleVideo, bool externalPeopleAudio,
            bool externalContentVideo, bool externalContentAudio)
        {
            UInt32 aeFeatures = 0x3CE;
            UInt32 moduleMask = 1;
            if (externalContentAudio || externalPeopleAudio)
            {
                moduleMask = 0;
                aeFeatures &= ~0x80u;
            }
            // mAudioFeatures is not updated here, so a later enableAGC, enbaleEchoSuppressDT or
            // setAudioInitDelay pushes the stored mask again with module 1.
            mXYSDK.setAudioFeatures(moduleMask, aeFeatures, 0);

            // Native media is told which inputs will come from the caller; the Input methods below
            // then pass frames and samples to it.
            mNativeMedia.EnabelExternalMediaInput(externalPeopleVideo, externalPeopleAudio, externalContentVideo, externalContentAudio);
        }

        public bool InputExternalVideoData(WinXYSDK.ExternalVideoData videoData)
        {
            return mNativeMedia.InputExternalVideoData(videoData);
        }

        public bool InputExternalAudioData(WinXYSDK.ExternalAudioData audioData)
        {
            return mNativeMedia.InputExternalAudioData(audioData);
        }

        #endregion

        #region video preview
        /// <summary>
        /// Returns the engine's picture of the given data source as a byte array.
        /// </summary>
        public byte[] TakePictureBySourceId(string datasourceId)
        {
            return mXYSDK.takePictureBySourceId(datasourceId);
        }

        /// <summary>
        /// Sets the background color native media uses behind video.
        /// </summary>
        public void SetVideoBkColor(byte r, byte g, byte b)
        {
            mNativeMedia.SetVideoBkColor(r, g, b);
        }
        #endregion

        #region
        /// <summary>
        /// Returns native media's current audio meters for remote sources.
        /// </summary>
        public WinXYSDK.AudioMeterInfoManaged[] GetRemoteAudioMeters()
        {
            return mNativeMedia.GetRemoteAudioMeters();
        }

        public void SetVideoCapturePaused(WinXYSDK.VideoCaptureOrdinalManaged ordinal, bool bPaused)
        {
            mNativeMedia.SetVideoCapturePaused(ordinal, bPaused);
        }
        #endregion

        #region 网管类
        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="url"></param>
        public void accessServerConnect(Uri url)
        {
            // Stores the caller's address, including null, so a later reconnect in
            // onCallStateUpdated follows the same choice.
            mExternalWSUrl = url;
            if (url == null)
            {
                // With no address given, the push server address is asked from the REST client
                // using the cached signalling version.
                url = mRestAPI.getPushServerUri(mSigVersion);
            }
            mAccessMgr.connect(url);
        }

        /// <summary>
        /// 断开
        /// </summary>
        public void accessServerDisconnect()
        {
            mAccessMgr.disconnect();
        }
        #endregion

        /// <summary>
        /// log Mgr Update background upload url
        /// </summary>
        public void logMgrUpdateLogServer()
        {
            // Passes the log server from the REST client to the log uploader.
            mLogMgr.updateLogServer(mRestAPI.getLogServer());
        }

        #region callback
        /// <summary>
        /// Signalling received from the push connection goes to the engine; outgoing signalling
        /// comes back through onCallMsgSendRequest.
        /// </summary>
        public void notifyCallMsgReceived(byte[] sigMsg, bool isSurv)
        {
            mXYSDK.notifyCallMsgReceived(sigMsg, isSurv);
        }

        /// <summary>
        /// A missing or empty address tells the engine the network is gone. Otherwise the provision
        /// is pushed, the server host is resolved through DNS and its first address is sent to the
        /// engine before the network change itself.
        /// </summary>
        public void notifyNetworkChanged(string ipAddr, WinXYSDK.NetworkTypeManaged networkType, string netKey)
        {
            if (ipAddr == null || ipAddr.Length == 0)
            {
                mXYSDK.notifyNetworkChanged("", 0, "");
            }
            else
            {
                updateConfig();
                VellaLix.Service.Types.DBAddressInfo info = mRestAPI.ServerAddress();
                try
                {
                    // DNS failures are logged and the remaining steps still run, so the engine is
                    // always notified of the new address.
                    System.Net.IPAddress[] ips = System.Net.Dns.GetHostAddresses(info.mServerAddress);
                    if (ips != null && ips.Length > 0)
                    {
                        // Only the first resolved address is used; an empty result sends no cloud
                        // address.
                        mXYSDK.setConfig("{\"cloudIPAddress\":\"" + ips[0].ToString() + "\"}");
                    }
                }
                catch (Exception ex)
                {
                    mLogger.Error(ex);
                }
                mXYSDK.notifyNetworkChanged(ipAddr, (Int32)(networkType), netKey);
            }
        }
        #endregion

        /// <summary>
        /// loopTimes is passed through to native media with the wav file path.
        /// </summary>
        public void StartPlayRing(string wavfile, Int32 loopTimes)
        {
            mNativeMedia.StartPlayRing(wavfile, loopTimes);
        }

        public void StopPlayRing()
        {
            mNativeMedia.StopPlayRing();
        }

        /// <summary>
        /// Turns listening on or off for the given audio endpoint.
        /// </summary>
        public void EnableListenTest(WinXYSDK.AudioEndpointOrdinalManaged ordinal, bool bListen)
        {
            mNativeMedia.EnableListenTest(ordinal, bListen);
        }

        /// <summary>
        /// 发送上报设备的信息的请求非阻塞
        /// </summary>
        /// <param name="info"> </param>
        public void reportVersionInfo(VellaLix.Service.Types.RegisterVersionInfo info)
        {
            // Registers the version information over the push connection.
            mAccessMgr.register(info);
        }

        public void startDrawing(string color, int width, System.Collections.Generic.List<System.Windows.Point> pointList)
        {
            // Whiteboard drawing is sent with an empty id, while the annotation variants below
            // pass the caller's cid.
            mWhiteboardMgr.startDrawing(color, width, pointList, "");
        }

        public void continueDrawing(System.Collections.Generic.List<System.Windows.Point> pointList, bool isComplete)
        {
            mWhiteboardMgr.continueDrawing(pointList, isComplete, "");
        }

        public void clearWhiteboard()
        {
            mWhiteboardMgr.clearAllLines();
        }

        /// <summary>
        /// The caller supplies whether the annotation was opened by this side; no field here tracks
        /// it.
        /// </summary>
        public void updateAnnotation(AnnotationStateInfoManaged info, bool mIsOpenBySelf)
        {
            mAnnotationMgr.onAnnotationStateChanged(info, mIsOpenBySelf);
        }

        public void startAnnotationDrawing(string color, int width, System.Collections.Generic.List<System.Windows.Point> pointList, string cid)
        {
            mAnnotationMgr.startDrawing(color, width, pointList, cid);
        }

        public void continueAnnotationDrawing(System.Collections.Generic.List<System.Windows.Point> pointList, bool isComplete, string cid)
        {
            mAnnotationMgr.continueDrawing(pointList, isComplete, cid);
        }

        public void notifyAnnotationRecved(string cid)
        {
            mAnnotationMgr.notifyAnnotationRecved(cid);
        }

        /// <summary>
        /// Sets whether the annotation manager clears lines when annotation starts.
        /// </summary>
        public void SetStartAnnotationWithClear(bool clear)
        {
            mAnnotationMgr.NeedClearLine = clear;
        }

        public void clearAnnotation()
        {
            mAnnotationMgr.clearAllLines();
        }

        #region surveillance
        /// <summary>
        /// Surveillance start and stop pass the camera JSON to the engine as is; results come back
        /// through onSurveillanceLayoutInfoChanged.
        /// </summary>
        public void startSurveillances(string ipcJsonStr)
        {
            mXYSDK.startSurveillances(ipcJsonStr);
        }

        public void stopSurveillances(string ipcJsonStr)
        {
            mXYSDK.stopSurveillances(ipcJsonStr);
        }

        /// <summary>
        /// Returns null for a null or empty engine string, otherwise the parsed JSON; unlike
        /// getStatisticsInfo, nothing is logged.
        /// </summary>
        public Types.StatisticsInfo getSurvStatistics()
        {
            Types.StatisticsInfo statisticsInfo = null;
            string statisticsStr = mXYSDK.getSurvStatistics();
            if (statisticsStr != null && statisticsStr.Length > 0)
            {
                statisticsInfo = (Types.StatisticsInfo)Utils.Common.JsonUtil.toObject(statisticsStr, typeof(Types.StatisticsInfo));
            }
            return statisticsInfo;
        }
        #endregion

        #region WinXYSDKCallbacks
        /// <summary>
        /// Outgoing signalling from the engine is sent over the push connection; isSurv is passed
        /// through.
        /// </summary>
        public void onCallMsgSendRequest(byte[] info, bool isSurv)
        {
            mAccessMgr.sendSignalMessage(info, isSurv);
        }

        public void onCallException(WinXYSDK.CallExceptionInfoManaged info)
        {
            mUIObserver.onCallException(info);
        }

        /// <summary>
        /// Tracks the call index of a call entering the calling state and reconnects the push
        /// connection when a call ends with the single reason checked below, then always relays the
        /// state to the UI.
        /// </summary>
        public void onCallStateUpdated(WinXYSDK.CallStateChangedInfoManaged info)
        {
            if (info.state == WinXYSDK.CallStateManaged.CALL_STATE_CALLING)
            {
                mCallIndex = info.callIndex;
            }
            else if (info.state == WinXYSDK.CallStateManaged.CALL_STATE_ENDED)
            {
                if (info.reason == "SIG:497")
                {
                    // The reconnect uses the stored external address if there is one, otherwise
                    // the push server address from the REST client, the same rule as
                    // accessServerConnect.
                    mAccessMgr.connect(mExternalWSUrl != null ? mExternalWSUrl : mRestAPI.getPushServerUri(mSigVersion));
                }
            }


            mUIObserver.onCallStateUpdated(info);
        }

        public void onOperateRecordAck(string ackData)
        {
            mUIObserver.onOperateRecordAck(ackData);
        }

        public void onRecordingStateChanged(WinXYSDK.RecordStateChangedManaged info)
        {
            mUIObserver.onRecordingStateChanged(info);
        }

        public void onRecordingStateNotification(WinXYSDK.RecordStateNotifyManaged info)
        {
            mUIObserver.onRecordingStateNotification(info);
        }

        public void onIMNotification(WinXYSDK.IMNotificationManaged info)
        {
            mUIObserver.onIMNotification(info);
        }

        /// <summary>
        /// Tries to decode the remote name as base64 UTF-8 text, first as is, then with one and
        /// then two '=' appended. If all three fail, the name stays unchanged; the invitation is
        /// relayed to the UI in every case.
        /// </summary>
        public void onCallInvitation(WinXYSDK.IncomingCallInfoManaged info)
        {
            try
            {
                // UTF8Encoding(false) decodes without a byte order mark; a null name makes Trim
                // throw, so every attempt fails and the name stays null.
                byte[] remoteNameArry = Convert.FromBase64String(info.callInfo.remoteName.Trim());
                UTF8Encoding enc = new UTF8Encoding(false);
                info.callInfo.remoteName = enc.GetString(remoteNameArry);
            }
            catch (Exception)
            {
                try
                {
                    // Covers names sent without their trailing padding, for example 7 characters
                    // become 8.
                    byte[] remoteNameArry = Convert.FromBase64String(info.callInfo.remoteName.Trim() + "=");
                    UTF8Encoding enc = new UTF8Encoding(false);
                    info.callInfo.remoteName = enc.GetString(remoteNameArry);
                }
                catch (Exception)
                {
                    try
                    {
                        byte[] remoteNameArry = Convert.FromBase64String(info.callInfo.remoteName.Trim() + "==");
                        UTF8Encoding enc = new UTF8Encoding(false);
                        info.callInfo.remoteName = enc.GetString(remoteNameArry);
                    }
                    catch (Exception)
                    { }
                }
            }
            mUIObserver.onCallInvitation(info);
        }

        public void onVideoInputException(WinXYSDK.VideoExceptionInfoManaged info)
        {
            mUIObserver.onVideoInputException(info);
        }

        /// <summary>
        /// Uses the same three-step base64 decoding of the remote name as onCallInvitation before
        /// relaying to the UI.
        /// </summary>
        public void onConfCall(WinXYSDK.IncomingCallInfoManaged info)
        {
            try
            {
                byte[] remoteNameArry = Convert.FromBase64String(info.callInfo.remoteName.Trim());
                UTF8Encoding enc = new UTF8Encoding(false);
                info.callInfo.remoteName = enc.GetString(remoteNameArry);
            }
            catch (Exception)
            {
                try
                {
                    byte[] remoteNameArry = Convert.FromBase64String(info.callInfo.remoteName.Trim() + "=");
                    UTF8Encoding enc = new UTF8Encoding(false);
                    info.callInfo.remoteName = enc.GetString(remoteNameArry);
                }
                catch (Exception)
                {
                    try
                    {
                        byte[] remoteNameArry = Convert.FromBase64String(info.callInfo.remoteName.Trim() + "==");
                        UTF8Encoding enc = new UTF8Encoding(false);
                        info.callInfo.remoteName = enc.GetString(remoteNameArry);
                    }
                    catch (Exception)
                    { }
                }
            }
            mUIObserver.onConfCall(info);
        }

        public void onLiveStatusNotification(Int32 callIndex, bool isStart, string uri)
        {
            mUIObserver.onLiveStatusNotification(callIndex, isStart, uri);
        }

        public void onConfereeStateChanged(WinXYSDK.ConfereeStateInfoManaged info)
        {
            mUIObserver.onConfereeStateChanged(info);
        }

        public void onCallEventReport(WinXYSDK.CallEventReportInfoManaged info)
        {
            mUIObserver.onCallEventReport(info);
        }


        public void onCallReplace(WinXYSDK.CallReplaceInfoManaged info)
        {
            mUIObserver.onCallReplace(info);
        }

        /// <summary>
        /// The UI is notified first, then the whiteboard manager with whether this side opened the
        /// board.
        /// </summary>
        public void onWhiteboardStateChanged(WinXYSDK.WhiteboardStateInfoManaged info)
        {
            mUIObserver.onWhiteboardStateChanged(info);
            mWhiteboardMgr.onWhiteboardStateChanged(info, mWhiteboardOpenBySelf);
        }

        public void onAnnotationStateChanged(WinXYSDK.AnnotationStateInfoManaged info)
        {
            mUIObserver.onAnnotationStateChanged(info);
        }

        public void onSocksProxyValidateCompleted(string errorCode)
        {
            mUIObserver.onSocksProxyValidateCompleted(errorCode);
        }

        /// <summary>
        /// Microphone data from the audio engine is relayed to the UI observer as a pointer and
        /// length, with the format fields unchanged.
        /// </summary>
        public void onMicDataByAEReady(bool isFloat, UInt32 samplesPerSec, UInt32 numChannels, UInt32 bitsPerSample,
            UInt32 containerSize, UInt64 timeStamp, IntPtr dataPtr, UInt32 dataLen)
        {
            mUIObserver.onMicDataByAEReady(isFloat, samplesPerSec, numChannels, bitsPerSample, containerSize, timeStamp, dataPtr, dataLen);
        }

        public void onConfMgmtStateChanged(WinXYSDK.ConfMgmtInfoManaged info)
        {
            mUIObserver.onConfMgmtStateChanged(info);
        }

        /// <summary>
        /// Registers a capture request with native media before the UI is told; the frame rate is
        /// cast to int, so 29.97 becomes 29.
        /// </summary>
        public void onVideoSourceRequested(WinXYSDK.VideoStreamRequestInfoManaged info)
        {
            mNativeMedia.AddVideoCapRequest(info.sourceId, info.isContent, info.width, info.height, (int)(info.framerate));
            mUIObserver.onVideoSourceRequested(info);
        }

        /// <summary>
        /// Removes the capture request from native media, then notifies the UI.
        /// </summary>
        public void onVideoSourceReleased(WinXYSDK.SourceIDInfoManaged info)
        {
            mNativeMedia.RemoveVideoCapRequest(info.sourceId, info.isContent);
            mUIObserver.onVideoSourceReleased(info);
        }

        /// <summary>
        /// Audio capture streams are added or removed in native media by source id, content flag
        /// and source key, then the UI is notified.
        /// </summary>
        public void onAudioSourceRequested(WinXYSDK.SourceIDInfoManaged info)
        {
            mNativeMedia.AddAudioCaptureStream(info.sourceId, info.isContent, info.sourceKey);
            mUIObserver.onAudioSourceRequested(info);
        }

        public void onAudioSourceReleased(WinXYSDK.SourceIDInfoManaged info)
        {
            mNativeMedia.RemoveAudioCaptureStream(info.sourceId, info.isContent, info.sourceKey);
            mUIObserver.onAudioSourceReleased(info);
        }

        /// <summary>
        /// Audio sink requests and releases only update native media; the UI is not notified.
        /// </summary>
        public void onAudioSinkRequested(WinXYSDK.SourceIDInfoManaged info)
        {
            mNativeMedia.AddAudioRenderStream(info.sourceId, info.isContent, info.sourceKey);
        }

        public void onAudioSinkReleased(WinXYSDK.SourceIDInfoManaged info)
        {
            mNativeMedia.RemoveAduioRenderStream(info.sourceId, info.isContent, info.sourceKey);
        }

        /// <summary>
        /// CDR and event reports from the engine are sent to the server through the REST client.
        /// </summary>
        public void onCDRReport(WinXYSDK.CDREventInfoManaged info)
        {
            mRestAPI.sendCDRReport(info);
        }

        public void onEventReport(WinXYSDK.EventReportInfoManaged info)
        {
            mRestAPI.sendEventReport(info);
        }

        /// <summary>
        /// Converts each active layout entry into a stream record for native media, then relays the
        /// original layout to the UI. A null layout is ignored and the UI is not notified.
        /// </summary>
        public void onVideoStreamChanged(WinXYSDK.LayoutChangedInfoManaged info)
        {
            Int32 i;
            if (info == null)
                return;
            System.Collections.Generic.List<WinXYSDK.VideoStreamInfoManaged> videoStreams = new System.Collections.Generic.List<WinXYSDK.VideoStreamInfoManaged>();
            for (i = 0; i < info.layoutInfos.Length; i++)
            {
                // Entries in any other video state are left out of the list, so native media only
                // renders the active ones.
                if (info.layoutInfos[i].layoutVideoState == LayoutVideoStateManaged.ANS_VIDEO_STATE_ACTIVE)
                {
                    WinXYSDK.VideoStreamInfoManaged item = new WinXYSDK.VideoStreamInfoManaged();
                    item.sourceID = info.layoutInfos[i].dataSourceID;
                    item.bAudioMuted = info.layoutInfos[i].isAudioMute;
                    // The view handle comes from the layout resource, which the constructor built
                    // from native media's render pool.
                    item.viewHandle = info.layoutInfos[i].layoutUIResources.viewId;

                    // Only PC clients decode display names; every other client type gets an empty
                    // name.
                    if (mWinDeviceType == VellaLix.Service.Types.WinDeviceType.PC_CLIENT)
                    {
                        string remoteName = info.layoutInfos[i].remoteName ?? "";
                        // Pads the name with '=' to a multiple of four before decoding, for
                        // example length 6 gains 2 and length 8 gains none; a null name becomes
                        // empty text.
                        byte[] remoteNameArry = Convert.FromBase64String(remoteName.PadRight(remoteName.Length + (4 - remoteName.Length % 4) % 4, '='));
                        UTF8Encoding enc = new UTF8Encoding(false);
                        item.displayName = enc.GetString(remoteNameArry);
                    }
                    else
                    {
                        item.displayName = "";
                    }
                    videoStreams.Add(item);
                }
            }

            // The full active list replaces native media's streams on every layout change, so
            // inactive entries stop being rendered.
            mNativeMedia.UpdateVideoStreams(videoStreams.ToArray());

            mUIObserver.onVideoStreamChanged(info);

        }

        public void onHoldMedia(Int32 callIndex, bool onHold)
        {
            mUIObserver.onHoldMedia(callIndex, onHold);
        }

        public void onHowlingDetected(bool detected)
        {
            mUIObserver.onHowlingDetected(detected);
        }

        public void onNetworkIndicatorLevel(Int32 level)
        {
            mUIObserver.onNetworkIndicatorLevel(level);
        }

        public void onRosterChanged(WinXYSDK.RosterInfoManaged rosterInfo)
        {
            mUIObserver.onRosterChanged(rosterInfo);
        }

        public void onFileReady()
        {
        }

        public void onRecordExpired()
        {
        }

        public void onFaceDetected()
        {
        }

        public void onMotionDetected()
        {
        }

        public void onHowlingDetected()
        {
        }

        public void onAiFaceRecv(WinXYSDK.AIParamManaged info)
        {
            mUIObserver.onAiFaceRecv(info);
        }

        public void onBroadcastRecv(string info)
        {
            mUIObserver.onBroadcastRecv(info);
        }

        public void onInspectionInfoChange(WinXYSDK.InspectionInfoManaged info)
        {
            mUIObserver.onInspectionInfoChange(info);
        }

        public void onMicClippingDetected()
        {
            mUIObserver.onMicClippingDetected();
        }

        /// <summary>
        /// The engine's volume request goes straight to native media in decibels; the UI is not
        /// notified.
        /// </summary>
        public void onSetMicVolumeRequest(WinXYSDK.MicVolumeInfoManaged info)
        {
            mNativeMedia.SetMicEndpointVolume(info.volumeDB);
        }

        public void onMicArrayBestMicChanged(WinXYSDK.MicArrayBestMicInfoManaged info)
        {
            mUIObserver.onMicArrayBestMicChanged(info);
        }

        public void onUdpBlockReport()
        {
            mUIObserver.onUdpBlockReport();
        }

        public void onStartMotor(WinXYSDK.CameraOperateManaged info)
        {
            mUIObserver.onStartMotor(info);
        }

        public void onStopMotor()
        {
            mUIObserver.onStopMotor();
        }

        public void onStopTiltCamera()
        {
            mUIObserver.onStopTiltCamera();
        }

        public void onStopZoom()
        {
            mUIObserver.onStopZoom();
        }

        public void onUploadFile()
        {
        }

        public void onEVBiasChange()
        {
        }

        public void onEVBiasReset()
        {
        }

        public void onVideoStatusChange()
        {
        }

        public void onRelayInfoChanged()
        {
        }

        public void onMediaException()
        {
        }

        public void onDummyKeyFrameRequest()
        {
        }

        /// <summary>
        /// Logs every field of the event, starts native rendering when playback starts, stops it on
        /// end or error, and relays every event to the UI.
        /// </summary>
        public void onMediaFileEvent(MediaFileEventArgMananged arg)
        {
            mLogger.Info("onMediaFileEvent: event type " + arg.eventType + " error code "
                + arg.errorCode + " progress " + arg.position + " hasAudio " + arg.hasAudio
                + " hasVideo " + arg.hasVideo + " width " + arg.videoWidth + " height " + arg.videoHeight
                + " aw " + arg.aspectRatioW + " ah " + arg.aspectRatioH + " duration " + arg.duration);
            switch (arg.eventType)
            {
                case MediaFileEventTypeMananged.MEDIAFILE_EVENTSTARTED:
                    mNativeMedia.StartMediafileRendering();
                    break;
                case MediaFileEventTypeMananged.MEDIAFILE_EVENTENDED:
                case MediaFileEventTypeMananged.MEDIAFILE_EVENTERROR:
                    mNativeMedia.StopMediafileRendering();
                    break;
                default:
                    break;
            }

            mUIObserver.onMediaFileEvent(arg);
        }

        public void onDualStreamStateChanged(Int32 callIndex, WinXYSDK.DualStreamStateManaged state, WinXYSDK.DualStreamModeManaged mode, string reason)
        {
            mUIObserver.onDualStreamStateChanged(callIndex, state, mode, reason);
        }

        public void onExStreamStateChanged(WinXYSDK.ExStreamStateManaged info)
        {
            mUIObserver.onExStreamStateChanged(info);
        }

        public void onExStreamVideoReceived(WinXYSDK.ExStreamVideoInfoManaged info)
        {
            mUIObserver.onExStreamVideoReceived(info);
        }

        public void onExStreamVideoRemoved(WinXYSDK.ExStreamVideoInfoManaged info)
        {
            mUIObserver.onExStreamVideoRemoved(info);
        }
        #endregion


        #region Native Media
        public void onEncoderCapabilityChanged(WinXYSDK.VideoStreamNameManaged streamName, bool available)
        {

        }

        /// <summary>
        /// The UI hears only about changes made outside this client. For speaker or microphone
        /// changes, the current device volume is then read from native media and passed to the
        /// engine, which is skipped when native media returns null.
        /// </summary>
        public void onAudioVolumeChanged(WinXYSDK.AudioDeviceTypeManaged type, bool changedBySelf)
        {
            if (!changedBySelf)
            {
                mUIObserver.onAudioVolumeChanged(type, changedBySelf);
            }
            WinXYSDK.AudioDeviceTypeManaged deviceType;
            WinXYSDK.AudioDeviceEventManaged devEvt = null;
            if (type == WinXYSDK.AudioDeviceTypeManaged.AUDIO_DEVICE_SPK)
            {
                deviceType = WinXYSDK.AudioDeviceTypeManaged.AUDIO_DEVICE_SPK;
                devEvt = mNativeMedia.GetAudioDeviceVolume(deviceType);
                if (devEvt != null)
                    mXYSDK.notifyAudioDeviceEvent(deviceType, devEvt);
            }

            // Each branch handles one device type; other types only reach the UI.
            if (type == WinXYSDK.AudioDeviceTypeManaged.AUDIO_DEVICE_MIC)
            {
                deviceType = WinXYSDK.AudioDeviceTypeManaged.AUDIO_DEVICE_MIC;
                devEvt = mNativeMedia.GetAudioDeviceVolume(deviceType);
                if (devEvt != null)
                    mXYSDK.notifyAudioDeviceEvent(deviceType, devEvt);
            }
        }

        public void onMediaDeviceChanged(WinXYSDK.MediaDevEventParamManaged evtParam)
        {
            mUIObserver.onMediaDeviceChanged(evtParam);
        }

        public void onCameraCardHasContent(bool hasContent)
        {
            mUIObserver.onCameraCardHasContent(hasContent);
        }

        public void onMediaDeviceError(WinXYSDK.MediaDevErrorParamManaged errParam)
        {
            mUIObserver.onMediaDeviceError(errParam);
        }

        /// <summary>
        /// Passes the device parameters native media reports after a reset straight to the engine.
        /// </summary>
        public void onAudioDeviceReset(WinXYSDK.AudioDeviceTypeManaged type, WinXYSDK.AudioDeviceParamManaged param)
        {
            mXYSDK.setAudioDeviceParam(type, param);
        }

        public void onMicConnectionStatusChanged(WinXYSDK.MicConnectionStatusManaged statusParam)
        {
            mUIObserver.onMicConnectionStatusChanged(statusParam);
        }

        public void onVideoCaptureEvent(WinXYSDK.VideoCaptureDevEventManaged evt, WinXYSDK.VideoCaptureDevEventParamManaged param)
        {
            mUIObserver.onVideoCaptureEvent(evt, param);
        }

        public void OnAppWindowCaptureState(bool isClosed, bool isOccluded, bool isPaused)
        {
            mUIObserver.OnAppWindowCaptureState(isClosed, isOccluded, isPaused);
        }
        #endregion


        #region Children Surveillance Callback
        /// <summary>
        /// Parses the layout JSON, hands native media the entries whose stream has been received,
        /// then relays the original text to the UI. If parsing gives null, nothing is updated or
        /// relayed.
        /// </summary>
        public void onSurveillanceLayoutInfoChanged(string layoutStr)
        {
            VellaLix.Service.Types.SurResp layoutResp = (VellaLix.Service.Types.SurResp)VellaLix.Utils.Common.JsonUtil.toObject(layoutStr, typeof(VellaLix.Service.Types.SurResp));

            if (layoutResp == null)
                return;

            System.Collections.Generic.List<WinXYSDK.VideoStreamInfoManaged> videoStreams = new System.Collections.Generic.List<WinXYSDK.VideoStreamInfoManaged>();
            for (int i = 0; i < layoutResp.layoutList.Count; i++)
            {
                VellaLix.Service.Types.SurRespItemModel itemModel = layoutResp.layoutList[i];
                // Only entries that have received their stream are rendered; their audio is marked
                // unmuted and names are empty.
                if (itemModel.status == VellaLix.Service.Types.SurveillanceStatus.SURVEILLANCE_STATUS_STREAM_RECEIVED)
                {
                    VideoStreamInfoManaged item = new VideoStreamInfoManaged();
                    item.sourceID = itemModel.dataSourceID;
                    item.bAudioMuted = false;
                    // The numeric view handle from the JSON is turned into a window pointer for
                    // native media.
                    item.viewHandle = new IntPtr(itemModel.viewHandler);
                    item.displayName = "";
                    videoStreams.Add(item);
                }
            }
            mNativeMedia.UpdateVideoStreams(videoStreams.ToArray());
            mUIObserver.onSurveillanceLayoutInfoChanged(layoutStr);
        }

        public void onVideoInputAbnormalDetected(bool bFrozen, bool bPureColor)
        {
            mUIObserver.onVideoInputAbnormalDetected(bFrozen, bPureColor);
        }
        #endregion


        #region 第三方登录 invokeJsonApi
        /**
        *获取第三方Oauth信息
        */
        public void restGetThirdPlatform()
        {
            mRestAPI.GetThirdPlatform();
        }

        /// <summary>
        /// Passes the login type, code and person id to the REST client.
        /// </summary>
        public void restThirdLogin(string type, string code, string personid)
        {
            mRestAPI.restThirdLogin(type, code, personid);
        }
        #endregion

        /**
    *获得最近通话记录，不需要参数
    *成功回调
    */
        public void restGetCallHistory()
        {
            mRestAPI.GetCallHistory();
        }

        public void setWhiteBordUrlPrefix(string prefix)
        {
            mWhiteboardMgr.setHostUrlPrefix(prefix);
        }

        /// <summary>
        /// uid defaults to -1 and is passed through unchanged.
        /// </summary>
        public void getCloudMeetingList(int uid = -1)
        {
            mRestAPI.getCloudMeetingList(uid);
        }

        public void onVideoStreamInfo(WinXYSDK.VideoStreamInfoManagedAnnotation info)
        {
            mUIObserver.onVideoStreamInfo(info);
        }


        public void restGetVodFolderInfo()
        {
            mRestAPI.GetVodFolderListinfo();
        }

        public void getLoginQRInfo()
        {
            mRestAPI.GetLoginQRInfo();
        }

        public void getLoginQRcodeStatus()
        {
            mRestAPI.GetLoginQRcodeStatus();
        }

        public void QRLogin()
        {
            mRestAPI.QRlogin();
        }

        public void RestCheckAutoScanLogin(Service.Types.ScanLoginTickets ticket)
        {
            mRestAPI.CheckAutoScanLogin(ticket);
        }

        /// <summary>
        /// Returns the stored QR login configuration text; updateQRloginConfig replaces it.
        /// </summary>
        public string dbGetQRloginConfig()
        {
            return mDbMgr.GetQRloginConfigr();
        }

        public void updateQRloginConfig(Service.Types.DBQRloginConfig config)
        {
            mDbMgr.updateQRloginConfig(config);
        }

        public void getmeetingSchduler(double starttime)
        {
            mRestAPI.getmeetingSchduler(starttime);
        }

        public void dbUpdateEnterpriseDomain(Service.Types.DBEnterpriseDomain domain)
        {
            mDbMgr.UpdateEnterpriseDomain(domain);
        }
        public Service.Types.DBEnterpriseDomain getEnterpriseDomain()
        {
            return mDbMgr.GetEnterpriseDomain();
        }

        public void getLdapEnterpriseDomain(string emailOrDomain)
        {
            mRestAPI.GetLdapEnterpriseDomain(emailOrDomain);
        }

        public bool getEnteringTone()
        {
            return mDbMgr.GetEnteringTone();
        }

        public void dbUpdateEnteringTone(bool flag)
        {
            mDbMgr.UpdateEnteringTone(flag);
        }

        public void restVerifyCodeLogin(string cellphone, string verifyCode, string displayname)
        {
            mRestAPI.restVerifyCodeLogin(cellphone, verifyCode, displayname);
        }

        public void restAnonymousVerficationCode(string cellphone)
        {
            mRestAPI.restGetAnonymousVerficationCode(cellphone);
        }

        public bool getUserFirstExperience(string userID)
        {
            return mDbMgr.getUserFirstExperience(userID);
        }

        public void AddUserFirstExperience(string userID)
        {
            mDbMgr.AddUserFirstExperience(userID);
        }

        public void RestRegisterAndLoginSetInfo(string mAnonymousNewUserDisplayname, string mAnonymousNewUserPassword, string AnonymousName)
        {
            mRestAPI.RestRegisterAndLoginSetInfo(mAnonymousNewUserDisplayname, mAnonymousNewUserPassword, AnonymousName);
        }

        #region user auto login
        /// <summary>
        /// Stores auto-login data only when user name, password and response text are non-blank and
        /// the start time is set; otherwise it returns without touching the store.
        /// </summary>
        public void updateOrAddUserAutoLoginInfo(string username, string pwd, DateTime startTime, string loginResponseInfo)
        {
            if (String.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(pwd) || string.IsNullOrWhiteSpace(loginResponseInfo) || startTime == DateTime.MinValue)
            {
                return;
            }
            mDbMgr.updateOrAddUserAutoLoginInfo(username, pwd, startTime, loginResponseInfo);
        }

        /// <summary>
        /// Returns null without reading the store when user name or password is blank.
        /// </summary>
        public VellaLix.Service.Types.UserLoginAutoInfo getUserAutoLoginInfo(string username, string pwd)
        {
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(pwd))
            {
                return null;
            }
            return mDbMgr.getUserAutoLoginInfo(username, pwd);
        }

        public void DelteAllUserLoginAutoInfo()
        {
            mDbMgr.DelteAllUserLoginAutoInfo();
        }

        #endregion

        /// <summary>
        /// The caller's action and parameter map are passed through unchanged to the REST query.
        /// </summary>
        public void restGetZoneDomain(Action action, Dictionary<string, Object> paramMap)
        {
            mRestAPI.QueryZoneDomain(action, paramMap);
        }

        public void onInOutReminder(WinXYSDK.InOutReminderManaged inOutObj)
        {
            mUIObserver.onInOutReminder(inOutObj);
        }


        public void OnNeedChangeCallMode(WinXYSDK.CallModeInfoManaged info)
        {
            mUIObserver.OnNeedChangeCallMode(info);
        }

        /// <summary>
        /// detect is passed through with the login path and token.
        /// </summary>
        public void SetLoginPath(string loginPath, string loginToken, bool detect)
        {
            mRestAPI.SetLoginPath(loginPath, loginToken,detect);
        }


        public void LXLogin(string token, string path)
        {
            mRestAPI.LXlogin(token, path);
        }

        /// <summary>
        /// Inverts the flag: suspending turns loopback content capture off and resuming turns it
        /// back on, the same switch dualStreamStart and dualStreamStop set.
        /// </summary>
        public void suspendAudioShareContent(bool isSuspended)
        {
            mNativeMedia.SetLoopbackCaptureAsContent(!isSuspended);
        }
        /// <summary>
        /// Relays the list of current speakers to the UI observer.
        /// </summary>
        public void onCurrentSpeakers(IList<WinXYSDK.SpeakersInfoPutManaged> speakersList)
        {
            mUIObserver.onCurrentSpeakers(speakersList);
        }

        public void restGetCallUrlInfoUseVcnumber(string number)
        {
            mRestAPI.getCallUrlInfoUseVcnumber(number);
        }

        public void restGetOnlyScheduledCall(string meetingNumber)
        {
            mRestAPI.restGetOnlyScheduledCall(meetingNumber);
        }
        /// <summary>
        /// flag is passed through unchanged with the meeting number.
        /// </summary>
        public void restModifyConferenceConfig(string meetingNumber, bool flag)
        {
            mRestAPI.restModifyConferenceConfig(meetingNumber, flag);
        }
    }
}
