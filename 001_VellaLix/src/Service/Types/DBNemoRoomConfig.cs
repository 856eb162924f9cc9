/*
 * Holds the full stored configuration of a room device: identity, server, audio and video devices,
 * network and proxy settings, screen layout and many feature switches, each with a default. Equal
 * compares the two serialized JSON texts. Clone reads its own serialized text back, so both cover
 * exactly the members the serializer writes. PrintLog writes the same data to the log with both
 * passwords masked.
 */
using log4net;
using VellaLix.Utils.Common;
using VellaLix.Module.RestAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace VellaLix.Service.Types
{
    public class DBNemoRoomConfig
    {
        private static ILog log = LogManager.GetLogger(typeof(DBNemoRoomConfig).Name);
        /// <summary>
        /// Empty defaults, so an unset serial number or device name is the empty string.
        /// </summary>
        public const string DefaultSerialNumber = "";
        public const string DefaultDevName = "";

        public string mSerialNumber = DefaultSerialNumber;

        public string mDeviceName = DefaultDevName;

        public string mDeviceNumber = string.Empty;

        public string mSwVersion = "1.0";

        public string mHwVersion = "1.0";

        public string mServerAddress = string.Empty;

        public string mVideoInputDev = string.Empty;

        public string mAudioInputDev = string.Empty;

        public string mAudioOutputDev = string.Empty;

        public string mLanguage = string.Empty;

        public int mAutoAnswer = 0;

        public bool mIsDhcp = true;

        public string mIpAddress = string.Empty;

        public string mGateway = string.Empty;

        public int mSubMask = 32;

        public string mDns1 = string.Empty;

        public string mDns2 = string.Empty;

        public int mVolmueValue = 50;

        public bool mOOBFlag = true;

        public string mHwModel = "ME80";

        public string mVendorNo = "0000";

        public int mCameraAutoSwitchFlag = 0;

        public bool mDotDisturbIncall = false;

        public bool mFeccControlOpened = true;

        public int mScreenoffset_left = 0;

        public int mScreenoffset_top = 0;

        public int mScreenoffset_width = 0;

        public int mScreenoffset_height = 0;

        public string mLayoutmodeCount = "4X4";

        public int mLayoutBaseMode = 1;

        public bool mIsProxySet = false;

        public string mProxyDomain = string.Empty;

        /// <summary>
        /// Default 3128, the same default DBProxyInfo uses for its port.
        /// </summary>
        public int mProxyPort = 3128;

        public string mProxyAuthMode = string.Empty;

        public bool mIsUdpForwardSet = false;

        public string mForwardDomain = string.Empty;

        public int mForwarPort = 5000;

        public string mDVIorVGA = "DVI_AUTO";

        public int mMainWindowScreenIndex = 0;

        public bool mMEHardSupportTouch = false;

        public bool mSoftKeyboradOpen = false;

        public bool mStartupOnReboot = false;

        public bool mEnabledAEDumper = true;

        public bool mLocalViewMirror = false;

        public int mSysSleepTime = 15;

        public int mScreenSaversTime = 5;

        public bool mOpen4KTest = false;

        public bool mInput1ECEnable = true;

        public bool mInput1MusicEnable = false;

        public bool mInput2Open = false;

        public bool mInput2MusicEnable = true;

        public bool mInput2MixOutput = false;

        public string mCustomerExperienceNemo = string.Empty;

        public string mCustomerServiceNemo = string.Empty;

        public string mCustomerServicePhone = string.Empty;

        public bool mRecordingNotify = true;

        /// <summary>
        /// Masked by PrintLog, as mSock5Password is.
        /// </summary>
        public string mAPPassword = string.Empty;

        public bool mAPIsOpened = true;

        public bool mIsSocks5ProxySet = false;

        public string mSock5ProxyDomain = string.Empty;

        public int mSock5ProxyPort = 5000;

        public string mSock5Username = string.Empty;

        public string mSock5Password = string.Empty;

        public bool mOnlyShowChairman = false;

        public int mDisplayNameSizeIndex = 0;

        /// <summary>
        /// Same 80 and 443 defaults as DBAddressInfo.
        /// </summary>
        public int mHttpPort = 80;

        public int mHttpsPort = 443;

        public int mCanBeCalledIndex = 1;

        public bool mHdmiContentWithAudio = false;

        public int mSpkSampleRate = 0;

        public string mMaxCodecVideoRes4Touch = string.Empty;

        public string mAiSILanguageType = "Chinese";

        public int mAiSIShowConfig = 0;

        public string mVideoInputDevId = string.Empty;

        public string mAudioInputDevId = string.Empty;

        public string mAudioOutputDevId = string.Empty;

        public int mCameraInputCompensation = 0;

        public bool mHideLocalPreviewIncall = false;

        public bool mShowLocalAS = false;

        public bool mShowLocalVolume = false;

        public bool mHDMIAsContent = true;

        public bool mDVIAsContent = true;

        public bool mRollDualScreenFull = false;

        public bool mHideLocalContentIncall = false;

        public bool mAgcEnable = true;

        public int mMicGainValue = 0;

        public bool mEnableScheduleMeetingNotify = true;

        public bool mShow2DimensionalBarcode = true;

        public bool mOpenMultiCamera = true;

        /// <summary>
        /// A new list for each instance, so configs never share the default list.
        /// </summary>
        public List<int> mHidedHdmiPort = new List<int>();

        public bool mRCAESDTEnable = true;

        public bool mHDMIESDTEnable = false;

        public int mInitDelay = 0;

        public bool mHadReplaceDomain = false;

        /// <summary>
        /// Starts at the default host, like the shown address in DBAddressInfo.
        /// </summary>
        public string mDisplayServerAddress = GlobalDefs.ServerHost;

        /// <summary>
        /// Both sides come from the same class and so serialize fields in the same order; any one
        /// differing field, a list entry included, makes the texts differ.
        /// </summary>
        public bool Equal(DBNemoRoomConfig config)
        {
            return JsonUtil.toJson(this) == JsonUtil.toJson(config);
        }

        public DBNemoRoomConfig Clone()
        {
            // Copies by serializing and reading back, so only members the serializer writes carry
            // over.
            return JsonUtil.toObject<DBNemoRoomConfig>(JsonUtil.toJson(this));
        }

        public void PrintLog()
        {
            // Builds a JSON tree from the object so the two password values can be replaced by
            // "***" without touching the real fields.
            JObject logged = JObject.FromObject(this);
            logged["mAPPassword"] = "***";
            logged["mSock5Password"] = "***";
            string json = logged.ToString(Formatting.Indented);
            // Logs the indented text in slices of 1024 characters. For example, 2500 characters
            // give full slices at 0 and 1024, then the last 452 from 2048. A length that is an
            // exact multiple of 1024 ends on a full slice and writes no empty line.
            for(int i=0;i<json.Length;i += 1024)
            {
                if(i+1024 > json.Length)
                {
                    log.Info(json.Substring(i));
                    break;
                }
                else
                {
                    log.Info(json.Substring(i, 1024));
                }
            }
        }

        /// <summary>
        /// Sets all four offsets back to 0, which matches their defaults.
        /// </summary>
        public void ResetScreenOffset()
        {
            mScreenoffset_left = 0;
            mScreenoffset_top = 0;
            mScreenoffset_width = 0;
            mScreenoffset_height = 0;
        }
    }
}
