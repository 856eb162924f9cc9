/*
 * Builds the REST, WebSocket and H5 page addresses the client calls, using state held on one
 * instance. That state is the server host and ports from SetServerAddress, the security and
 * customer keys, the user and device ids, and an optional ServerConfigResponse in mServerCofig.
 * The constructor picks the path prefixes and the deviceType query fragment from the
 * WinDeviceType. Most getters then join a prefix, a path and a query and pass them to httpUri,
 * which adds https and a port when the host lacks them. Many getters that read mServerCofig return
 * null or an empty string until it is assigned. Page getters return strings that still hold {0} or
 * {1} placeholders for the caller to fill.
 */
using System;
using System.Text;
using VellaLix.Utils.Common;
using System.Reflection;
using VellaLix.Utils;
using VellaLix.Service.Types;

namespace VellaLix.Module.RestAPI
{
    public class RestUris
    {
        /// <summary>
        /// Path prefixes are set once in the constructor, and all but mExternalPrefix end with '/',
        /// so callers append a relative segment directly. Several of them, such as mPathPrefix,
        /// mPathPrefixV1, mConfigPrefix, mPathPre and mPathPrefix_contact, are concatenated into
        /// string.Format patterns, so a brace in a prefix would break formatting.
        /// </summary>
        private string mApiRestV1Prefix = string.Empty;
        private string mLoginPathPrefix = string.Empty;
        private string mPathPrefix = string.Empty;
        private string mPathPrefixV4 = string.Empty;
        private string mPathPrefixV1 = string.Empty;

        private string mPathPrefix_contact = string.Empty;
        private string mPathChargeV1 = string.Empty;
        private string mPathPre = string.Empty;
        /// <summary>
        /// Holds a complete endpoint path rather than a prefix; getInqEnterpriseUrl passes it as
        /// the whole path.
        /// </summary>
        private string mExternalPrefix = string.Empty;

        private string mPageV2Prefix = string.Empty;
        private string mAuthPrefix = string.Empty;
        /// <summary>
        /// Declared readonly, so both constructor branches must assign it or the class will not
        /// compile.
        /// </summary>
        private readonly string mRestCssV1Prefix;

        /// <summary>
        /// The public identity fields below are read at the moment each URL is built. userid and
        /// deviceId stay 0 until assigned, so a URL built earlier carries 0, as in "user/0/nemos".
        /// </summary>
        public string enterpriseId = string.Empty;
        public string model = string.Empty;
        public long userid = 0;
        public long deviceId = 0;
        /// <summary>
        /// Read once when the object is created and sent as version= in the H5 page URLs.
        /// </summary>
        public string mH5Version = VersionUtil.getSoftwareVersion();
        /// <summary>
        /// Empty until assigned from outside, so any URL built before then carries "securityKey="
        /// with no value.
        /// </summary>
        public string mSecureKey = "";
        /// <summary>
        /// Null until assigned from outside. Many getters return null or an empty string while it
        /// is null.
        /// </summary>
        public ServerConfigResponse mServerCofig = null;
        public WinDeviceType mDeviceType;

        /// <summary>
        /// Host that nearly all REST getters pass to httpUri; it is set by SetServerAddress or
        /// SetDomainServerAddress.
        /// </summary>
        private string mServer = string.Empty;
        public string mDomainServer = string.Empty;


        private string mConfigPrefix = string.Empty;
        /// <summary>
        /// Serial number read once when the object is created; the QR login getters send it as
        /// deviceSn.
        /// </summary>
        private string deviceSN = SysInfoUtil.getSystemSerial();
        /// <summary>
        /// Host constant compared with mServer in getVersion to choose between
        /// GlobalDefs.ServerHost and mServer.
        /// </summary>
        private const string selrozaServer = "cloud.customer.example";

        /// <summary>
        /// Ports that httpUri adds when the host string has none; both stay 0 until set through
        /// SetServerAddress or the properties below.
        /// </summary>
        private int mHttpPort;
        private int mHttpsPort;

        public int HttpPort
        {
            get
            {
                return mHttpPort;
            }
            set
            {
                mHttpPort = value;
            }
        }

        public int HttpsPort
        {
            get
            {
                return mHttpsPort;
            }
            set
            {
                mHttpsPort = value;
            }
        }
        /// <summary>
        /// Sent as token= by GetLoginQRcodeStatus. Nothing in this class assigns it past its empty
        /// start, so a caller must set it before building that URL.
        /// </summary>
        public string QRloginToken = "";
        /// <summary>
        /// Backing field for ServerAddress; it is filled lazily or replaced by SetServerAddress.
        /// </summary>
        private DBAddressInfo address;

        /// <summary>
        /// Returns "private" when the software version text starts with "10", so "10.2.1" gives
        /// private and "3.5.0" gives public.
        /// </summary>
        private string Cloudsoftversion
        {
            get
            {
                if (VersionUtil.getSoftwareVersion().StartsWith("10"))
                {
                    return "private";
                }
                else
                {
                    return "public";
                }
            }
        }

        /// <summary>
        /// Empty until SetCustomerKey runs; it is sent as customizedkey= by login, logout, register
        /// and the H5 page getters.
        /// </summary>
        private string mCustomerKey = "";

        /// <summary>
        /// Query fragment appended as-is after other parameters, so it must begin with '&amp;'. The
        /// constructor sets "&amp;deviceType=7" for BRUCE and "&amp;deviceType=5" otherwise.
        /// </summary>
        private string mUrlDeviceType = "";

        /// <summary>
        /// The two branches differ only in the login prefix ("/api/rest/v3/bruce/" for BRUCE,
        /// "/api/rest/v3/en/" otherwise) and in the deviceType fragment. Every other prefix gets
        /// the same value in both branches.
        /// </summary>
        public RestUris(WinDeviceType deviceType)
        {
            mDeviceType = deviceType;
            if (deviceType == WinDeviceType.BRUCE)
            {
                mApiRestV1Prefix = "/api/rest/v1/";
                mLoginPathPrefix = "/api/rest/v3/bruce/";
                mConfigPrefix = "/api/rest/v3/nemo/";
                mPathPrefix = "/api/rest/v3/en/";
                mPathPrefixV4 = "/api/rest/v4/en/";
                mPathPrefixV1 = "/api/rest/v1/en/";
                mUrlDeviceType = "&deviceType=7";

                mPathPrefix_contact = "/api/rest/v6/";
                mPathChargeV1 = "/api/rest/v1/charge/ent-to-user/";
                mPathPre = "/api/rest/v3/";
                mPageV2Prefix = "/page/api/rest/v2/";
                mAuthPrefix = "/api/rest/iauth/v5/en/";
                mExternalPrefix = "/api/rest/external/v1/en/exbuffet/device/enterpriseInfo";
                mRestCssV1Prefix = "/api/rest/css/v1/";
            }
            else
            {
                mApiRestV1Prefix = "/api/rest/v1/";
                mLoginPathPrefix = "/api/rest/v3/en/";
                mConfigPrefix = "/api/rest/v3/nemo/";
                mPathPrefix = "/api/rest/v3/en/";
                mPathPrefixV4 = "/api/rest/v4/en/";
                mPathPrefixV1 = "/api/rest/v1/en/";
                mUrlDeviceType = "&deviceType=5";

                mPathPrefix_contact = "/api/rest/v6/";
                mPathChargeV1 = "/api/rest/v1/charge/ent-to-user/";
                mPathPre = "/api/rest/v3/";
                mPageV2Prefix = "/page/api/rest/v2/";
                mAuthPrefix = "/api/rest/iauth/v5/en/";
                mExternalPrefix = "/api/rest/external/v1/en/exbuffet/device/enterpriseInfo";
                mRestCssV1Prefix = "/api/rest/css/v1/";
            }
           
        }

        /// <summary>
        /// Replaces the deviceType fragment chosen by the constructor. The value is concatenated
        /// directly onto queries, so it needs its own leading '&amp;', as in "&amp;deviceType=5".
        /// </summary>
        public void setUrlDeviceType(string deviceType)
        {
            mUrlDeviceType = deviceType;
        }

        /// <summary>
        /// Maps the window device type to the numeric DeviceType that the BRUCE branches of several
        /// getters send: XY_NEMO_ROOM for BRUCE and PC_CLIENT_ONLINE for any other type.
        /// </summary>
        public int deviceType()
        {
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                return (int)DeviceType.XY_NEMO_ROOM;
            }
            else
            {
                return (int)DeviceType.PC_CLIENT_ONLINE;
            }
        }

        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(RestUris).Name);

        private Uri httpUri(string host, string path, string query, string fragment)
        {
            string url = string.Empty;
            if (host.IndexOf("//") == -1)
            {
                if (host.IndexOf(":") == -1)
                {
                    // Any ':' in the host counts as an explicit port here, so "srv.example:8443"
                    // is kept as written.
                    host = host + ":" + mHttpsPort;
                }
                url = "https://" + host + path;
            }
            else
            {
                // Searching for ':' from the "//" position skips the scheme's own colon in
                // "https:", so only a port colon after it counts.
                int schemeIndex = host.IndexOf("//");
                UriBuilder builder = new UriBuilder(host + path);
                // A scheme other than http or https gets no port here, and UriBuilder keeps its
                // own default for that scheme.
                if (host.IndexOf(":", schemeIndex) == -1) // port not assigned
                {
                    if (builder.Scheme == "https")
                    {
                        builder.Port = this.mHttpsPort;
                    }
                    else if (builder.Scheme == "http")
                    {
                        builder.Port = this.mHttpPort;
                    }
                }
                url = builder.Uri.ToString();
            }

            // Many callers already put their parameters in path and pass "" here. For those, the
            // '?' check decides nothing and the URL is used unchanged.
            if (query != null && query != "")
            {
                if (url.Contains("?"))
                {
                    url = url + "&" + query;
                }
                else
                {
                    url = url + "?" + query;
                }
            }

            return ResourceHelper.CreateUri(url);
        }

        private Uri httpUri(string host, string path, string query)
        {
            string url = string.Empty;
            if (host.IndexOf("//") == -1)
            {
                url = "https://" + host + path;
            }
            else
            {
                url = host + path;
            }

            if (query != null && query != "")
            {
                if (url.Contains("?"))
                {
                    url = url + "&" + query;
                }
                else
                {
                    url = url + "?" + query;
                }
            }

            return ResourceHelper.CreateUri(url);
        }

        /// <summary>
        /// Copies host, display host and both ports from info into this instance and keeps info
        /// itself as ServerAddress. Every URL built after this call uses the new host and ports.
        /// </summary>
        public void SetServerAddress(DBAddressInfo info)
        {
            log.Info(string.Format("SetServerAddress : {0}", JsonUtil.toJson(info)));
            this.mServer = info.mServerAddress;
            this.mDomainServer = info.mDisplayAddress;
            this.mHttpPort = info.mHttpPort;
            this.mHttpsPort = info.mHttpsPort;
            this.ServerAddress = info;
        }

        /// <summary>
        /// Changes only the host used for URLs. Ports stay as they are, and an address object
        /// already cached in ServerAddress keeps its old mServerAddress.
        /// </summary>
        public void SetDomainServerAddress(string addr)
        {
            log.Info(string.Format("SetDomainServerAddress : {0}", addr));
            mServer = addr;
        }

        public DBAddressInfo ServerAddress
        {
            get
            {
                // On the first read with no address assigned, builds one from the current host and
                // ports and caches it. Later changes to mServer or the ports do not reach that
                // cached object.
                if (address == null)
                {
                    address = new DBAddressInfo();
                    address.mServerAddress = mServer;
                    address.mHttpPort = mHttpPort;
                    address.mHttpsPort = mHttpsPort;
                }
                return address;
            }
            set
            {
                address = value;
            }
        }

        /// <summary>
        /// Stores the key sent as customizedkey=. Login for the default device types, register,
        /// verification codes and the H5 page URLs read it.
        /// </summary>
        public void SetCustomerKey(string customerKey)
        {
            mCustomerKey = customerKey;
        }

        /// <summary>
        /// Returns null until mServerCofig is set. Otherwise builds accessServer +
        /// "/websocket/message?securityKey=K&amp;sigver=V" plus the deviceType fragment. It does
        /// not go through httpUri, so accessServer must already carry its scheme and port. With the
        /// default sigVersion the query ends "sigver=&amp;deviceType=5" on a non-BRUCE device.
        /// </summary>
        public Uri getPushServerUri(string sigVersion = "")
        {
            string queryStr = string.Empty;
            string url = string.Empty;
            if (mServerCofig == null)
                return null;
            queryStr = string.Format("securityKey={0}&sigver={1}", mSecureKey, sigVersion) + mUrlDeviceType;

            url = mServerCofig.accessServer + "/websocket/message?" + queryStr;
            return ResourceHelper.CreateUri(url);
        }

        /// <summary>
        /// Same WebSocket endpoint as getPushServerUri, but keyed only by device serial, with no
        /// security key or device type, and also null while mServerCofig is null.
        /// </summary>
        public Uri getWaitActivate(string deviceSn)
        {
            if (mServerCofig == null)
                return null;
            string queryStr = string.Format("deviceSn={0}", deviceSn);
            string url = mServerCofig.accessServer + "/websocket/message?" + queryStr;
            return ResourceHelper.CreateUri(url);
        }

        public Uri getDeviceConfigUri(long deviceId)
        {
            // With the standard prefix and id 42 the path is "/api/rest/v3/en/device/42/configs".
            // The query is "securityKey=K" followed by the deviceType fragment.
            string path = string.Format(mPathPrefix + "device/{0}/configs", deviceId);
            string query = string.Format("securityKey={0}", mSecureKey) + mUrlDeviceType;
            return httpUri(mServer, path, query, null);
        }

        public Uri getUICustomization(long deviceId)
        {
            string path = string.Format(mPathPrefix + "devices/{0}/uicustomization", deviceId);
            string query = string.Format("securityKey={0}", mSecureKey) + mUrlDeviceType;
            return httpUri(mServer, path, query, null);
        }

        public Uri getCustomConfigUri(long deviceId)
        {
            string path = string.Format(mPathPrefix + "clientcustomization", deviceId);
            // Identifies the client by customizedkey instead of the security key, so it can be
            // built before login.
            string query = string.Format("customizedkey={0}", mCustomerKey) + mUrlDeviceType;
            return httpUri(mServer, path, query, null);
        }

        public Uri getUserObserverPermission(long deviceId, long userId)
        {
            // Unlike the device-config getters above, this query has no deviceType fragment.
            string path = string.Format(mPathPrefix + "nemo/{0}/user/{1}/config", deviceId, userId);
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri GetUploadProfilePicture()
        {
            // Path ends with the current userid field, for example
            // "/api/rest/v3/en/profilePicture/1001".
            string path = string.Format("{0}profilePicture/{1}", mPathPrefix, this.userid);
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getUpdateNemoStatus()
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, mPathPrefix + "nemostatus", query, null);
        }

        public Uri getNemoNumber()
        {
            string path = string.Format(mPathPrefix + "device/{0}/nemo_number", this.deviceId);
            // Always sends deviceType=7 here, whatever the constructor or setUrlDeviceType chose
            // for mUrlDeviceType.
            string query = string.Format("securityKey={0}&deviceType=7", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getUnbind(long deviceId, string deviceSn)
        {
            string path = string.Format(mPathPrefix + "nemo/{0}/unbindItself", this.userid);
            string query = string.Format("deviceSn={0}&&securityKey={1}", deviceSn, mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getCommonConfig()
        {
            string query = string.Format("securityKey={0}", mSecureKey) + mUrlDeviceType;
            return httpUri(mServer, mPathPrefix + "getServerConfig", query, null);
        }

        public Uri getUserConfig()
        {
            string query = string.Format("userId={0}&securityKey={1}", userid, mSecureKey) + mUrlDeviceType;
            // Fixed path outside the version prefixes. The query carries the userid field, then
            // the key, then the deviceType fragment.
            return httpUri(mServer, "/api/rest/clientConfg/v3/getUserServerConfig", query, null);
        }

        public Uri getNemoRoomConfig()
        {
            string query = string.Format("deviceId={0}&securityKey={1}", deviceId, mSecureKey) + mUrlDeviceType;
            // Device counterpart of getUserConfig, keyed by the deviceId field instead of the
            // userid.
            return httpUri(mServer, "/api/rest/clientConfg/v3/getDeviceServerConfig", query, null);
        }

        public Uri getAnonymousLoginUrl()
        {
            // No security key is sent, since this address is used to obtain a session anonymously.
            return httpUri(mServer, mPathPrefix + "anonymous/login", null, null);
        }

        public Uri getLogin()
        {
            // BRUCE uses its own prefix with "loginv2". DISPATCHER_CLIENT and PC_ASSISTANT use
            // fixed paths with no query. Every other type gets
            // "/api/rest/v3/en/login?customizedkey=" plus the customer key, which is empty until
            // SetCustomerKey runs.
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                return httpUri(mServer, mLoginPathPrefix + "loginv2", null, null);
            }
            else if (mDeviceType == WinDeviceType.DISPATCHER_CLIENT)
            {
                return httpUri(mServer, "/api/rest/v3/en/loginwithauth", null, null);
            }
            else if (mDeviceType == WinDeviceType.PC_ASSISTANT)
            {
                return httpUri(mServer, "/api/rest/v1/education/login", null, null);
            }
            else
                return httpUri(mServer, mLoginPathPrefix + "login", "customizedkey=" + this.mCustomerKey, null);
        }



        public Uri getDefaultSite(string callUrl)
        {
            string path = mPathPrefix + "auto/netToolServer";
            string query = string.Format("securityKey={0}&callUrl={1}", mSecureKey, callUrl);
            return httpUri(mServer, path, query, null);
        }


        public Uri getcloudMeetingNum(string meetingNum)
        {
            string path = mPathPrefix + "buffet/room/cloudMeetingNum";
            string query = string.Format("meetingNum={0}&securityKey={1}", meetingNum, mSecureKey);
            return httpUri(mServer, path, query, null);
        }
        public Uri getCloudMeetingResource(string meetingnumber)
        {
            // Charge prefix plus the meeting number, so "9001" gives
            // "/api/rest/v1/charge/ent-to-user/9001/resource/session" with no query.
            string path = this.mPathChargeV1 + string.Format("{0}/resource/session", meetingnumber);
            return httpUri(mServer, path, null, null);
        }
        public Uri getSlienceSignFinishUrl(string checkInId, string deviceId)
        {

            string path = this.mPathPrefixV1 + "/vote/sign/faceScanEnd";
            string query = string.Format("checkInId={0}&deviceId={1}", checkInId, deviceId);
            return httpUri(mServer, path, query, null);

        }

        public Uri getSoftSignUri()
        {
            string path = this.mPathPrefixV1 + "vote/sign";
            // An empty query string adds neither '?' nor '&', so the URI is just host plus path.
            return httpUri(mServer, path, "", null);
        }

        public Uri getBruceTouchLogin()
        {
            // The two soft-login addresses use fixed BRUCE paths regardless of mDeviceType.
            return httpUri(mServer, "/api/rest/v3/bruce/soft/login", null, null);
        }

        public Uri getBruceTouchLicenseActive()
        {
            return httpUri(mServer, "/api/rest/v3/bruce/soft/activation", null, null);
        }

        public Uri GetNemoRoomDeviceInfo(string id)
        {
            // The id goes straight into the path and the key into the query, with no deviceType
            // fragment.
            return httpUri(mServer, String.Format("/api/rest/v3/en/nemo/{0}", id), String.Format("securityKey={0}", this.mSecureKey), null);
        }

        public Uri getLogout()
        {
            // The userid field becomes a path segment, and both the security key and the customer
            // key are sent.
            string path = string.Format(mPathPrefix + "{0}/logout", userid);
            string query = string.Format("securityKey={0}&customizedkey={1}", mSecureKey, mCustomerKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getDevicesList()
        {
            string query;
            query = string.Format("securityKey={0}", mSecureKey) + mUrlDeviceType;
            // Lists devices of the current userid, for example "user/1001/nemos", followed by the
            // deviceType fragment.
            string path = string.Format(mPathPrefix + "user/{0}/nemos", userid.ToString());
            return httpUri(mServer, path, query, null);
        }

        public Uri getCloudMettingRoomsList(int uid = -1)
        {
            // A uid of -1 means the current userid field, so uid 77 gives
            // "user/77/cloudMeetingRooms" and -1 with userid 1001 gives "user/1001/...". Only
            // PC_CLIENT adds "&all=true" after the deviceType fragment.
            string query = string.Format("securityKey={0}", mSecureKey) + mUrlDeviceType + (mDeviceType == WinDeviceType.PC_CLIENT ? "&all=true" : string.Empty);
            string path = string.Format(mPathPrefix + "user/{0}/cloudMeetingRooms", uid == -1 ? userid.ToString() : uid.ToString());
            return httpUri(mServer, path, query, null);
        }

        public Uri getCloudMettingRoomConfig(string number)
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            string path = string.Format(mPathPrefix + "cloudMeetingRooms/number/{0}", number);
            return httpUri(mServer, path, query, null);
        }

        public Uri getRemoteBindCode(string deviceSn)
        {
            string query = string.Format("deviceSn={0}", deviceSn);
            // Keyed by device serial alone, without a security key.
            return httpUri(mServer, mPathPrefix + "bindCode", query, null);
        }

        public Uri getCycleCallNotification()
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            // Path segment is the userid field, not a nemo id, unlike getCircleOfNemo below.
            string path = string.Format(mPathPrefix + "circleofnemo/{0}/callNotification", userid);
            return httpUri(mServer, path, query, null);
        }

        public Uri getCircleOfNemo(string nemoId)
        {
            string path = string.Format(mPathPrefix + "circleofnemo/{0}", nemoId);
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }
        public Uri getErrorCodeUrl()
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, "/api/rest/css/errorCode", query, null);
        }

        public Uri getCustomizedFeatures()
        {
            // Uses the config prefix "/api/rest/v3/nemo/" with the deviceId field and sends the
            // running software version as softVersion.
            string path = string.Format(mConfigPrefix + "{0}/customizedfeatures", deviceId);
            string query = string.Format("securityKey={0}&softVersion={1}", this.mSecureKey,
                VersionUtil.getSoftwareVersion());
            return httpUri(mServer, path, query, null);
        }

        public Uri getPortExpire(string deviceSN)
        {
            string path = string.Format(this.mPathPrefixV1 + "bill/device/{0}/access/left-time", deviceSN);
            string query = string.Format("securityKey={0}", this.mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getFeatureProvision()
        {
            string path = string.Format(mConfigPrefix + "{0}/nemoconfig", deviceId);
            // hardVersion and os are fixed values here. model is the public field, empty until
            // assigned, and the deviceType fragment comes last.
            string query = string.Format("securityKey={0}&softVersion={1}&hardVersion={2}&model={3}&os={4}",
                mSecureKey, VersionUtil.getSoftwareVersion(), "1.0.1", model, "Windows") + mUrlDeviceType;
            return httpUri(mServer, path, query, null);
        }

        public Uri getAiUserInfo()
        {
            string path = "/ai/face/user-info";
            // Host comes from the matrixApplicationServer entry of the server config rather than
            // mServer, so httpUri applies its scheme and port rules to that entry.
            return httpUri(mServerCofig.matrixApplicationServer, path, null, null);
        }

        public Uri getAiUserProfile(int uid)
        {
            // Parameters are written into the path string and the query argument is null, so
            // httpUri appends nothing.
            string path = string.Format("/ai/face/v2/tourUserDetail?userId={0}&securityKey={1}", uid, this.mSecureKey);
            return httpUri(mServerCofig.matrixApplicationServer, path, null, null);
        }

        public Uri getDebugLogUpload()
        {
            string query;
            if (mServerCofig == null)
                return null;
            query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServerCofig.logServer, mPathPrefix + "debugLogUpload", query);
        }

        public Uri GetStandardLogUri()
        {
            if (mServerCofig == null)
                return null;
            string query = string.Format("securityKey={0}", mSecureKey);
            // Unlike getDebugLogUpload, this goes through the four-argument httpUri, so a
            // logServer without a port gets the HTTPS port.
            return httpUri(mServerCofig.logServer, this.mApiRestV1Prefix + "log/standardLog", query, null);
        }

        public Uri getAlbumOfNemo()
        {
            string path = string.Format(mPathPrefix + "album/records/{0}", this.userid);
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getVodMetadataOfNemo()
        {
            string path = string.Format(mPathPrefix + "favorites/{0}", this.userid);
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getAlbumItem(string item_key)
        {
            string path = string.Format(mPathPrefix + "albumitem/{0}", item_key);
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getRealtimePicture()
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, mPathPrefix + "nemoPicture", query, null);
        }
        /// <summary>
        /// With server config present, the URL is plain text joined from logServer, prefix and
        /// query, so logServer must already hold scheme and port. Without config it falls back to
        /// the main host through httpUri.
        /// </summary>
        public Uri getCrashUpload()
        {
            string query;
            query = string.Format("securityKey={0}", mSecureKey);
            if (mServerCofig != null)
            {
                return ResourceHelper.CreateUri(mServerCofig.logServer + mPathPrefix + "crashLogUpload?" + query);
            }
            else
                return httpUri(mServer, mPathPrefix + "crashLogUpload", query, null);
        }

        public Uri getUploadRecordingFile()
        {
            string query;

            query = string.Format("securityKey={0}", mSecureKey);

            // Same fallback pattern as getCrashUpload, using the config's vodUpload host for
            // "upload".
            if (mServerCofig != null)
            {
                return ResourceHelper.CreateUri(mServerCofig.vodUpload + mPathPrefix + "upload?" + query);
            }
            else
                return httpUri(mServer, mPathPrefix + "upload", query, null);
        }

        public Uri getAIFeatureUploadUri()
        {
            string query;

            query = string.Format("securityKey={0}", mSecureKey);

            // Same fallback pattern, with the config's aiUpload host and a fixed "/ai/v2/upload"
            // path instead of a version prefix.
            if (mServerCofig != null)
            {
                return ResourceHelper.CreateUri(mServerCofig.aiUpload + "/ai/v2/upload?" + query);
            }
            else
                return httpUri(mServer, "/ai/v2/upload", query, null);
        }

        /// <summary>
        /// Returns "" when there is no server config, while getAlbumClearUriPrefix below returns
        /// null in the same case. Callers must handle each result differently.
        /// </summary>
        public string getDebuglogServer()
        {
            if (mServerCofig != null)
            {
                return mServerCofig.logServer;
            }
            else return "";
        }

        public string getAlbumClearUriPrefix()
        {
            if (mServerCofig != null)
            {
                return mServerCofig.albumServerClearPrefix;
            }
            else return null;
        }

        // 提供自动升级web接口
        public Uri getVersion(string platform, string queryStr)
        {
            // BRUCE sends its serial as sn. Other types send customizedkey, and they go to
            // GlobalDefs.ServerHost without enterpriseId when mServer equals the fixed host
            // constant. Otherwise they go to mServer with enterpriseId appended, which is empty
            // until the public field is set.
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                return httpUri(mServer, "/api/rest/version", "platform=" + platform + "&type=" + GlobalDefs.UpgradeType + "&sn=" + queryStr, null);
            }
            else
            {
                if (mServer.Equals(selrozaServer))
                {
                    return httpUri(GlobalDefs.ServerHost, "/api/rest/version", "platform=" + platform + "&type=" + GlobalDefs.UpgradeType + "&customizedkey=" + this.mCustomerKey, null);
                }
                else
                {
                    return httpUri(mServer, "/api/rest/version", "platform=" + platform + "&type=" + GlobalDefs.UpgradeType + "&customizedkey=" + this.mCustomerKey + "&enterpriseId=" + this.enterpriseId, null);
                }
            }
        }

        public Uri getScheduledEvents(long startTime, int queryDays)
        {
            // startTime and queryDays are written as given; the method does not check or convert
            // their units or range.
            return httpUri(mServer, "/api/rest/v1/scheduledevents/getEventsByDay",
                string.Format("securityKey={0}&startTime={1}&queryDays={2}", mSecureKey, startTime, queryDays), null);
        }


        public Uri getVodThumbnailUri(string fileName, long fileId, string secureKey)
        {
            // Uses the secureKey argument rather than the mSecureKey field, so a caller can sign
            // this request with another key.
            string query = string.Format("fileName={0}&fileId={1}&securityKey={2}", fileName, fileId, secureKey);
            return httpUri(mServer, mPathPrefix + "thumbnail", query, null);
        }

        public Uri getVodPlayUrl(string cryptoKey, long fid)
        {
            // Returns null without server config. The link is built as text on vodBrokerHost, so
            // that entry must carry its own scheme and port.
            if (mServerCofig == null)
                return null;
            string query = string.Format("fid={0}&cryptoKey={1}&securityKey={2}", fid, cryptoKey, mSecureKey);
            return ResourceHelper.CreateUri(mServerCofig.vodBrokerHost + "/vod/v3/en/play.link?" + query);
        }

        public Uri getPhoneAreaCode(string province, string city)
        {
            // Both names are UTF-8 bytes in Base64, with '+' and '=' escaped for the query. "ab"
            // gives "YWI=" and then "YWI%3d". A null name makes GetBytes throw; the exception is
            // printed and caught, and the name is sent as an empty value.
            string encodedProvince = null;
            try
            {
                encodedProvince = Convert.ToBase64String(Encoding.UTF8.GetBytes(province));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                Console.Write(e.StackTrace);
            }
            if (encodedProvince != null)
            {
                // Only '+' and '=' are escaped here; a '/' in the Base64 text is sent as it is.
                encodedProvince = encodedProvince.Replace("+", "%2B");
                encodedProvince = encodedProvince.Replace("=", "%3d");
            }
            else
            {
                encodedProvince = "";
            }
            string encodedCity = null;
            try
            {
                encodedCity = Convert.ToBase64String(Encoding.UTF8.GetBytes(city));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                Console.Write(e.StackTrace);
            }
            if (encodedCity != null)
            {
                encodedCity = encodedCity.Replace("+", "%2B");
                encodedCity = encodedCity.Replace("=", "%3d");
            }
            else
            {
                encodedCity = "";
            }
            // Both encoded names go after the security key, for example
            // "securityKey=K&provincename=YWI%3d&cityname=...".
            string query = string.Format("securityKey={0}&provincename={1}&cityname={2}", mSecureKey, encodedProvince, encodedCity);
            return httpUri(mServer, mPathPrefix + "cityinfo/areacode", query, null);
        }

        public Uri getPhoneAvailableTime()
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, mPathPrefix + "pstn/availabletime", query, null);
        }

        public Uri getNemoInfo(string nemoNumber)
        {
            string path = string.Format(mPathPrefix + "nemo_number/{0}", nemoNumber);
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getContactInfo(string phoneNumber)
        {
            string query = string.Format("phone={0}&securityKey={1}", phoneNumber, mSecureKey);
            return httpUri(mServer, mPathPrefix + "users/query", query, null);
        }

        public Uri getAnonymousCallUriInfo(string shareCode)
        {
            string query = string.Format("securityKey={0}", mSecureKey) + mUrlDeviceType;
            // shareCode is placed inside the path, between "meetingrooms/" and "/callUrlInfo".
            return httpUri(mServer, mPathPrefix + "meetingrooms/" + shareCode + "/callUrlInfo", query, null);

        }

        public Uri getIncomingCallUriInfo(string callUrl)
        {
            // Uses the v4 prefix with version=v4 and appends the deviceType fragment after
            // callUrl.
            string query = string.Format("securityKey={0}&callUrl={1}&version=v4", mSecureKey, callUrl) + mUrlDeviceType;
            return httpUri(mServer, this.mPathPrefixV4 + "incomingcallUrlInfo", query, null);
        }

        public Uri getCallUriInfoWithUserId(string UserId)
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            var path = mPathPrefix + "user/" + UserId + "/meetingroom/callurl";
            return httpUri(mServer, path, query, null);
        }

        public Uri getCallUriInfo(string inputNumber, string areaCode)
        {
            string query = string.Format("securityKey={0}&number={1}&areaCode={2}&version=v4", mSecureKey, inputNumber, areaCode);
            // Goes to callUrlInfoV2 under the v4 prefix. Unlike getSDKCallUriInfo, it carries no
            // deviceType fragment.
            return httpUri(mServer, mPathPrefixV4 + "callUrlInfoV2", query, null);
        }
        public Uri getCallUriInfoUseVcnumber(string inputNumber)
        {
            string query = string.Format("securityKey={0}&number={1}", mSecureKey, inputNumber);
            // Looks up a conference number with only number and key, under the v1 prefix.
            return httpUri(mServer, this.mPathPrefixV1 + "callUrlInfo/callUrlId/conference", query, null);
        }
        public Uri getSDKCallUriInfo(string inputNumber, string areaCode)
        {
            string query = string.Format("securityKey={0}&number={1}&areaCode={2}&version=v4",
                mSecureKey, inputNumber, areaCode) + mUrlDeviceType;
            return httpUri(mServer, mPathPrefix + "sdk/callUrlInfo", query, null);
        }

        public Uri getRemoteUriInfo(string uri)
        {
            // Same endpoint as getIncomingCallUriInfo, but without version=v4 or the deviceType
            // fragment.
            string query = string.Format("securityKey={0}&callUrl={1}", mSecureKey, uri);
            return httpUri(mServer, mPathPrefixV4 + "incomingcallUrlInfo", query, null);
        }
        public Uri getSemanticsUnderstandUri()
        {
            // The next three getters return null without server config. Otherwise they join a
            // fixed path onto a config host as plain text, with no query.
            if (mServerCofig == null)
                return null;
            return ResourceHelper.CreateUri(mServerCofig.semanticServer + "/semantics/rest/v1/understand");

        }

        public Uri getContentSourceQueryUri()
        {
            if (mServerCofig == null)
                return null;
            return ResourceHelper.CreateUri(mServerCofig.contentSourceServer + "/contentsource/rest/v1/query");
        }

        public Uri getContentSourceQuerySizeUri()
        {
            if (mServerCofig == null)
                return null;
            return ResourceHelper.CreateUri(mServerCofig.contentSourceServer + "/contentsource/rest/v1/querySize");
        }

        public Uri getEnterpriseMode(string deviceSN)
        {
            // Keyed by the device serial as nemoSN, with no security key.
            string query = string.Format("nemoSN={0}", deviceSN);
            return httpUri(mServer, "/api/rest/enterprisenemos", query, null);
        }

        public Uri getNemoUseMode(string deviceSN, string profileId)
        {
            string path = string.Format(mPathPrefix + "enterprisenemos/{0}", deviceSN);
            // The serial goes into the path, and the profile id and key go into the query.
            string query = string.Format("profileId={0}&securityKey={1}", profileId, mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getValidatePwd()
        {
            // Only BRUCE adds an explicit deviceType number, XY_NEMO_ROOM.
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                string query = string.Format("securityKey={0}&deviceType={1}", mSecureKey, (int)DeviceType.XY_NEMO_ROOM);
                return httpUri(mServer, mPathPrefix + "cloudmeeting/validation", query, null);
            }
            else
            {
                string query = string.Format("securityKey={0}", mSecureKey);
                return httpUri(mServer, mPathPrefix + "cloudmeeting/validation", query, null);
            }

        }
        // meeting control and scheduler meeting
        public string getMeetingControlUrl()
        {
            string result = string.Empty;
            // Returns "" unless server config and its meetingControl entry are non-empty. The
            // result keeps {0} for the conference number and {1} for the meeting id, with the
            // version, key and customer key already filled in. The caller fills the placeholders
            // with string.Format.
            if (mServerCofig != null && mServerCofig.meetingControl != null && mServerCofig.meetingControl.Length > 0)
            {
                string query = string.Format("version={0}&securityKey={1}&customizedkey={2}",
                    mH5Version, mSecureKey, mCustomerKey);
                result = mServerCofig.meetingControl + "?conferenceNo={0}&meetingId={1}&platform=pc&" + query;
            }
            return result;
        }

        public string getParticipantControlUrl()
        {
            string result = string.Empty;
            // Same shape as getMeetingControlUrl, built on the members-page entry and with the
            // same two placeholders.
            if (mServerCofig != null && mServerCofig.meetingControlMemebersUrl != null && mServerCofig.meetingControlMemebersUrl.Length > 0)
            {
                string query = string.Format("version={0}&securityKey={1}&customizedkey={2}",
                   mH5Version, mSecureKey, mCustomerKey);
                result = mServerCofig.meetingControlMemebersUrl + "?conferenceNo={0}&meetingId={1}&platform=pc&" + query;
            }
            return result;
        }

        public string getShareCenterUrl()
        {
            string result = string.Empty;

            if (mServerCofig != null && mServerCofig.shareCenterUrl != null && mServerCofig.shareCenterUrl.Length > 0)
            {
                // The query text begins with '&' and is appended after "&platform=pc&". The single
                // {0} sits right after '?' for the caller to fill.
                string query = string.Format("&version={0}&securityKey={1}&customizedkey={2}",
                   mH5Version, mSecureKey, mCustomerKey);
                result = mServerCofig.shareCenterUrl + "?{0}&platform=pc&" + query;
            }
            return result;
        }
        //nemolive
        public string getNemoLiveListUrl()
        {
            string result = string.Empty;

            if (mServerCofig != null && mServerCofig.pcclientLiveEntryUrl != null && mServerCofig.pcclientLiveEntryUrl.Length > 0)
            {
                // Builds the live-list page. The h parameter is webServerUrl, or
                // contentSourceServer when webServerUrl is null or empty, and it is inserted
                // without escaping.
                return result = mServerCofig.pcclientLiveEntryUrl + "list?uid=" + userid
                    + "&version=" + mH5Version + "&customizedkey=" + mCustomerKey + "&h=" + (string.IsNullOrEmpty(mServerCofig.webServerUrl) ? mServerCofig.contentSourceServer
                    : mServerCofig.webServerUrl) + "&securityKey=" + mSecureKey;
            }
            return result;
        }
        public string getNemoLiveInfoUrl()
        {
            string result = string.Empty;

            if (mServerCofig != null && mServerCofig.pcclientLiveEntryUrl != null && mServerCofig.pcclientLiveEntryUrl.Length > 0)
            {
                // Same fallback for h as the list page. "control{0}" leaves the rest of the path
                // and its query start to the caller.
                return result = mServerCofig.pcclientLiveEntryUrl + "control{0}"
                    + "&version=" + mH5Version + "&customizedkey=" + mCustomerKey + "&h=" + (string.IsNullOrEmpty(mServerCofig.webServerUrl) ? mServerCofig.contentSourceServer : mServerCofig.webServerUrl) + "&securityKey=" + mSecureKey;
            }
            return result;
        }
        public string getHostLiveUrl()
        {
            String result = String.Empty;
            if (mServerCofig != null && mServerCofig.pcclientLiveEntryUrl != null
                  && mServerCofig.pcclientLiveEntryUrl.Length > 0)
            {
                // Returns only the entry plus "manage{0}", with none of the version or key
                // parameters the other live pages add.
                return result = mServerCofig.pcclientLiveEntryUrl + "manage{0}";
            }
            return result;
        }

        public string getScheduledMeetingUrl()
        {
            string result = string.Empty;
            if (mServerCofig != null && mServerCofig.pcScheduledMeetingUrl != null
                      && mServerCofig.pcScheduledMeetingUrl.Length > 0)
            {
                // Returns "" when this page entry is missing. Otherwise it appends {0} right after
                // the entry and then "&version=...&securityKey=...&customizedkey=...", so whatever
                // fills {0} must start the query. The edit, join, invite, host, edit-live,
                // calendar and meeting-detail getters below follow the same pattern with their own
                // config entries.
                result = mServerCofig.pcScheduledMeetingUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }

        public String getEditScheduledMeetingUrl()
        {
            String result = String.Empty;
            if (mServerCofig != null && mServerCofig.pcEditScheduledMeetingUrl != null
                  && mServerCofig.pcEditScheduledMeetingUrl.Length > 0)
            {
                result = mServerCofig.pcEditScheduledMeetingUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }

        public String getJoinMeetingUrl()
        {
            string result = string.Empty;
            if (mServerCofig != null && mServerCofig.pcJoinMeetingUrl != null
                      && mServerCofig.pcJoinMeetingUrl.Length > 0)
            {
                result = mServerCofig.pcJoinMeetingUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }

        public String getInviteMeetingUrl()
        {
            string result = string.Empty;
            if (mServerCofig != null && mServerCofig.pcInviteMeetingUrl != null
                      && mServerCofig.pcInviteMeetingUrl.Length > 0)
            {
                result = mServerCofig.pcInviteMeetingUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }



        public String getHostMeetingUrl()
        {
            String result = String.Empty;
            if (mServerCofig != null && mServerCofig.pcHostMeetingUrl != null
                  && mServerCofig.pcHostMeetingUrl.Length > 0)
            {
                result = mServerCofig.pcHostMeetingUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }

        public String getEditLiveUrl()
        {
            String result = String.Empty;
            if (mServerCofig != null && mServerCofig.pcEditLiveUrl != null
                  && mServerCofig.pcEditLiveUrl.Length > 0)
            {
                result = mServerCofig.pcEditLiveUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }

        public String getMyCalendarUrl()
        {
            String result = String.Empty;
            if (mServerCofig != null && mServerCofig.pcCalendarUrl != null
                  && mServerCofig.pcCalendarUrl.Length > 0)
            {
                result = mServerCofig.pcCalendarUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }

        public String getContactUrl()
        {
            string result = String.Empty;

            if (mServerCofig != null && mServerCofig.pcContactUrl != null
                  && mServerCofig.pcContactUrl.Length > 0)
            {
                // The contact page puts {0} right after '?' and adds the h host, using the same
                // webServerUrl-or-contentSourceServer fallback as the live pages.
                result = mServerCofig.pcContactUrl + "?{0}&h=" + (string.IsNullOrEmpty(mServerCofig.webServerUrl) ? mServerCofig.contentSourceServer
                    : mServerCofig.webServerUrl) + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }
        public String getDispatchUrl()
        {
            string result = string.Empty;
            if (mServerCofig != null && mServerCofig.commandClientCurrentUrl != null
                      && mServerCofig.commandClientCurrentUrl.Length > 0)
            {
                if (mServerCofig.commandClientCurrentUrl[mServerCofig.commandClientCurrentUrl.Length - 1] != '/')
                {
                    mServerCofig.commandClientCurrentUrl += "/";
                }
                result = mServerCofig.commandClientCurrentUrl;
            }
            return result;
        }

        public String getMeetingDetailUrl()
        {
            String result = String.Empty;
            if (mServerCofig != null && mServerCofig.pcMeetingDetailUrl != null
                  && mServerCofig.pcMeetingDetailUrl.Length > 0)
            {
                result = mServerCofig.pcMeetingDetailUrl + "{0}" + "&version=" + mH5Version + "&securityKey=" + mSecureKey
                    + "&customizedkey=" + mCustomerKey;
            }
            return result;
        }

        // sdk
        public Uri getSDKUser(String extId, String displayName, String extUserId)
        {
            // Parameters are part of the path string, and the query argument is "", so httpUri
            // adds nothing.
            string path = mPathPrefix + "sdk/user?extId={0}&displayName={1}";
            // Both values are escaped with Uri.EscapeDataString, and null becomes an empty value,
            // so "a b" is sent as "a%20b".
            string url = string.Format(path, Uri.EscapeDataString(extId ?? string.Empty), Uri.EscapeDataString(displayName ?? string.Empty));
            // externalUserId is appended only when it is non-empty.
            if (extUserId != null && extUserId.Length > 0)
            {
                url += "&externalUserId=" + Uri.EscapeDataString(extUserId);
            }
            return httpUri(mServer, url, "", null);
        }

        public Uri getSDKAutoRegisterAndLoginUrl(String extId, String displayName, String extUserId)
        {
            // Unlike getSDKUser, externalUserId is always present here, even when empty, and all
            // three values are escaped.
            string path = string.Format("{0}sdk/autoRegisterAndLogin?extId={1}&displayName={2}&externalUserId={3}", mPathPrefix,
                Uri.EscapeDataString(extId ?? string.Empty), Uri.EscapeDataString(displayName ?? string.Empty), Uri.EscapeDataString(extUserId ?? string.Empty));
            return httpUri(mServer, path, string.Empty, null);
        }

        public Uri getSDKConference(String extId)
        {
            string path = mPathPrefix + "sdk/conference?extId={0}";
            // extId is inserted by string.Format without escaping.
            string url = string.Format(path, extId);
            return httpUri(mServer, url, "", null);
        }

        public Uri getSDKLogin(String extId)
        {
            string path = mPathPrefix + "sdk/login?extId={0}";
            string url = string.Format(path, extId);
            return httpUri(mServer, url, "", null);
        }

        public Uri getSDKLogout()
        {
            string path = mPathPrefix + "sdk/{0}/logout?securityKey={1}&customizedkey={2}";
            // The userid field forms the path segment, and the security and customer keys follow
            // in the query.
            string url = string.Format(path, this.userid, this.mSecureKey, this.mCustomerKey);
            return httpUri(mServer, url, "", null);
        }

        public Uri getSDKLoginSN(String extId)
        {
            string path = mPathPrefix + "sdk/license/login?extId={0}";
            string url = string.Format(path, extId);
            return httpUri(mServer, url, "", null);
        }

        public Uri getSDKActivateSN()
        {
            string path = mPathPrefix + "sdk/license/activation";
            return httpUri(mServer, path, "", null);
        }

        public Uri getSetDisplayNameUrl()
        {
            // Formats the security key into the path string and passes an empty query.
            string path = mPathPrefix + "userDevice?securityKey={0}";
            string url = string.Format(path, mSecureKey);
            return httpUri(mServer, url, "", null);
        }

        public Uri getSetDisplayNameUserprofileUrl()
        {
            // Note the "/" before '?' in this path, unlike the userDevice address above.
            string path = mPathPrefix + "userprofile/?securityKey={0}";
            string url = string.Format(path, mSecureKey);
            return httpUri(mServer, url, "", null);
        }

        public Uri getEnterContactUrl()
        {
            string path = mPathPrefix + "buffet/contacts3?securityKey={0}&type={1}";
            // The type parameter is always "5" here, independent of mUrlDeviceType.
            string url = string.Format(path, mSecureKey, "5");
            return httpUri(mServer, url, "", null);
        }

        public Uri getShareConference(String conferenceNumber)
        {
            // Adds "page/client/..." under the v3 prefix rather than the page prefix.
            string path = mPathPrefix + "page/client/shareConference/info";
            string query = string.Format("securityKey={0}&conferenceNumber={1}", mSecureKey, conferenceNumber);
            return httpUri(mServer, path, query, null);
        }
        public Uri getHandsUpUrl(string meetingId)
        {
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                // BRUCE sends di as "<userid>@BRUCE" plus deviceType for XY_NEMO_ROOM. Other types
                // send "<userid>@DESK" without deviceType, so userid 1001 gives "di=1001@DESK".
                // The hand-down and mute getters below use the same split.
                string path = "/api/rest/v2/page/handup?meetingId={0}&di={1}@BRUCE&securityKey={2}&deviceType={3}";
                string url = string.Format(path, meetingId, userid, mSecureKey, (int)DeviceType.XY_NEMO_ROOM);

                return httpUri(mServer, url, "", null);
            }
            else
            {
                string path = "/api/rest/v2/page/handup?meetingId={0}&di={1}@DESK&securityKey={2}";
                string url = string.Format(path, meetingId, userid, mSecureKey);

                return httpUri(mServer, url, "", null);
            }
        }

        public Uri getHandsDownUrl(string meetingId)
        {
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                string path = "/api/rest/v2/page/handdown?meetingId={0}&di={1}@BRUCE&securityKey={2}&deviceType={3}";
                string url = string.Format(path, meetingId, userid, mSecureKey, (int)DeviceType.XY_NEMO_ROOM);

                return httpUri(mServer, url, "", null);
            }
            else
            {
                string path = "/api/rest/v2/page/handdown?meetingId={0}&di={1}@DESK&securityKey={2}";
                string url = string.Format(path, meetingId, userid, mSecureKey);

                return httpUri(mServer, url, "", null);
            }
        }

        public Uri getEndSpeakingUrl(string meetingId)
        {
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                string path = "/api/rest/v2/page/mute?meetingId={0}&di={1}@BRUCE&securityKey={2}&deviceType={3}";
                string url = string.Format(path, meetingId, userid, mSecureKey, (int)DeviceType.XY_NEMO_ROOM);

                return httpUri(mServer, url, "", null);
            }
            else
            {
                string path = "/api/rest/v2/page/mute?meetingId={0}&di={1}@DESK&securityKey={2}";
                string url = string.Format(path, meetingId, userid, mSecureKey);

                return httpUri(mServer, url, "", null);
            }
        }

        public Uri getRecordAuthorUrl(string conferenceNo)
        {
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                // Only the BRUCE form adds deviceType. The conference number is formatted in
                // without escaping.
                string path = "/api/rest/v3/en/recording/authorization?confNumber={0}&securityKey={1}&deviceType={2}";
                string url = string.Format(path, conferenceNo, mSecureKey, (int)DeviceType.XY_NEMO_ROOM);

                return httpUri(mServer, url, "", null);
            }
            else
            {
                string path = "/api/rest/v3/en/recording/authorization?confNumber={0}&securityKey={1}";
                string url = string.Format(path, conferenceNo, mSecureKey);

                return httpUri(mServer, url, "", null);
            }
        }

        public Uri getChargeStorageUrl(string recordingUrl)
        {
            if (mDeviceType == WinDeviceType.BRUCE)
            {
                // Same BRUCE split as getRecordAuthorUrl. recordingUrl goes into the query exactly
                // as passed.
                string path = "/api/rest/v3/en/charge/storage?recordingUrl={0}&securityKey={1}&deviceType={2}";
                string url = string.Format(path, recordingUrl, mSecureKey, (int)DeviceType.XY_NEMO_ROOM);

                return httpUri(mServer, url, "", null);
            }
            else
            {
                string path = "/api/rest/v3/en/charge/storage?recordingUrl={0}&securityKey={1}";
                string url = string.Format(path, recordingUrl, mSecureKey);

                return httpUri(mServer, url, "", null);
            }
        }

        public Uri getPasswordModifyUrl()
        {
            // Carries only the customer key, no security key.
            string path = "/api/rest/v3/en/password/?customizedkey=" + mCustomerKey;

            return httpUri(mServer, path, "", null);
        }

        public Uri getVertifyVertificationCodeUrl(string phone, string vertificationCode)
        {
            // Returns null when either phone or code is null or empty, so callers must check the
            // result.
            if (phone != null && phone.Length > 0 && vertificationCode != null && vertificationCode.Length > 0)
            {
                String path = "/api/rest/v3/en/verificationCode?phone={0}&verificationCode={1}&action=register&customizedkey={2}";
                String url = string.Format(path, phone, vertificationCode, mCustomerKey);
                return httpUri(mServer, url, "", null);
            }
            else
                return null;

        }
        public Uri getVerificationCodeUrl(bool isRegister = true)
        {
            // Defaults to the register action; passing false switches to resetpwd. Both forms send
            // via sms with the customer key.
            String path = "/api/rest/v3/en/verificationCode?action=resetpwd&channel=sms&customizedkey=" + mCustomerKey;
            if (isRegister)
                path = "/api/rest/v3/en/verificationCode?action=register&channel=sms&customizedkey=" + mCustomerKey;

            return httpUri(mServer, path, "", null);

        }

        public Uri getRegisterUrl()
        {
            String path = "/api/rest/v3/en/register?customizedkey=" + mCustomerKey;

            return httpUri(mServer, path, "", null);
        }

        public Uri getBindEmailUrl()
        {
            String path = "/api/rest/v3/en/email/bind?securityKey={0}&customizedkey={1}";
            String url = string.Format(path, mSecureKey, mCustomerKey);

            return httpUri(mServer, url, "", null);
        }

        public Uri getCheckRegisterFormatUrl(int type, string validataStr)
        {
            // Returns null when type is -1 or the value to check is null or empty.
            if (type != -1 && validataStr != null && validataStr.Length > 0)
            {
                String path = "/api/rest/v3/en/account/info/validate?type={0}&validate={1}&customizedkey={2}";
                String url = string.Format(path, type, validataStr, mCustomerKey);

                return httpUri(mServer, url, "", null);

            }
            else
                return null;



        }
        public Uri getCloudMeetingModifyUrl(String id)
        {
            String path = "/api/rest/v3/en/cloudMeetingRooms/{0}?securityKey={1}&customizedkey={2}";
            String url = string.Format(path, id, mSecureKey, mCustomerKey);

            return httpUri(mServer, url, "", null);

        }

        // /api/rest/crtt2
        public Uri getCheckWssTimeUrl()
        {
            String path = "/api/rest/crtt2";

            return httpUri(mServer, path, "", null);
        }

        public Uri getEventReportUrl()
        {
            // Returns null without server config. Otherwise joins the fixed path onto logServer as
            // text, so logServer must carry scheme and port.
            if (mServerCofig == null)
            {
                return null;
            }
            else
                return ResourceHelper.CreateUri(mServerCofig.logServer + "/api/rest/v3/en/eventReport");
        }


        public Uri getInspectionReportURl(int type)
        {
            string path = string.Empty;
            // Types 0 to 3 pick an inspection path. Any other value leaves the path empty, so the
            // result is the bare host with "?securityKey=K".
            switch (type)
            {
                case 0:
                    path = "/api/rest/v1/inspection/updateInspectState";
                    break;
                case 1:
                    path = "/api/rest/v1/inspection/uploadMediaDevice";
                    break;
                case 2:
                    path = "/api/rest/v1/inspection/uploadNetwork";
                    break;
                case 3:
                    path = "/api/rest/v1/inspection/self/uploadInspectionAllData";
                    break;
            }

            String url = path + "?securityKey={0}";
            String healthurl = string.Format(url, mSecureKey);
            return httpUri(mServer, healthurl, "", null);
        }

        public Uri getScreenSaverUrl(string sn, string model)
        {
            // Returns null unless both serial and model are non-empty.
            if (sn != null && sn.Length > 0 && model != null && model.Length > 0)
            {
                String path = "/api/rest/v3/en/device/screensaver?sn={0}&model={1}";
                String url = string.Format(path, sn, model);

                return httpUri(mServer, url, "", null);

            }
            else return null;
        }

        public Uri getCallHistoryUrl()
        {
            // History of the current userid, carrying both keys.
            String path = "/api/rest/v3/en/user/{0}/callhistory?securityKey={1}&customizedkey={2}";
            String url = string.Format(path, userid, mSecureKey, mCustomerKey);
            return httpUri(mServer, url, "", null);
        }

        public string getNemoRoomLiveUrl()
        {
            // Prefers the hardwareLiveUrl entry from server config with the key appended.
            // Otherwise builds "/live/liveVideo/nemo" on mServer, and ?. turns a null URI into a
            // null string.
            if (mServerCofig != null && mServerCofig.hardwareLiveUrl != null && mServerCofig.hardwareLiveUrl.Length > 0)
            {
                return string.Format(mServerCofig.hardwareLiveUrl + "?securityKey={0}", mSecureKey);
            }
            else
            {
                string url = string.Format("/live/liveVideo/nemo?securityKey={0}", mSecureKey);
                return httpUri(mServer, url, "", null)?.ToString();
            }
        }
        //sit
        public string getSitPathUrl()
        {
            // Returns "" unless the settings web-view prefix is set; the prefix must end where
            // "sitePath.html" can follow.
            string url = string.Empty;
            if (mServerCofig != null && mServerCofig.deviceSettingsWebViewPrefix != null && mServerCofig.deviceSettingsWebViewPrefix.Length > 0)
            {
                url = string.Format(mServerCofig.deviceSettingsWebViewPrefix + "sitePath.html?securityKey={0}", mSecureKey);
            }
            return url;
        }

        public Uri getConnectTestReportUrl()
        {
            string path = mPathPrefix + "networktopology?securityKey={0}";
            string url = string.Format(path, mSecureKey);
            return httpUri(mServer, url, "", null);
        }


        public Uri getVoteUrl()
        {
            // Uses shortConnectUrl from server config as the whole host with an empty path, so
            // httpUri only adds the scheme and port it lacks.
            return httpUri(mServerCofig.shortConnectUrl, "", "", null);
        }

        public Uri getThirdAppUrl(string url, string sn, string number, string mac)
        {
            // Any url passed in is treated as the host, so httpUri adds https and the HTTPS port
            // when it has none.
            string query = string.Format("sn={0}&number={1}&mac={2}", sn, number, mac);
            return httpUri(url, "", query, null);
        }
        public Uri getBruceResetUrl()
        {
            // Resets the device named by the deviceId field; the key is in the path string.
            string url = string.Format(mPathPrefix + "devices/{0}/reset?securityKey={1}", deviceId, mSecureKey);
            return httpUri(mServer, url, "", null);
        }
        public Uri getRouteOptionUrl()
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, mPathPrefix + "userDeviceSitePathConfig", query, null);
        }

        public Uri getNetToolServerUrl()
        {
            string query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, mPathPrefix + "netToolServer", query, null);
        }

        public Uri getThirdPlatform()
        {
            return httpUri(mServer, "/api/rest/v1/thirdAuth/authorizationUrl", "", null);
        }

        public Uri getThirdAuthLoginUrl(string type)
        {
            string path = string.Format("/api/rest/v1/thirdAuth/{0}/login", type);
            return httpUri(mServer, path, null, null);
        }


        public Uri GetContactZipUrl(string version, string entId,string zipEntryNum="")
        {
            // Uses the v6 contact prefix. version and enterpriseId are appended only when
            // non-empty, so both empty gives just "?securityKey=K".
            String path = mPathPrefix_contact + "contact/client/contact?securityKey={0}";
            string url = String.Format(path, mSecureKey);
            if (!string.IsNullOrEmpty(version))
            {
                url = new StringBuilder(url).Append(string.Format("&version={0}", version)).ToString();
            }
            if (!string.IsNullOrEmpty(entId))
            {
                url = new StringBuilder(url).Append(string.Format("&enterpriseId={0}", entId)).ToString();
            }
            return httpUri(mServer, url, "", null);
        }

        public Uri GetQueryContactOnlineUrl(string uris)
        {
            String path = mPathPrefix + "presence/query?number={0}";
            String url = string.Format(path, uris);
            return httpUri(mServer, url, "", null);
        }

        public Uri GetCallhistory()
        {
            String path = "/page/client/callhistory/{0}?customizedkey={1}&securityKey={2}";
            String url = string.Format(path, userid, mCustomerKey, mSecureKey);
            return httpUri(this.mServer, url, "", null);
        }

        public Uri GetCallhistoryEx()
        {
            String path = "/page/client/callhistoryBySk/{0}?customizedkey={1}&securityKey={2}";
            String url = string.Format(path, userid, mCustomerKey, mSecureKey);
            return httpUri(this.mServer, url, "", null);
        }

        public Uri GetShareCodeUrlInfoUrl(string num)
        {
            String path = mPathPrefixV1 + "activity/nemo/shareCode?number={0}";
            // A number starting with '+' would read as a space in a query, so "+8612" is sent as
            // "number=%2B8612".
            String url = string.Format(path, num).Replace("number=+", "number=%2B");
            url = url.Replace("number=+", "number=%2B");
            return httpUri(this.mServer, url, "", null);
        }

        public Uri getEduClsUrl(long userId, string securityKey, DateTime desDt, string devUri)
        {
            // The day is formatted as year-month-day, so 5 March 2024 is sent as "day=2024-03-05".
            // The key passed in is used instead of mSecureKey.
            String path = string.Format("/api/rest/v1/education/classes?userId={0}&securityKey={1}&day={2}&uri={3}",
                userId, securityKey, desDt.ToString("yyyy-MM-dd"), devUri);
            return httpUri(mServer, path, null, null);

        }


        public Uri getEduRoleUrl(string securityKey, string classConfId, string devUri)
        {
            string path = string.Format("/api/rest/v1/education/uri/role?classConfId={0}&uri={1}&securityKey={2}",
                classConfId, devUri, securityKey);
            return httpUri(mServer, path, null, null);
        }


        public Uri getEduHYCloudRoomNoUrl(string securityKey, string courseId)
        {
            string path = string.Format("/api/rest/v1/education/remote/class/courseVid?classNo={0}&securityKey={1}",
                courseId, securityKey);
            return httpUri(mServer, path, null, null);
        }

        public Uri getEduDeviceIpByDNUrl(string deviceNum)
        {
            string path = string.Format("/api/rest/v1/education/device?deviceNo={0}", deviceNum);
            return httpUri(mServer, path, null, null);
        }

        public Uri getEduClearHands(string securityKey, string classConfId,string meetingId)
        {
            string path = string.Format("/api/rest/v1/education/{0}/hands/clear?securityKey={1}&meetingId={2}",
                classConfId, securityKey,meetingId);
            return httpUri(mServer, path, null, null);
        }

        public Uri getEduVerifyUrl(string securityKey, string classConfId,string liveVideoId)
        {
            string path = string.Format("/api/rest/v1/education/verify/{0}?securityKey={1}&liveVideoId={2}",
                classConfId, securityKey,liveVideoId);
            return httpUri(mServer, path, null, null);
        }

        public Uri getEduQRLoginUrl()
        {
            string path = string.Format("/api/rest/v1/education/qr/login");
            return httpUri(mServer, path, null, null);
        }

        public Uri getEduBindSdkAccountUrl(string securityKey, string sdkAccount, string userId)
        {
            string path = string.Format("/api/rest/v1/education/sdkAccount?securityKey={0}&sdkAccount={1}&userId={2}", securityKey, sdkAccount, userId);
            return httpUri(mServer, path, null,null);
        }

        public Uri getEduSdkLoginUrl()
        {
            string path = string.Format("/api/rest/v1/en/sdk/edu/login");
            return httpUri(mServer, path, null, null);
        }

        public Uri getEduCreateLiveUrl(string securityKey,string courseItemId, string cloudConfNo)
        {
            // courseItemId= is always present and stays empty when no id is given.
            string path = string.Format("/api/rest/v1/education/live/create?securityKey={0}&cloudConfNo={1}&courseItemId=", securityKey,cloudConfNo);
            if (!string.IsNullOrEmpty(courseItemId))
                path += courseItemId;
            
            return httpUri(mServer, path, null, null);
        }
        public Uri getEduLiveControlUrl(string securityKey, string courseItemId, string cloudConfNo,bool isStart)
        {
            // true selects the "start" path segment and false selects "end"; the empty
            // courseItemId rule is the same as above.
            string control = isStart ? "start" : "end";
            string path = string.Format("/api/rest/v1/education/live/control/{0}?securityKey={1}&cloudConfNo={2}&courseItemId=", control,securityKey, cloudConfNo);
            if (!string.IsNullOrEmpty(courseItemId))
                path += courseItemId;
            return httpUri(mServer, path, null, null);
        }
        public Uri GetVodFolderList()
        {
            long startTime = 0;
            // Milliseconds since the Unix epoch in UTC, so one second after the epoch gives
            // t=1000.
            startTime = (long)((DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
            string path = string.Format(mPathPre + "vods/folder/user/entrance");
            string query = string.Format("t={0}&securityKey={1}", startTime, mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri GetLoginQRInfo()
        {
            // Requests a login QR code for this machine's serial, read when the object was
            // created.
            string path = string.Format(this.mPathPrefixV1 + "activity/qr/show");
            string query = string.Format("deviceSn={0}", deviceSN);
            return httpUri(mServer, path, query, null);
        }

        public Uri GetLoginQRcodeStatus()
        {
            string path = string.Format(this.mPathPrefixV1 + "activity/qr/check");
            // Polls the QR state using the same serial plus QRloginToken, which must be assigned
            // first.
            string query = string.Format("deviceSn={0}&token={1}", deviceSN, QRloginToken);
            return httpUri(mServer, path, query, null);

        }

        public Uri getQRLogin()
        {
            // These three paths use the login prefix, so BRUCE goes under "/api/rest/v3/bruce/"
            // and other types under "/api/rest/v3/en/".
            return httpUri(mServer, mLoginPathPrefix + "iauth/qr/login", null, null);
        }

        public Uri getQRAutoLogincheck()
        {
            return httpUri(mServer, mLoginPathPrefix + "iauth/oauth/check", null, null);
        }

        public Uri getQRAutoRefreshToken()
        {
            return httpUri(mServer, mLoginPathPrefix + "iauth/oauth/refresh", null, null);
        }


        public Uri GetMeetingScheduler(double startTime)
        {
            // Path sits directly under the host with no version prefix, and startTime is written
            // in its double form.
            string path = "/meetingSchduler/getNewScheduledEvent";
                    string query = string.Format("startTime={0}&securityKey={1}",
                        startTime, mSecureKey);
                    return httpUri(mServer, path, query, null);
        }

        public Uri getDeviceStateUrl()
        {
            string path = "/api/rest/v3/device/states";
            string query = string.Format("&securityKey={0}",
                        mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getInqEnterpriseUrl()
        {
            string path = mExternalPrefix;
            string query = string.Format("&securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getLdapDomainUrl(string emailOrDomain)
        {
            // The email or domain is sent as given, as identification=.
            return httpUri(mServer, "/api/rest/v1/thirdAuth/ldap/returnUrl", string.Format("identification={0}", emailOrDomain), null);
        }

        public Uri GetFaceSignUrl()
        {
            string path = "/api/rest/v1/en/vote/sign";
            return httpUri(mServer, path, "", null);
        }

        public Uri GetEntFaceDetectAbilityUrl(string enterpriseId)
        {
            // No security key here; the Ex variant below adds one and uses the "sk-ai-count" path.
            return httpUri(mServer, String.Format("/api/rest/v1/en/bill/enterprise/{0}/ai-count", enterpriseId), "", null);
        }

        public Uri GetEntFaceDetectAbilityUrlEx(string enterpriseId)
        {
           
            String query = string.Format("&securityKey={0}", mSecureKey);
            return httpUri(mServer, String.Format("/api/rest/v1/en/bill/enterprise/{0}/sk-ai-count", enterpriseId), query, null);
        }

        public Uri getPhoneVerifyCodeLogin()
        {
            // The phone-login and registration paths below all use the login prefix, so they
            // differ between BRUCE and other types.
            return httpUri(mServer, mLoginPathPrefix + "iauth/phone/login", null, null);
        }

        public Uri getAnomoPhoneVerifyCodeLogin()
        {
            return httpUri(mServer, mLoginPathPrefix + "iauth/oauth/phone", null, null);
        }

        public Uri GetAnonymousVerficationCodeUrl()
        {
            String path = "verificationCode?action=loginOrRegister&channel=sms";
            return httpUri(mServer, mLoginPathPrefix +  path, null, null);
        }

        public Uri getRegisterAndLoginUrl()
        {
            return httpUri(mServer, mLoginPathPrefix + "iauth/registerAndLogin", null, null);
        }
        public Uri GetZoneDomainUrl(WinDeviceType winType, string sn, bool isTouch,string account="",string machineCode_in="")
        {
            String path = string.Empty;
            String query = string.Empty;

            // Always asks GlobalDefs.ServerHost, not mServer. BRUCE soft installs send
            // machinecode, other BRUCE installs send sn, and PC_CLIENT sends account. PC_ASSISTANT
            // sends account plus type=edu_assistant. Any other type leaves both path and query
            // empty, so the request targets the host root.
            if (winType == WinDeviceType.BRUCE)
            {
                if (isTouch)
                {
                    path = "/currentDomain/bruce/soft";
                    query = string.Format("machinecode={0}", machineCode_in);
                }
                else
                {
                    path = "/currentDomain/bruce";
                    query = string.Format("sn={0}", sn);
                }
            }
            else if (winType == WinDeviceType.PC_CLIENT)
            {
                path = "/currentDomain/user";
                query = string.Format("account={0}", account);
            }
            else if (winType == WinDeviceType.PC_ASSISTANT)
            {
                path = "/currentDomain/user";
                query = string.Format("account={0}", account);
                query += "&type=edu_assistant";
            }
            return httpUri(GlobalDefs.ServerHost, path, query, null);
        }

        public Uri GetEndMeetingUrl(String meetingId, String callUri, String conferenceNo)
        {
            // Uses the page v2 prefix; all four values are formatted into the query without
            // escaping.
            String query = string.Format("meetingId={0}&callUri={1}&conferenceNo={2}&securityKey={3}", meetingId, callUri, conferenceNo, mSecureKey);
            String path = "endMeeting";
            return httpUri(this.mServer, this.mPageV2Prefix + path, query, null);
        }


        /// <summary>
        /// Stores the replacement login path, its token and the detect flag that isRalvozoNetTest
        /// and isRalvozoLogin read.
        /// </summary>
        public void SetLoginPath(string path, string token,bool detect)
        {
            mReplaceLoginPath = path;
            mLoginToken = token;
            withMcuDetect = detect;
        }

        public bool isRalvozoNetTest
        {
            get
            {
                // True only when a replacement login path is set and SetLoginPath received detect
                // = true.
                return !string.IsNullOrEmpty(mReplaceLoginPath) && withMcuDetect;         
            }
        }
       
        private string mReplaceLoginPath = string.Empty;
        private string mLoginToken = string.Empty;

        private bool withMcuDetect = false;
        /// <summary>
        /// Takes the full path from the caller, with no prefix or query added.
        /// </summary>
        public Uri getLXLogin(string path)
        {
            return httpUri(mServer, path, null,null);
            
        }

        public Uri GetMultiConfigUri(long clientTimeMillis, string configType)
        {
            string path = mRestCssV1Prefix + "client/configs";
            // Sends key, enterpriseId, userid, client time and config type under the css v1
            // prefix; enterpriseId is empty until the public field is set.
            string query = string.Format("securityKey={0}&enterpriseId={1}&userId={2}&clientTimeMillis={3}&configType={4}",
                this.mSecureKey, this.enterpriseId, this.userid, clientTimeMillis,configType);
            return httpUri(mServer, path, query, null);
        }

        public Uri GetEnhancePasswordConfigUri(string account)
        {
            string path = string.Format("{0}iauth/account/enterprise/config", this.mPathPrefix);
            // HttpUtility.UrlEncode writes a space as '+' and '@' as "%40", so "a b@c" is sent as
            // "a+b%40c".
            string query = string.Format("account={0}",System.Web. HttpUtility.UrlEncode(account));
            return httpUri(mServer, path, query, null);
        }

        public Uri GetBaseInfoUri()
        {

            // Uses the iauth v5 prefix, "/api/rest/iauth/v5/en/", rather than mLoginPathPrefix.
            var path = mAuthPrefix + "user/base/info";
            var query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path, query, null);
        }

        public Uri getLdapLogin()
        {
            return httpUri(mServer, mLoginPathPrefix + "iauth/ldap/login", null, null);
        }

        public bool isRalvozoLogin
        {
            get
            {
                // True only when SetLoginPath stored both a non-empty path and a non-empty token;
                // the detect flag plays no part here.
                return !string.IsNullOrEmpty(mReplaceLoginPath) && !string.IsNullOrEmpty(mLoginToken);
            }
        }
        public Uri getOnlyScheduledCallUrl(String meetingNumber)
        {
            // The meeting number becomes the last path segment under
            // "/api/rest/v1/charge/conference/config/".
            String path = "/api/rest/v1/charge" + string.Format("/conference/config/{0}",meetingNumber);
            String query = string.Format("securityKey={0}", mSecureKey);
            return httpUri(mServer, path,query, null);
        }

    }
}
