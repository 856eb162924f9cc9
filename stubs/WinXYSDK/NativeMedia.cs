// Stand-in for the native media SDK (WinXYSDK): NativeMedia, the host of the media devices (cameras, microphones,
// speakers, screen capture, renderers). It offers a small fixed set of devices, remembers the cameras chosen, volumes,
// mutes and camera settings in memory and reads them back. The renderer is not rebuilt: GetVideoElement* give null.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WinXYSDK
{
    public class NativeMedia
    {
        private static readonly NativeMedia sInstance = new NativeMedia();

        public static NativeMedia GetInstance()
        {
            return sInstance;
        }

        private class Device
        {
            public string name;
            public string symbolicLink;
            public string deviceId;
            public int maxWidth;
            public int maxHeight;
            public int maxFrameRate;
        }

        private class ControlValue
        {
            public int value;
            public bool isAuto;
        }

        // The range every camera control and video proc-amp property offers.
        private const int CONTROL_MIN = 0;
        private const int CONTROL_MAX = 100;
        private const int CONTROL_STEP = 1;
        private const int CONTROL_DEFAULT = 50;

        private readonly Dictionary<MediaDevTypeManaged, Device[]> mDevices = new Dictionary<MediaDevTypeManaged, Device[]>
        {
            { MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP, new[] {
                new Device { name = "Stand-in HD Camera", symbolicLink = "standin:videocap:0", deviceId = "standin-cam-0",
                    maxWidth = 1920, maxHeight = 1080, maxFrameRate = 30 },
                new Device { name = "Stand-in USB Camera", symbolicLink = "standin:videocap:1", deviceId = "standin-cam-1",
                    maxWidth = 1280, maxHeight = 720, maxFrameRate = 30 } } },
            { MediaDevTypeManaged.MEDIADEV_TYPE_AUDIOCAPTURE, new[] {
                new Device { name = "Stand-in Microphone", symbolicLink = "standin:audiocapture:0", deviceId = "standin-mic-0" },
                new Device { name = "Stand-in Headset Microphone", symbolicLink = "standin:audiocapture:1", deviceId = "standin-mic-1" } } },
            { MediaDevTypeManaged.MEDIADEV_TYPE_AUDIORENDER, new[] {
                new Device { name = "Stand-in Speakers", symbolicLink = "standin:audiorender:0", deviceId = "standin-spk-0" },
                new Device { name = "Stand-in Headphones", symbolicLink = "standin:audiorender:1", deviceId = "standin-spk-1" } } },
        };

        private readonly object mLock = new object();
        private int mMaxRecvVideo;
        private IntPtr[] mRenderPool = new IntPtr[0];

        // chosen cameras, by ordinal
        private readonly Dictionary<VideoCaptureOrdinalManaged, string> mCameraDev = new Dictionary<VideoCaptureOrdinalManaged, string>();
        private readonly Dictionary<VideoCaptureOrdinalManaged, VideoCaptureCapabilityManaged> mCameraLimit = new Dictionary<VideoCaptureOrdinalManaged, VideoCaptureCapabilityManaged>();
        private readonly HashSet<VideoCaptureOrdinalManaged> mCamerasStarted = new HashSet<VideoCaptureOrdinalManaged>();
        private readonly HashSet<VideoCaptureOrdinalManaged> mCamerasPaused = new HashSet<VideoCaptureOrdinalManaged>();
        private readonly Dictionary<VideoCaptureOrdinalManaged, bool[]> mFlipping = new Dictionary<VideoCaptureOrdinalManaged, bool[]>();
        private readonly Dictionary<string, ControlValue> mControls = new Dictionary<string, ControlValue>();

        private int mSpeakerVolume = 50;
        private bool mMicMute;
        private float mSpeakerScaler = 1.0f;
        private float mMicScaler = 1.0f;

        private bool mExternalPeopleVideo, mExternalPeopleAudio, mExternalContentVideo, mExternalContentAudio;

        private NativeMedia()
        {
        }

        private Device FindDevice(MediaDevTypeManaged type, string symbolicLink)
        {
            Device[] list;
            if (symbolicLink == null || !mDevices.TryGetValue(type, out list))
            {
                return null;
            }
            return Array.Find(list, d => d.symbolicLink == symbolicLink);
        }

        private Device CameraOf(VideoCaptureOrdinalManaged ordinal)
        {
            string link;
            if (mCameraDev.TryGetValue(ordinal, out link))
            {
                return FindDevice(MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP, link);
            }
            return mDevices[MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP][0];
        }

        #region startup
        public bool Startup(INativeMediaCallbacks callbacks, bool enableAudio, int maxRecvVideo, bool hwEncoding,
            IconDataManaged iconData, SoftSysTypeManaged sysType, bool forceBaseRender)
        {
            lock (mLock)
            {
                mMaxRecvVideo = maxRecvVideo > 0 ? maxRecvVideo : 1;
                // Handles standing for the renderer's views; nothing draws into them.
                mRenderPool = new IntPtr[mMaxRecvVideo];
                for (int i = 0; i < mRenderPool.Length; i++)
                {
                    mRenderPool[i] = new IntPtr(i + 1);
                }
            }
            return true;
        }

        public void Shutdown()
        {
            lock (mLock)
            {
                mCamerasStarted.Clear();
            }
        }

        public bool IsIntelMediaSDKAvailable()
        {
            return false;
        }

        public IntPtr[] GetRenderPool()
        {
            lock (mLock)
            {
                return (IntPtr[])mRenderPool.Clone();
            }
        }

        public IntPtr GetExStreamRender()
        {
            return IntPtr.Zero;
        }

        public IntPtr[] GetVAProcessorPool()
        {
            return null;
        }
        #endregion

        #region devices
        public MediaDevInfoManaged[] GetDevList(MediaDevTypeManaged type)
        {
            Device[] list;
            if (!mDevices.TryGetValue(type, out list))
            {
                return new MediaDevInfoManaged[0];
            }
            return Array.ConvertAll(list, d => new MediaDevInfoManaged { devName = d.name, symbolicLink = d.symbolicLink, deviceId = d.deviceId });
        }

        public DisplayDevInfoManaged[] GetDisplayDevList()
        {
            return new DisplayDevInfoManaged[0];
        }

        /// <summary>Remembers the camera chosen for its ordinal; an unknown device is not taken.</summary>
        public void ChooseDev(ChooseDevParamManaged param)
        {
            if (param == null || param.devType != MediaDevTypeManaged.MEDIADEV_TYPE_VIDEOCAP
                || FindDevice(param.devType, param.symbolicLink) == null)
            {
                return;
            }
            lock (mLock)
            {
                mCameraDev[param.vidCapOrdinal] = param.symbolicLink;
            }
        }

        public bool SetDefaultAudioPlaybackDevice(string symbolicLink)
        {
            return FindDevice(MediaDevTypeManaged.MEDIADEV_TYPE_AUDIORENDER, symbolicLink) != null;
        }
        #endregion

        #region camera
        public void StartCamera(VideoCaptureOrdinalManaged ordinal, bool useDshow, bool rgbFormat, int skipFrameCnt)
        {
            lock (mLock)
            {
                mCamerasStarted.Add(ordinal);
            }
        }

        public void StopCamera(VideoCaptureOrdinalManaged ordinal, bool shutDown)
        {
            lock (mLock)
            {
                mCamerasStarted.Remove(ordinal);
            }
        }

        public void SetVideoCapturePaused(VideoCaptureOrdinalManaged ordinal, bool bPaused)
        {
            lock (mLock)
            {
                if (bPaused)
                    mCamerasPaused.Add(ordinal);
                else
                    mCamerasPaused.Remove(ordinal);
            }
        }

        public void SelectVideoInput(VideoStreamTypeManaged streamType, VideoCaptureOrdinalManaged videoInput)
        {
        }

        public void SetLocalPreviewFlipping(VideoCaptureOrdinalManaged ordinal, bool flipping)
        {
        }

        public void ShowLocalPreviewMuteIcon(VideoCaptureOrdinalManaged ordinal, bool bShowMuteIcon)
        {
        }

        public void SetXYLinkVGA_DVIFormat(VideoCaptureOrdinalManaged videoInput, XYLinkVGAFormatManaged fmt)
        {
        }

        public void SetVideoCaptureLatency(VideoCaptureOrdinalManaged ordinal, int latency)
        {
        }

        public void SetVideoPreprocessorParam(VideoCaptureOrdinalManaged ordinal, VideoPreprocessorNameManaged name, VideoPreprocessorParamManaged param)
        {
        }

        public void SetCameraCapabilityLimit(VideoCaptureOrdinalManaged ordinal, VideoCaptureCapabilityManaged cap)
        {
            if (cap == null)
            {
                return;
            }
            lock (mLock)
            {
                mCameraLimit[ordinal] = new VideoCaptureCapabilityManaged { width = cap.width, height = cap.height, frameRate = cap.frameRate };
            }
        }

        /// <summary>The largest format the camera chosen for the ordinal captures.</summary>
        public VideoCaptureCapabilityManaged GetMaxCameraCapability(VideoCaptureOrdinalManaged ordinal)
        {
            lock (mLock)
            {
                Device cam = CameraOf(ordinal);
                if (cam == null)
                {
                    return null;
                }
                return new VideoCaptureCapabilityManaged { width = cam.maxWidth, height = cam.maxHeight, frameRate = cam.maxFrameRate };
            }
        }

        /// <summary>The format the camera of the ordinal is sending (its maximum within the limit set), or null when it
        /// is not capturing. Read by WinXYSDK for its statistics.</summary>
        internal VideoCaptureCapabilityManaged GetCaptureFormat(VideoCaptureOrdinalManaged ordinal)
        {
            lock (mLock)
            {
                Device cam = CameraOf(ordinal);
                if (cam == null || !mCamerasStarted.Contains(ordinal) || mCamerasPaused.Contains(ordinal))
                {
                    return null;
                }
                VideoCaptureCapabilityManaged cap = new VideoCaptureCapabilityManaged { width = cam.maxWidth, height = cam.maxHeight, frameRate = cam.maxFrameRate };
                VideoCaptureCapabilityManaged limit;
                if (mCameraLimit.TryGetValue(ordinal, out limit) && limit.width * limit.height < cap.width * cap.height)
                {
                    cap.width = limit.width;
                    cap.height = limit.height;
                }
                if (limit != null && limit.frameRate > 0 && limit.frameRate < cap.frameRate)
                {
                    cap.frameRate = limit.frameRate;
                }
                return cap;
            }
        }

        private bool GetRange(ref int minVal, ref int maxVal, ref int step, ref int defaultVal, ref bool supportAuto)
        {
            minVal = CONTROL_MIN;
            maxVal = CONTROL_MAX;
            step = CONTROL_STEP;
            defaultVal = CONTROL_DEFAULT;
            supportAuto = true;
            return true;
        }

        private bool GetControl(string key, ref int val, ref bool isAuto)
        {
            lock (mLock)
            {
                ControlValue v;
                if (!mControls.TryGetValue(key, out v))
                {
                    v = new ControlValue { value = CONTROL_DEFAULT, isAuto = true };
                }
                val = v.value;
                isAuto = v.isAuto;
                return true;
            }
        }

        private bool SetControl(string key, int val, bool isAuto)
        {
            if (!isAuto && (val < CONTROL_MIN || val > CONTROL_MAX))
            {
                return false;
            }
            lock (mLock)
            {
                ControlValue v;
                if (!mControls.TryGetValue(key, out v))
                {
                    v = new ControlValue { value = CONTROL_DEFAULT };
                    mControls[key] = v;
                }
                if (!isAuto)
                {
                    v.value = val;
                }
                v.isAuto = isAuto;
                return true;
            }
        }

        public bool CameraControl_GetRange(VideoCaptureOrdinalManaged ordinal, CameraControlProperty camCtrlProperty,
            ref int minVal, ref int maxVal, ref int step, ref int defaultVal, ref bool supportAuto)
        {
            return GetRange(ref minVal, ref maxVal, ref step, ref defaultVal, ref supportAuto);
        }

        public bool CameraControl_GetValue(VideoCaptureOrdinalManaged ordinal, CameraControlProperty camCtrlProperty, ref int val, ref bool isAuto)
        {
            return GetControl("cc:" + ordinal + ":" + (int)camCtrlProperty, ref val, ref isAuto);
        }

        public bool CameraControl_SetValue(VideoCaptureOrdinalManaged ordinal, CameraControlProperty camCtrlProperty, int val, bool isAuto)
        {
            return SetControl("cc:" + ordinal + ":" + (int)camCtrlProperty, val, isAuto);
        }

        public bool CameraVideoProcAmp_GetRange(VideoCaptureOrdinalManaged ordinal, VideoProcAmpProperty procAmpProperty,
            ref int minVal, ref int maxVal, ref int step, ref int defaultVal, ref bool supportAuto)
        {
            return GetRange(ref minVal, ref maxVal, ref step, ref defaultVal, ref supportAuto);
        }

        public bool CameraVideoProcAmp_GetValue(VideoCaptureOrdinalManaged ordinal, VideoProcAmpProperty procAmpProperty, ref int val, ref bool isAuto)
        {
            return GetControl("pa:" + ordinal + ":" + (int)procAmpProperty, ref val, ref isAuto);
        }

        public bool CameraVideoProcAmp_SetValue(VideoCaptureOrdinalManaged ordinal, VideoProcAmpProperty procAmpProperty, int val, bool isAuto)
        {
            return SetControl("pa:" + ordinal + ":" + (int)procAmpProperty, val, isAuto);
        }

        public bool CameraControl_SetFlipping(VideoCaptureOrdinalManaged ordinal, bool bMirror, bool bFlip)
        {
            lock (mLock)
            {
                mFlipping[ordinal] = new[] { bMirror, bFlip };
            }
            return true;
        }

        public bool CameraControl_GetFlipping(VideoCaptureOrdinalManaged ordinal, ref bool bMirror, ref bool bFlip)
        {
            lock (mLock)
            {
                bool[] f;
                if (mFlipping.TryGetValue(ordinal, out f))
                {
                    bMirror = f[0];
                    bFlip = f[1];
                }
                else
                {
                    bMirror = false;
                    bFlip = false;
                }
            }
            return true;
        }
        #endregion

        #region audio
        public void SetSpeakerVolume(int volume)
        {
            lock (mLock)
            {
                mSpeakerVolume = Math.Max(0, Math.Min(100, volume));
            }
        }

        public int GetSpeakerVolume()
        {
            lock (mLock)
            {
                return mSpeakerVolume;
            }
        }

        public void SetSpeakerMute(bool bMute)
        {
        }

        public void SetMicMute(bool bMute)
        {
            lock (mLock)
            {
                mMicMute = bMute;
            }
        }

        /// <summary>Whether the system microphone is muted. Read by WinXYSDK for its statistics.</summary>
        internal bool IsMicMuted
        {
            get { lock (mLock) { return mMicMute; } }
        }

        public float GetSpeakerEndpointVolumeScaler()
        {
            lock (mLock)
            {
                return mSpeakerScaler;
            }
        }

        public void SetSpeakerEndpointVolumeScaler(float level)
        {
            lock (mLock)
            {
                mSpeakerScaler = Math.Max(0.0f, Math.Min(1.0f, level));
            }
        }

        public float GetMicEndpointVolumeScaler()
        {
            lock (mLock)
            {
                return mMicScaler;
            }
        }

        public void SetMicEndpointVolumeScaler(float level)
        {
            lock (mLock)
            {
                mMicScaler = Math.Max(0.0f, Math.Min(1.0f, level));
            }
        }

        public void SetMicEndpointVolume(float volumeDB)
        {
        }

        /// <summary>Energy of the captured sound: nothing is captured here.</summary>
        public int GetMicOutEnergy()
        {
            return 0;
        }

        public float GetCapturePeakMeter(AudioEndpointOrdinalManaged ordinal)
        {
            return 0.0f;
        }

        public float GetRenderPeakMeter()
        {
            return 0.0f;
        }

        public AudioMeterInfoManaged[] GetRemoteAudioMeters()
        {
            return new AudioMeterInfoManaged[0];
        }

        public AudioDeviceEventManaged GetAudioDeviceVolume(AudioDeviceTypeManaged type)
        {
            return new AudioDeviceEventManaged();
        }

        public void SetAudioSpeakerPosition(string position)
        {
        }

        public void DisableAudioEffect(bool disable)
        {
        }

        public void EnableMicStatusEstimate(bool enable)
        {
        }

        public void EnableListenTest(AudioEndpointOrdinalManaged ordinal, bool bListen)
        {
        }

        public void StartAudioRender(AudioEndpointOrdinalManaged ordinal)
        {
        }

        public void StopAudioRender(AudioEndpointOrdinalManaged ordinal)
        {
        }

        public void StartAudioCapture(AudioEndpointOrdinalManaged ordinal)
        {
        }

        public void StopAudioCapture(AudioEndpointOrdinalManaged ordinal)
        {
        }

        public void AudioRenderLimitSourceKey(int sourceKey, bool enable, bool isContent)
        {
        }

        public void AudioCaptureLimitSourceKey(int sourceKey, bool enable, bool isContent)
        {
        }

        public void ClearAudioRenderLimitSourceKey(bool isContent)
        {
        }

        public void ClearAudioCaptureLimitSourceKey(bool isContent)
        {
        }

        public void StartPlayRing(string wavfile, int loopTimes)
        {
        }

        public void StopPlayRing()
        {
        }
        #endregion

        #region streams of the call
        public void AddVideoCapRequest(string sourceId, bool isContent, int width, int height, int frameRate)
        {
        }

        public void RemoveVideoCapRequest(string sourceId, bool isContent)
        {
        }

        public void AddAudioCaptureStream(string sourceId, bool isContent, int sourceKey)
        {
        }

        public void RemoveAudioCaptureStream(string sourceId, bool isContent, int sourceKey)
        {
        }

        public void AddAudioRenderStream(string sourceId, bool isContent, int sourceKey)
        {
        }

        public void RemoveAduioRenderStream(string sourceId, bool isContent, int sourceKey)
        {
        }

        public void UpdateVideoStreams(VideoStreamInfoManaged[] streams)
        {
        }

        public void SetActiveContent(bool isLocal)
        {
        }

        public void SetLoopbackCaptureAsContent(bool enable)
        {
        }

        public void StartMediafileRendering()
        {
        }

        public void StopMediafileRendering()
        {
        }
        #endregion

        #region renderer (not rebuilt)
        public System.Windows.FrameworkElement GetVideoElement(string videoSourceId)
        {
            return null;
        }

        public System.Windows.FrameworkElement GetVideoElement4Camera(VideoCaptureOrdinalManaged ordinal)
        {
            return null;
        }

        public System.Windows.FrameworkElement GetVideoElement4MediaFile()
        {
            return null;
        }

        public System.Windows.FrameworkElement GetVideoElement4ExStream()
        {
            return null;
        }

        public void SetVideoBkColor(byte r, byte g, byte b)
        {
        }
        #endregion

        #region screen and application capture
        public void StartScreenCapture()
        {
        }

        public void StopScreenCapture()
        {
        }

        public void PauseScreenCapture()
        {
        }

        public void SetNotIgnoreCaptureWnd(IntPtr hwnd)
        {
        }

        public void EnableReionalCapture(bool enable)
        {
        }

        public void UpdateRegionalCaptureArea(Rectangle rc)
        {
        }

        public void EnableFluentMode(bool enable)
        {
        }

        /// <summary>No monitor is attached to the stand-in.</summary>
        public MonitorInfoManaged[] GetMonitorList()
        {
            return new MonitorInfoManaged[0];
        }

        public void SelectMonitorToShare(string monitorName)
        {
        }

        public void SelectMonitorByRect(Rectangle rect)
        {
        }

        /// <summary>No application window exists for the stand-in.</summary>
        public AppInfoManaged[] GetTopLevelAppList()
        {
            return new AppInfoManaged[0];
        }

        public bool SelectAppWindowToShare(IntPtr hAppMain)
        {
            return false;
        }

        public void AppSharingIgnoreCoveredWindow(IntPtr hCoverdWnd, bool bIgnore)
        {
        }

        public void GetAppWindowVisibleArea(IntPtr hAppMain, ref Rectangle rect)
        {
            rect = Rectangle.Empty;
        }

        public IntPtr GetAppTopmostWindow(IntPtr hAppMain)
        {
            return hAppMain;
        }
        #endregion

        #region external media input
        public void EnabelExternalMediaInput(bool externalPeopleVideo, bool externalPeopleAudio,
            bool externalContentVideo, bool externalContentAudio)
        {
            lock (mLock)
            {
                mExternalPeopleVideo = externalPeopleVideo;
                mExternalPeopleAudio = externalPeopleAudio;
                mExternalContentVideo = externalContentVideo;
                mExternalContentAudio = externalContentAudio;
            }
        }

        /// <summary>Taken only when external video input is enabled.</summary>
        public bool InputExternalVideoData(ExternalVideoData videoData)
        {
            lock (mLock)
            {
                return videoData != null && (mExternalPeopleVideo || mExternalContentVideo);
            }
        }

        /// <summary>Taken only when external audio input is enabled.</summary>
        public bool InputExternalAudioData(ExternalAudioData audioData)
        {
            lock (mLock)
            {
                return audioData != null && (mExternalPeopleAudio || mExternalContentAudio);
            }
        }
        #endregion
    }
}
