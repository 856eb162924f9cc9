using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VellaLix.Service.Types;
using VellaLix.Utils;
using WinXYSDK;

namespace VellaLix.Module.RestAPI
{
    // Configuration the cloud hands out (server config, device config, features) and the media SDK
    // configuration (Provision) the client builds from it. Member names are the JSON names.

    /// <summary>
    /// The user's or room's server configuration (getServerConfig): the hosts of the other services and
    /// the pages the client opens, the connection tests to run and the error-code file to fetch.
    /// </summary>
    public class ServerConfigResponse
    {
        public string accessServer;
        public string logServer;
        public string matrixApplicationServer;
        public string stunserver;
        public string vodUpload;
        public string vodBrokerHost;
        public string aiUpload;
        public string albumServerClearPrefix;
        public string semanticServer;
        public string contentSourceServer;
        public string webServerUrl;
        public string shortConnectUrl;
        public string meetingControl;
        public string meetingControlMemebersUrl;
        public string shareCenterUrl;
        public string pcclientLiveEntryUrl;
        public string pcScheduledMeetingUrl;
        public string pcEditScheduledMeetingUrl;
        public string pcJoinMeetingUrl;
        public string pcInviteMeetingUrl;
        public string pcHostMeetingUrl;
        public string pcEditLiveUrl;
        public string pcCalendarUrl;
        public string pcContactUrl;
        public string pcMeetingDetailUrl;
        public string commandClientCurrentUrl;
        public string hardwareLiveUrl;
        public string deviceSettingsWebViewPrefix;
        public connectionTestInfo[] connectionTest;
        public ErrorCodeResource errorCode;
    }

    /// <summary>Where the error-code file of a version lies (getErrorCodePath, ServerConfigResponse.errorCode).</summary>
    public class ErrorCodeResource
    {
        public string link;
        public string version;
    }

    /// <summary>
    /// One connection test of the server config: GET addr within timeout (ms) and compare the body with
    /// test.result. accessories holds the server's options as text; accessoriesParse is the client's
    /// parsed copy while a test runs.
    /// </summary>
    public class connectionTestInfo
    {
        public string addr;
        public int timeout;
        public TestExpectation test;
        public Accessories accessories;
        public AccessoriesParse accessoriesParse;

        /// <summary>The body a working connection answers.</summary>
        public class TestExpectation
        {
            public string result;
        }

        /// <summary>Test options as the server sends them (numbers as text).</summary>
        public class Accessories
        {
            public string bypassproxy_port;
            public string retry_count;
            public string retry_duration;
        }
    }

    /// <summary>The parsed options of a running connection test: bypass the proxy, retries left, seconds between.</summary>
    public class AccessoriesParse
    {
        public bool bypassproxy;
        public int retry_count;
        public int retry_duration;
    }

    /// <summary>What a connection-test request carries to its answer.</summary>
    public class ConnectTestCallBackData
    {
        public connectionTestInfo testTarget;
        public int sequence;
    }

    /// <summary>The report of a connection-test round sent to the server.</summary>
    public class ConnectTestResultReport
    {
        public int sequence;
        public int type;
        public testResult[] test;

        /// <summary>Result of one address: "OK"/"FAILURE" and why it failed.</summary>
        public class testResult
        {
            public string addr;
            public string result;
            public string reason;
        }
    }

    /// <summary>What a connection-test report request carries to its answer (the report and its retries).</summary>
    public class ConnectTestReportCallBackData
    {
        public ConnectTestResultReport reportResult;
        public int retry;
    }

    /// <summary>The pages the client shows, with the session's key (onRestHtml5UrlChanged).</summary>
    public class Html5Urls
    {
        public string securityKey;
        public string meetingControlUrl;
        public string participantControlUrl;
        public string shareCenterUrl;
        public string liveListUrl;
        public string liveInfoUrl;
        public string liveHostUrl;
        public string pcScheduledMeetingUrl;
        public string pcEditScheduledMeetingUrl;
        public string pcJoinMeetingUrl;
        public string pcInviteMeetingUrl;
        public string pcHostMeetingUrl;
        public string pcEditLiveUrl;
        public string pcCalendarUrl;
        public string pcContactUrl;
        public string dispatchUrl;
        public string pcMeetingDetailUrl;
    }

    /// <summary>The configuration of this device on the server (getDeviceConfig, access-server pushes).</summary>
    public class DeviceConfigs
    {
        public ConfigInfo config;

        /// <summary>The device's settings: media and audio configuration as JSON text, and switches.</summary>
        public class ConfigInfo
        {
            public string mediaConfig;
            public string audioConfig;
            public string RemoteSDKConfig;
            public bool enableIce;
            public string audio_spkpos;
            public bool audio_bestmicselect;
            public bool enableAEStreamAliNew;
        }
    }

    /// <summary>
    /// The media configuration (Provision.mediaConfig, JSON text) with the capture resolutions the client
    /// sets; the server's other settings are kept as they came.
    /// </summary>
    public class MediaConfigs
    {
        public string pvtxResolution;
        public string pvtxResolution265;
        public string pvtxResolution265V2;
        public string pvrxResolution;
        public string pvrxResolution265;
        public string pvrxResolution265V2;

        [JsonExtensionData]
        private IDictionary<string, JToken> mOtherSettings;
    }

    /// <summary>
    /// The audio configuration of the device config (JSON text for the SDK) with the values the client
    /// reads or overrides; the server's other settings are kept as they came.
    /// </summary>
    public class AudioConfig
    {
        public int disableAudioEffect;
        public int initDelay;
        public int echoSuppressLevel;
        public int streamAlignment;
        public int spkHistoryLen;
        public int initDelayOption;

        [JsonExtensionData]
        private IDictionary<string, JToken> mOtherSettings;
    }

    /// <summary>
    /// The configuration handed to the media SDK (RestAPI.getProvisionConfigJson -> WinXYSDK.setConfig):
    /// who this client is after login, its servers and proxies, and its media limits.
    /// </summary>
    public class Provision
    {
        // identity (filled at login)
        public string id = "";
        public long deviceId;
        public string uri;
        // "BRUCE" for a room, "DESK" for the other clients; the type part of the call uri
        public string deviceType;
        public string displayName = "";
        public string securityKey = "";
        public string softwareVersion = "";

        // servers and proxies
        public string matrixApplicationServer = "";
        public string stunServer = "";
        public string KEY_FORCE_MEDIA_REMOTE_ADDR = "";
        public string SocksProxyIp = "";
        public int SocksProxyPort;
        public string SocksProxyUserName = "";
        public string SocksProxyPassword = "";

        // media
        public string mediaConfig = "{}";
        public string RemoteSDKConfig = "";
        public bool enableIce;
        public bool enableFaceDetect;
        public int feccOri;
        public int maxRecvVideo;
        public string maxResolutionTx = "";
        public string maxResolutionRx = "";
        public int maxFrameRateTx;
        public int maxFrameRateRx;
        public string maxResolutionPvtxCapture = "";
        public int maxFrameRatePvtxCapture;
        public bool enableThumb360p;
        public string layoutMode = "1+N";
        public List<string> encoderGroups = new List<string>();
        public int KEY_DBA_UP_LINK_LIMIT;
        public int KEY_DBA_DOWN_LINK_LIMIT;
        public int screenNum = 1;

        private readonly WinDeviceType mWinDeviceType;

        public Provision(WinDeviceType winDeviceType, CPUSpec cpuSpec)
        {
            mWinDeviceType = winDeviceType;
            deviceType = winDeviceType == WinDeviceType.BRUCE ? "BRUCE" : "DESK";
            uri = "@" + deviceType;
            // video streams received at most: fewer on a small processor (the caller may set its own)
            maxRecvVideo = (cpuSpec != null && cpuSpec.CPU_NumberOfCores >= 4) ? 9 : 4;
        }

        /// <summary>
        /// Counts the displays a room can use (at most two) before the configuration goes to the SDK;
        /// the other clients use one.
        /// </summary>
        public void updateScreenCount()
        {
            if (mWinDeviceType != WinDeviceType.BRUCE)
            {
                screenNum = 1;
                return;
            }
            try
            {
                DisplayDevInfoManaged[] displays = NativeMedia.GetInstance().GetDisplayDevList();
                int count = displays == null ? 0 : displays.Length;
                screenNum = count > 2 ? 2 : (count < 1 ? 1 : count);
            }
            catch (Exception)
            {
                screenNum = 1;
            }
        }
    }

    /// <summary>The client's customised settings (getCustomConfig).</summary>
    public class CustomConfigs : CloudData
    {
    }

    /// <summary>The device's UI customization (getUICustomization).</summary>
    public class UICustomizationConfigs : CloudData
    {
    }

    /// <summary>The room's customised features: the server's array, wrapped by the client.</summary>
    public class CustomedFeatures
    {
        public JArray CustomedFeaturesArray;
    }

    /// <summary>The room's feature provision: the server's object, wrapped by the client as "config".</summary>
    public class FeatureProvision
    {
        public JToken config;
    }

    /// <summary>The account's settings of several kinds (GetMultiConfig); userId is the account asked for.</summary>
    public class MultiConfig : CloudData
    {
        public string userId;
    }

    /// <summary>Stored account state (common string "AccountStatus_" + account).</summary>
    public class AccountStatus
    {
        public bool retryLogin;
        public long updateTimeMillis;
    }

    /// <summary>The user's base info (GetBaseInfo): whether the phone number is a virtual one.</summary>
    public class BaseInfo
    {
        public bool virtualCellPhone;
    }

    /// <summary>Whether the account must use an enhanced password (GetEnhancePasswordConfig).</summary>
    public class EnhancePasswordConfig
    {
        public bool enhancePassword;
    }

    /// <summary>The route options of the device (GetRouteOptions).</summary>
    public class RouteOptionsResponse : CloudData
    {
    }

    /// <summary>The network test server (GetNetToolServer).</summary>
    public class NetToolServerResponse
    {
        public string netToolServer;
    }

    /// <summary>The default site for a call URL (GetDefaultSite).</summary>
    public class AutonetTestServer : CloudData
    {
    }

    /// <summary>The room's port expiry (getPortExpire).</summary>
    public class PortExpire
    {
        public string sn;
        public long leftTime;
        public bool expired;
        public bool paid;
    }

    /// <summary>The server time in ms since 1970 (checkWssTime).</summary>
    public class WssTimeResponse
    {
        public long time;
    }

    /// <summary>The latest version of the software (getLatestVersion).</summary>
    public class VersionResponse
    {
        public string platform;
        public string type;
        public string version;
        // where the version is downloaded
        public string url;
    }
}
