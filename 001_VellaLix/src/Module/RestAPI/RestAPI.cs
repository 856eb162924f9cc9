/*
 * Wraps the client's REST server calls. Each public method builds a URL from the shared RestUris
 * (mUris), hands the request to HttpConnector with a private handler or a lambda, and the handler
 * turns the HttpResponse into a RestAPIResults through GetRestResponseStatusCode before reporting
 * to IRestAPICallBacks. The login paths (password, SDK, third-party, QR, scan ticket, verification
 * code, room, assistant) write the security key, user id and device id into mUris and mProvision,
 * then fan out follow-up requests that read that state. The logout handlers reset the same state.
 * The server config answer feeds the connection test, whose results are reported back to the
 * server with retries.
 */
using log4net;
using VellaLix.Module.DataCenter;
using VellaLix.Service;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;
using VellaLix.Utils;
using VellaLix.Utils.http;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using VellaLix.Utils.Common;
using WinXYSDK;

namespace VellaLix.Module.RestAPI
{
    /// <summary>
    /// Keeps one session's state in mUris, mProvision and the login request fields; requests issued
    /// before a login handler has run read whatever those fields held at construction or after the
    /// last logout.
    /// </summary>
    public class RestAPI
    {
        /// <summary>
        /// Shared URL builder and session store: login handlers write mSecureKey, userid,
        /// enterpriseId and model into it, handleServerConfigResponse writes mServerCofig, and
        /// every request method takes its Uri from it at call time, so later address changes do not
        /// alter requests already queued.
        /// </summary>
        public RestUris mUris;
        private Provision mProvision;
        /// <summary>
        /// Last successful login answer, set by the anonymous, password, QR, scan and phone logins,
        /// and by handleThirdLoginResponse from a LoginResponse mapped out of ThirdLoginData.
        /// </summary>
        public LoginResponse loginData;
        private IRestAPICallBacks mCallbacks;
        /// <summary>
        /// New password captured when changePassword sends its request and echoed to
        /// onRestChangedPasswordResult when the answer arrives, whatever the result.
        /// </summary>
        private string mChangedPassword = string.Empty;
        private IDatabaseMgr mDbMgr;
        /// <summary>
        /// Profile of the logged-in user, replaced on each user login and reset to a new empty
        /// UserProfile by handleLogoutResponse.
        /// </summary>
        private UserProfile mUserProfile = new UserProfile();
        private  GeoCoordinateWatcher mGeoCoordinateWatcher = null;////add geo position info to event report
        /// <summary>
        /// Room serial number; empty until NemoRoomlogin sets it, replaced by the serial in a room
        /// login answer when that one is non-empty and differs, and read by getPortExpire,
        /// getLatestVersion and sendDeviceEventReport.
        /// </summary>
        private string mNemoRoomSn = "";
        /// <summary>
        /// Sequence stamped into every connection-test report; connectTestRun increments it once
        /// per run, and a conflict answer to a report sets it back to 0.
        /// </summary>
        private int mConnectTestSeq = 0;
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(RestAPI).Name);
        private CPUSpec mCpuSpec = null;

        /// <summary>
        /// Reused by LoginAssistantAction and LoginAssistantQR; each call overwrites only the
        /// fields it sets, so deviceSn keeps the value from the constructor and earlier user name,
        /// password or token values stay in later bodies.
        /// </summary>
        public LoginAssistantRequest loginAssistantRequest;
        /// <summary>
        /// Set by restThirdLogin; Logout takes its account in place of the passed user, and
        /// handleLogoutResponse clears it.
        /// </summary>
        private ThirdLoginRequest ThirdRequest = null;
        /// <summary>
        /// Created lazily by PrepareLoginRequest, replaced by restThirdLogin, and set to null by
        /// handleLogoutResponse; its account is the identity that password logins hand to
        /// GetMultiConfig.
        /// </summary>
        private LoginRequest loginRequest = null;
        private PhoneRegisterAndLoginRequest anonymousRegisterAndLoginRequest;
        /// <summary>
        /// Built once by PrepareQRLoginRequest and kept until handleLogoutResponse clears it.
        /// </summary>
        private QrCodeLoginRequest qrLoginRequest = null;
        private LXLoginRequest lxLoginRequest = null;
        private string mSigVersion = "";
        /// <summary>
        /// Tickets from the last CheckAutoScanLogin call; their refresh token is used when that
        /// check answers invalid_token.
        /// </summary>
        private ScanLoginTickets tickets = null;
        /// <summary>
        /// Route option last chosen in SetRouteSelectedOption, kept in a field so
        /// handleSetRouteSelectedOptionResponse can pass it to the callback.
        /// </summary>
        private string sitePathId = null;
        /// <summary>
        /// Verification-code login request; restVerifyCodeLogin replaces it,
        /// AnonymousRegisterAndLogin reuses its account, code and device fields, and a successful
        /// anonymous registration sets it to null.
        /// </summary>
        private PhoneLoginRequest phoneRequest = new PhoneLoginRequest();

        /// <summary>
        /// Creates the URL builder and provision for the given device type; one CPUSpec instance is
        /// shared by the provision, LogSystemInfo and the requests that report core count and CPU
        /// name.
        /// </summary>
        public RestAPI(IRestAPICallBacks callbacks, IDatabaseMgr dbMgr, WinDeviceType deviceType)
        {
            mCallbacks = callbacks;
            mDbMgr = dbMgr;
            mUris = new RestUris(deviceType);
            loginAssistantRequest = new LoginAssistantRequest();
            // The assistant login request gets this machine's serial once here;
            // LoginAssistantAction and LoginAssistantQR never reset it.
            loginAssistantRequest.deviceSn = SysInfoUtil.getSystemSerial();
            mCpuSpec = new CPUSpec();
            mProvision = new Provision(deviceType, mCpuSpec);
        }

        /// <summary>
        /// Writes manufacturer, model, runtime version, operating system and CPU details to the
        /// log; any exception, for example from the management query, is caught and only its stack
        /// trace is logged.
        /// </summary>
        public void LogSystemInfo()
        {
            try
            {
                log.Info("SysInfo: Manufactuer = " + SysInfoUtil.getManufacturer());
                log.Info("SysInfo: Model       = " + SysInfoUtil.getModel());
                log.Info(string.Format("SysInfo: .NET Framework Version:{0}", Environment.Version.ToString()));

                // Queries the Win32_OperatingSystem management class; each returned instance logs
                // its caption and version.
                ManagementClass mc = new ManagementClass("Win32_OperatingSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    log.Info("SysInfo: OS Caption  = " + mo.Properties["Caption"].Value);
                    log.Info("SysInfo: OS Version  = " + mo.Properties["Version"].Value);
                }

                log.Info("SysInfo: CPU Name                      = " + mCpuSpec.CPU_Name);
                log.Info("SysInfo: CPU MaxClockSpeed             = " + mCpuSpec.CPU_MaxClockSpeed);
                log.Info("SysInfo: CPU NumberOfCores             = " + mCpuSpec.CPU_NumberOfCores);
                log.Info("SysInfo: CPU NumberOfLogicalProcessors = " + mCpuSpec.CPU_NumberOfLogicalProcessors);
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the shared loginRequest only when it is null, with empty account, model and
        /// password and the online PC device type; callers then fill account and password. Because
        /// handleLogoutResponse nulls the field, the first login after a logout starts from a new
        /// object.
        /// </summary>
        private void PrepareLoginRequest()
        {
            if (loginRequest != null) return;
            lock (this)
            {
                loginRequest = new LoginRequest();
                loginRequest.account = "";
                loginRequest.deviceSn = SysInfoUtil.getSystemSerial();
                loginRequest.deviceType = (int)DeviceType.PC_CLIENT_ONLINE;
                loginRequest.model = "";
                loginRequest.password = "";
            }
        }

        /// <summary>
        /// Maps an HttpResponse to a RestAPIResults for every handler in this class. A null
        /// response gives NoResponse and any 2xx code gives NoError without reading the body.
        /// Otherwise the body is parsed as RestAPIExecptionResponse for its errorCode, and the HTTP
        /// code plus that errorCode choose the result: a forbidden answer with errorCode 2034 gives
        /// E_403_2034_VertifyCodeError, while a bad request with the same 2034 gives
        /// E_400_2034_ActivationCodeError.
        /// </summary>
        private RestAPIResults GetRestResponseStatusCode(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                log.Info("GetRestResponseStatusCode httpResponse is null");
                return RestAPIResults.NoResponse;
            }

            int code = httpResponse.Code;

            // The range covers every success code, so 200, 201 and 204 all count as NoError.
            if (200 <= code && 300 > code)
            {
                return RestAPIResults.NoError;
            }

            // Stays -1 when there is no body or the body parses to null, which sends bad-request
            // and forbidden answers to their default cases, E_400_Error and
            // E_403_UserPasswordError.
            int errorCode = -1;
            if (httpResponse.hasData())
            {
                // An error body that cannot be decoded or parsed ends the mapping here with
                // ServerError before the HTTP code is looked at, so an unauthorized answer with
                // such a body does not reach onRestResponseWith401Error.
                try
                {
                    string data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("GetRestResponseStatusCode exception data is: " + data);
                    RestAPIExecptionResponse response = (RestAPIExecptionResponse)JsonUtil.toObject(data, typeof(RestAPIExecptionResponse));
                    if (response != null)
                    {
                        errorCode = response.errorCode;
                    }
                }
                catch (Exception e)
                {
                    log.Info("GetRestResponseStatusCode exception : " + e.ToString());
                    return RestAPIResults.ServerError;
                }
            }

            switch (code)
            {
                // An unauthorized answer notifies the callbacks at once as well as returning
                // E_401_InvalidConfPassword; handleServerConfigResponse checks for this value to
                // skip its common-config fallback.
                case HttpConnector.HTTP_CODE_UNAUTHORIZED:
                    mCallbacks.onRestResponseWith401Error();
                    return RestAPIResults.E_401_InvalidConfPassword;
                case HttpConnector.HTTP_CODE_BADREQUEST:
                    // Some codes map to the same result here as under forbidden (600001 and
                    // 1000003), while 2009, 2030, 2034 and 3080 map to different results depending
                    // on whether the HTTP code was bad request or forbidden.
                    switch (errorCode)
                    {
                        case 2030:
                            return RestAPIResults.E_400_2030_PasswordExpired;
                        case 2034:
                            return RestAPIResults.E_400_2034_ActivationCodeError;
                        case 2037:
                            return RestAPIResults.E_400_2037_BindCodeError;
                        case 3080:
                            return RestAPIResults.E_400_3080_InvalidPassword;
                        case 3903:
                            return RestAPIResults.E_400_3903_NotEnterpriseMeeting;
                        case 3904:
                            return RestAPIResults.E_400_3904_NoStorageSpace;
                        case 600001:
                            return RestAPIResults.E_40X_600001_EmailExist;
                        case 639:
                            return RestAPIResults.USER_CONF_STORAGE_EXCEED;
                        case 640:
                            return RestAPIResults.DEP_CONF_STORAGE_EXCEED;
                        case 641:
                            return RestAPIResults.ENT_CONF_STORAGE_EXCEED;
                        case 90002:
                            return RestAPIResults.invalid_token;
                        case 90003:
                            return RestAPIResults.invalid_grant;
                        case 467:
                            return RestAPIResults.RECORD_EXCEED_CONCURRENCY_LIMIT;
                        case 2004:
                            return RestAPIResults.E_400_2004_Emptyaccount;
                        case 2009:
                            return RestAPIResults.E_400_2009_PHONE_Need_CountryCode;
                        case 2025:
                            return RestAPIResults.E_400_2025_permission_expired;
                        case 3069:
                            return RestAPIResults.E_400_3069_enterprise_forbid_change_name;
                        case 1000003:
                            return RestAPIResults.E_1000003_UserRegisterInLockedDays;
                        case 1000004:
                            return RestAPIResults.E_1000004_UserLoginUseCustomClient;
                        // Both license codes give the same result, so callers cannot tell 700001
                        // from 700002.
                        case 700001:
                        case 700002:
                            return RestAPIResults.E_400_700001_TouchLicenseInvalid;
                        case 700003:
                            return RestAPIResults.E_400_700003_TouchLicenseUsed;
                        default:
                            return RestAPIResults.E_400_Error;
                    }

                case HttpConnector.HTTP_CODE_FORBIDDEN:
                    // Unknown codes under forbidden, including the -1 left by an empty body, end
                    // as E_403_UserPasswordError.
                    switch (errorCode)
                    {
                        case 1000003:
                            return RestAPIResults.E_1000003_UserRegisterInLockedDays;
                        case 2008:
                            return RestAPIResults.E_403_2008_InvalidDeviceSn;
                        case 2018:
                            return RestAPIResults.E_403_2018_NotEnterpriseUser;
                        case 2001:
                            return RestAPIResults.E_403_2001_InvalidAccountPsw;
                        case 2009:
                            return RestAPIResults.E_403_2009_TooManyCountCode;
                        case 2024:
                            return RestAPIResults.E_403_2024_LOGIN_LICENSE_MAX_COUNT_EXCEED;
                        case 2030:
                            return RestAPIResults.E_403_2030_PhoneNumberError;
                        case 2032:
                            return RestAPIResults.E_403_2032_AlreadyRegistered;
                        case 2033:
                            return RestAPIResults.E_403_2033_PhoneNumberNull;
                        case 2034:
                            return RestAPIResults.E_403_2034_VertifyCodeError;
                        case 2035:
                            return RestAPIResults.E_403_2035_MaxRequestTimes;
                        case 2036:
                            return RestAPIResults.E_403_2036_NotRegistered;
                        case 2040:
                            return RestAPIResults.E_403_2040_PasswordExpired;
                        case 2043:
                            return RestAPIResults.E_403_2043_TwoStepVerify;
                        case 3080:
                            return RestAPIResults.E_403_3080_InvalidPassword;
                        case 4101:
                            return RestAPIResults.E_403_4101_MaxRequestTimes;
                        case 4102:
                            return RestAPIResults.E_403_4102_VerifyCodeSendOver5TimesPer24H;
                        case 4103:
                            return RestAPIResults.E_403_4103_PswErrorOver5Times;
                        case 4104:
                            return RestAPIResults.E_403_4104_PasswordError;
                        case 600001:
                            return RestAPIResults.E_40X_600001_EmailExist;
                        default:
                            return RestAPIResults.E_403_UserPasswordError;
                    }
                // Gone becomes E_410_VersionTooLow; the invalid-token HTTP code and any status not
                // listed here end as ServerError through the final return.
                case HttpConnector.HTTP_CODE_GONE:
                    return RestAPIResults.E_410_VersionTooLow;
                case HttpConnector.HTTP_CODE_INVALID_TOKEN:
                    return RestAPIResults.ServerError;
                default:
                    break;
            }

            return RestAPIResults.ServerError;
        }


        /// <summary>
        /// These address and key setters only forward to mUris; requests already handed to
        /// HttpConnector keep the Uri built when they were created.
        /// </summary>
        public void setServerAddress(DBAddressInfo info)
        {
            mUris.SetServerAddress(info);
        }

        public void setDomainServerAddress(string addr)
        {
            mUris.SetDomainServerAddress(addr);
        }

        public DBAddressInfo ServerAddress()
        {
            return mUris.ServerAddress ;
        }

        public void setCustomerKey(string customerKey)
        {
            mUris.SetCustomerKey(customerKey);
        }

        /// <summary>
        /// Creates the shared login request first, so callers get an object even right after a
        /// logout has nulled it.
        /// </summary>
        public LoginRequest getLoginRequest()
        {
            PrepareLoginRequest();
            return loginRequest;
        }

        public void setProvisionMediaConfig(string config)
        {
            mProvision.mediaConfig = config;
        }
        public void setProvisionRemoteSDKConfig(string config)
        {
            mProvision.RemoteSDKConfig = config;
        }
        public void setDisplayName(string displayName)
        {
            mProvision.displayName = displayName;
        }
        /// <summary>
        /// Returns true only when the stored value changes; a second call with the same value
        /// returns false and leaves the provision as it is.
        /// </summary>
        public bool setEnableIce(bool enable)
        {
            if (enable != mProvision.enableIce)
            {
                mProvision.enableIce = enable;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same change detection as setEnableIce: true only when enableFaceDetect actually flips.
        /// </summary>
        public bool setFaceDetectEnable(bool enable)
        {
            if (mProvision.enableFaceDetect != enable)
            {
                mProvision.enableFaceDetect = enable;
                return true;
            }
            return false;
        }

        public void setFeccOri(int ori = 22) //默认ScanLine180
        {
            mProvision.feccOri = ori;
        }

        public void setMediaProxy(string hostAddr, int port)
        {
            // An empty host or a port of -1 clears the forced media address; otherwise host and
            // port are joined with a colon, e.g. "hostA" and 8443 give "hostA:8443".
            mProvision.KEY_FORCE_MEDIA_REMOTE_ADDR = (hostAddr == string.Empty) || (port == -1) ? string.Empty : hostAddr + ":" + port;
        }

        /// <summary>
        /// Copies the frame rate, resolution, layout and encoder limits into the provision; the
        /// single MaxBandwidth value becomes both the downlink and the uplink limit.
        /// </summary>
        public void setAppVideoParam(AppVideoParam param)
        {
            mProvision.maxFrameRateRx = param.MaxRxFrameRate;
            mProvision.maxFrameRateTx = param.MaxTxFrameRate;
            mProvision.maxResolutionRx = param.MaxRxResolution;
            mProvision.maxResolutionTx = param.MaxTxResolution;
            mProvision.enableThumb360p = param.EnableThumb360p;
            mProvision.layoutMode = param.layoutMode;
            mProvision.encoderGroups = param.EncoderGroupsPVTX;
            mProvision.KEY_DBA_DOWN_LINK_LIMIT = param.MaxBandwidth;
            mProvision.KEY_DBA_UP_LINK_LIMIT = param.MaxBandwidth;
        }

        /// <summary>
        /// Stores the SOCKS proxy settings in the provision, where getProvisionConfigJson
        /// serializes them with the rest.
        /// </summary>
        public void setSOCKSProxyParam(string ip, int port, string username, string pwd)
        {
            mProvision.SocksProxyIp = ip;
            mProvision.SocksProxyPort = port;
            mProvision.SocksProxyUserName = username;
            mProvision.SocksProxyPassword = pwd;
        }

        /// <summary>
        /// Sends the shared login request as a PUT to the anonymous login URL with only the display
        /// name changed; account and password keep whatever PrepareLoginRequest or an earlier login
        /// left in them.
        /// </summary>
        public void anonymousLogin(string displayName)
        {
            PrepareLoginRequest();
            log.Info("<--anonymousLogin--> displayName :" + displayName);

            loginRequest.deviceDisplayName = displayName;
            string body = JsonUtil.toJson(loginRequest);
            Uri uri = mUris.getAnonymousLoginUrl();
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            HttpConnector.postExecute(request, handlAnonymouseLoginResponse);
        }
        /// <summary>
        /// On success stores the new session (security key, user id, device id, call uri, display
        /// name) and fires the same follow-up requests as the other logins; an exception anywhere
        /// in that block, including a failed parse, turns the result into ServerError.
        /// onRestLoginResult runs in every case with whatever response was parsed, null on a failed
        /// request.
        /// </summary>
        private void handlAnonymouseLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info(string.Format("handlAnonymouseLoginResponse,result:{0}", result));
            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handlAnonymouseLoginResponse:" + LogUtil.Base64Log(string.Format(" {0}", respData)));
                try
                {
                    response = (LoginResponse)JsonUtil.toObject(respData, typeof(LoginResponse));
                    // The identity comes from the shared login request's account; GetMultiConfig
                    // later uses it to build the "AccountStatus_" key, e.g. account user01 reads
                    // "AccountStatus_user01".
                    response.indentity = loginRequest.account;
                    loginData = response;
                    mUris.mSecureKey = response.securityKey;
                    // userProfile and userDevice are dereferenced here before any null check, so
                    // an answer missing either throws and the catch reports ServerError.
                    mUris.userid = response.userProfile.id;
                    mProvision.deviceId = response.userDevice.id;
                    UserProfile userProfile = response.userProfile;
                    if (userProfile != null)
                    {
                        mProvision.id = userProfile.id.ToString();
                        // The server's callUri wins when present; otherwise startCallUri joins id
                        // and device type, e.g. id 12345 with device type BRUCE gives
                        // "12345@BRUCE".
                        mProvision.uri = string.IsNullOrEmpty(response.callUri) ? startCallUri(userProfile.id.ToString(), mProvision.deviceType) : response.callUri;
                        mProvision.displayName = userProfile.displayName;
                    }
                    mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                    // The follow-ups start only after mUris and mProvision hold the new session
                    // values; getDeviceConfig, for instance, builds its URL from the
                    // mProvision.deviceId set above.
                    GetBaseInfo();
                    checkContactVersion();
                    getServerConfig();
                    GetMultiConfig(response?.indentity);
                    getDeviceConfig();
                    getDeviceList();
                    getCloudMeetingList();
                    SetDisplayName(userProfile?.displayName);
                    mCallbacks.onRestUserProfileChanged(response.userProfile, response.userInEnterprise, response.userDevice, response.securityKey, false, false);
                }
                catch (Exception ex)
                {
                    log.Info("handlAnonymouseLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }
            mCallbacks.onRestLoginResult(response, result);
        }

        /// <summary>
        /// Looks up call details for a share code without a logged-in user; the answer is reported
        /// as CallInfoType.ANONYMOUS.
        /// </summary>
        public void anonymousCallInfo(string shareCode)
        {
            log.Info("<--getSDKCallUriInfo--> shareCode :" + shareCode);

            Uri url = mUris.getAnonymousCallUriInfo(shareCode);
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleAnonymousCallInfo);
        }

        /// <summary>
        /// resp stays null when the request failed or the body was empty; the result is passed on
        /// unchanged either way.
        /// </summary>
        private void handleAnonymousCallInfo(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CallUrlInfoResponse resp = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--get call url info --> buf :" + LogUtil.Base64Log(buff));

                resp = (CallUrlInfoResponse)JsonUtil.toObject(buff, typeof(CallUrlInfoResponse));
            }
            mCallbacks.onRestCallUrlInfo(CallInfoType.ANONYMOUS, resp, result);
        }

        /// <summary>
        /// Sends the logout PUT; handleAnonLogoutResponse then clears the session whatever the
        /// server answers.
        /// </summary>
        public void anonymousLogout()
        {
            //  Logout
            Uri uri = mUris.getLogout();
            HttpPut request = new HttpPut(uri);
            HttpConnector.postExecute(request, handleAnonLogoutResponse);
        }
        /// <summary>
        /// Clears call uri, display name, security key and user id regardless of the result; unlike
        /// handleLogoutResponse it keeps the login requests and profile and reports nothing to the
        /// callbacks.
        /// </summary>
        private void handleAnonLogoutResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            mProvision.uri = "@DESK";
            mProvision.displayName = "";
            mUris.mSecureKey = "";
            mUris.userid = -1;
            log.Info("handleAnonLogoutResponse res: " + result);
        }

        /// <summary>
        /// Fills the shared login request with the SDK account and password; model is the user name
        /// plus "Win", e.g. user01 gives "user01Win". The answer goes through handleLoginResponse,
        /// as for a normal login, but without the zone lookup and without copying the model into
        /// mUris.
        /// </summary>
        public void sdkLogin(string extId, string username, string password)
        {
            PrepareLoginRequest();
            loginRequest.deviceDisplayName = string.Empty;
            loginRequest.account = username;
            loginRequest.password = password;
            loginRequest.model = username + "Win";

            string body = JsonUtil.toJson(loginRequest);
            Uri uri = mUris.getLogin();
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            log.Info("sdk login loginRequest:" + LogUtil.Base64Log(loginRequest.ToString()));
            HttpConnector.postExecute(request, handleLoginResponse);
        }

        /// <summary>
        /// The SDK logout shares handleLogoutResponse, so it resets the full session state and
        /// reports onRestLogoutResult.
        /// </summary>
        public void sdkLogout()
        {
            Uri uri = mUris.getSDKLogout();
            HttpPut request = new HttpPut(uri);
            HttpConnector.postExecute(request, handleLogoutResponse);
        }

        /// <summary>
        /// PUTs an AutoRegisterAndLogin body with this machine's serial, device type and CPU
        /// details, while the ext id, display name and external user id travel in the URL; a
        /// successful answer continues in handleLoginSuccessResponse.
        /// </summary>
        public void sdkAutoRegisterAndLogin(string extId, string displayName, string extUserId)
        {
            Uri uri = mUris.getSDKAutoRegisterAndLoginUrl(extId, displayName, extUserId);

            HttpRequest request = new HttpPut(uri);
            request.Headers.Add(HttpRequest.HEADER_CONTENT_TYPE, HttpRequest.CONTENT_TYPE_JSON);
            var AutoRegisterAndLoginReq = new AutoRegisterAndLogin
            {
                deviceSn = SysInfoUtil.getSystemSerial(),//   设备序列号
                deviceType = (int)DeviceType.PC_CLIENT_ONLINE,//   终端类型（5：PC客户端）
                cores = mCpuSpec.CPU_NumberOfCores,//    终端CPU核数
                freq = 0,
                cpu = mCpuSpec.CPU_Name,
                deviceDisplayName = string.Empty,
                model = string.Empty
            };
            string body = JsonUtil.toJson(AutoRegisterAndLoginReq);
            request.setData(body);
            HttpConnector.postExecute(request, handleAutoRegisterAndLogin);
        }

        /// <summary>
        /// A success whose body parses to null is reported as NoResponse; a failed request passes
        /// its result on with a null response.
        /// </summary>
        private void handleAutoRegisterAndLogin(HttpResponse response)
        {
            var result = GetRestResponseStatusCode(response);
            if (result == RestAPIResults.NoError && response.hasData())
            {
                var res = JsonUtil.toObject<LoginResponse>(Encoding.UTF8.GetString(response.Data));
                if (res != null)
                {
                    handleLoginSuccessResponse(res, RestAPIResults.NoError);
                }
                else
                {
                    mCallbacks.onRestLoginResult(null, RestAPIResults.NoResponse);
                }
            }
            else
            {
                mCallbacks.onRestLoginResult(null, result);
            }
        }

        /// <summary>
        /// Fetches the SDK user for the given external identifiers; handleSDKUserResponse reports
        /// the parsed SDKUserResponse or null with the error.
        /// </summary>
        public void sdkGetUser(string extId, string displayName, string extUserId)
        {
            Uri url = mUris.getSDKUser(extId, displayName, extUserId);

            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleSDKUserResponse);
        }

        /// <summary>
        /// Sends the serial with the fixed model "winsdk" as a hand-built JSON body; the answer is
        /// treated as a room login, so the session is stored by handleNemoRoomLoginSuccess.
        /// </summary>
        public void sdkLoginSN(string extId, string sn)
        {
            Uri uri = mUris.getSDKLoginSN(extId);

            HttpRequest request = new HttpPut(uri);
            request.setData("{ \"sn\": \"" + sn + "\", \"model\": \"winsdk\" }");
            HttpConnector.postExecute(request, handleNemoRoomLoginResponse);
        }

        /// <summary>
        /// POSTs activation code and serial with model "winsdk"; the answer shares the
        /// touch-license handler, so it reaches onRestLicenseActiveResult.
        /// </summary>
        public void sdkActivateSN(string activateCode, string sn)
        {
            Uri uri = mUris.getSDKActivateSN();
            HttpRequest request = new HttpPost(uri);
            request.setData("{  \"activationCode\": \"" + activateCode + "\",  \"sn\": \"" + sn + "\",  \"model\":\"winsdk\" }");
            HttpConnector.postExecute(request, handleNemoRoomTouchLicenseActiveResponse);
        }

        /// <summary>
        /// Reports the parsed user with NoError only when the request succeeded and had a body; any
        /// other case reports null with the mapped result.
        /// </summary>
        private void handleSDKUserResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                SDKUserResponse resp = (SDKUserResponse)JsonUtil.toObject(data, typeof(SDKUserResponse));
                mCallbacks.onRestSDKUserResponse(resp, RestAPIResults.NoError);
            }
            else
            {
                mCallbacks.onRestSDKUserResponse(null, result);
            }
        }

        /// <summary>
        /// Serializes the conference request as the POST body; handleSDKConferenceResponse follows
        /// the same success-or-null pattern as the user lookup.
        /// </summary>
        public void sdkGetConference(string extId, SDKConferenceRequest request)
        {
            Uri url = mUris.getSDKConference(extId);
            string body = JsonUtil.toJson(request);
            var req = new HttpPost(url);
            req.setData(body);
            HttpConnector.postExecute(req, handleSDKConferenceResponse);
        }

        private void handleSDKConferenceResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                SDKConferenceResponse resp = (SDKConferenceResponse)JsonUtil.toObject(data, typeof(SDKConferenceResponse));
                mCallbacks.onRestSDKConferenceResponse(resp, RestAPIResults.NoError);
            }
            else
            {
                mCallbacks.onRestSDKConferenceResponse(null, result);
            }
        }

        /// <summary>
        /// Entry point for account login. A cached loginRep skips the network and is handed to
        /// HttpConnector.postRunAction, which runs handleLoginSuccessResponse instead of it being
        /// called inline. When the domain server equals the zone server address, GetZoneDomain
        /// first resolves the account's domain and only then runs LoginAction; otherwise
        /// LoginAction runs at once.
        /// </summary>
        public void Login(string username, string password, LoginResponse loginRep)
        {
            if (loginRep != null)
            {
                HttpConnector.postRunAction(() => { handleLoginSuccessResponse(loginRep, RestAPIResults.NoError); });
                return;
            }

            if (mUris.mDomainServer == GlobalDefs.TorreRaZoneServerAddress)
            {
                // GetZoneDomain reads the Type key unconditionally and the Account key when
                // present; keys left out fall back to empty strings or false there.
                var paramMap = new Dictionary<string, object>();
                paramMap.Add("Type", WinDeviceType.PC_CLIENT);
                paramMap.Add("Account", username);
                GetZoneDomain(() => { LoginAction(username, password); }, paramMap);
            }
            else
            {
                LoginAction(username, password);
            }
        }

        /// <summary>
        /// Fills the shared login request and sends it as a PUT to the login URL;
        /// handleLoginResponse processes the answer.
        /// </summary>
        private void LoginAction(string username, string password)
        {
            PrepareLoginRequest();

            loginRequest.deviceDisplayName = string.Empty;
            loginRequest.account = username;
            loginRequest.password = password;
            // The model is the user name plus "Win", e.g. user01 gives "user01Win"; the copy into
            // mUris.model keeps the two in step, as the QR and third-party logins also do.
            loginRequest.model = username + "Win";

            mUris.model = loginRequest.model;

            string body = JsonUtil.toJson(loginRequest);
            Uri uri = mUris.getLogin();
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            log.Info("normal login loginRequest:" + LogUtil.Base64Log(loginRequest.ToString()));
            HttpConnector.postExecute(request, handleLoginResponse);
        }

        /// <summary>
        /// Joins a value and a type with "@", e.g. "12345" and "BRUCE" give "12345@BRUCE".
        /// </summary>
        private string startCallUri(string value, string type)
        {
            return value + "@" + type;
        }

        /// <summary>
        /// Handles the LXlogin answer, where the login data sits under TokenLoginResponse.data. On
        /// success it sets the identity and continues in handleLoginSuccessResponse, which makes
        /// the onRestLoginResult call; a null parse reports ServerError, and a failed request
        /// passes the raw HttpResponse to onRestLoginResult.
        /// </summary>
        private void handleTokenLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            TokenLoginResponse tokenResponse = null;
            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---login--- handleTokenLoginResponse:" + LogUtil.Base64Log(respData));
                    tokenResponse = (TokenLoginResponse)JsonUtil.toObject(respData, typeof(TokenLoginResponse));

                    if (tokenResponse != null)
                    {
                        response = tokenResponse?.data;
                        // The identity is empty when mUris.isRalvozoLogin is set and the login
                        // account otherwise; a wrapper without data throws here and is reported
                        // through the catch as ServerError.
                        response.indentity = mUris.isRalvozoLogin ? "" : loginRequest.account;
                        handleLoginSuccessResponse(response, result);
                    }
                    else mCallbacks.onRestLoginResult(response, RestAPIResults.ServerError);
            
                }
                catch (Exception ex)
                {
                    log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                    mCallbacks.onRestLoginResult(response, result);
                }
            }
            else mCallbacks.onRestLoginResult(httpResponse, result);
        }
        /// <summary>
        /// On success parses the LoginResponse, sets its identity and leaves the rest, including
        /// the onRestLoginResult call, to handleLoginSuccessResponse. A parse or processing
        /// exception reports ServerError with whatever was parsed; a failed request passes the raw
        /// HttpResponse rather than a LoginResponse to onRestLoginResult.
        /// </summary>
        private void handleLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---login--- response:" + LogUtil.Base64Log(respData));
                    response = (LoginResponse)JsonUtil.toObject(respData, typeof(LoginResponse));
                    // Same identity rule as the token login: empty when mUris.isRalvozoLogin is
                    // set, otherwise the account sent in the request.
                    response.indentity = mUris.isRalvozoLogin ? "" : loginRequest.account;
                    handleLoginSuccessResponse(response, result);
                }
                catch (Exception ex)
                {
                    log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                    mCallbacks.onRestLoginResult(response, result);
                }

            }
            else mCallbacks.onRestLoginResult(httpResponse, result);
            
        }

        /// <summary>
        /// Reports the default site only on success with a body; failed requests and parse
        /// exceptions are only logged, so onRestGetDefaultSite is not called for them.
        /// </summary>
        public void GetDefaultSite(string callUrl)
        {
          
            Uri url = mUris.getDefaultSite(callUrl);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, (HttpResponse httpResponse) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);
                log.Info("handleGetDefaultSite res: " + result);
                if (RestAPIResults.NoError == result && httpResponse.hasData())
                {
                    try
                    {
                        string buff = Encoding.UTF8.GetString(httpResponse.Data);
                        log.Info("<--handleGetDefaultSite resp info --> buf :" + buff);

                        AutonetTestServer resp = (AutonetTestServer)JsonUtil.toObject(buff, typeof(AutonetTestServer));

                        mCallbacks.onRestGetDefaultSite(resp, result);
                    }
                    catch (Exception e)
                    {
                        log.Error(e.ToString());
                    }
                }
            }); 
        }


        /// <summary>
        /// Only the nested CloudMeetingData reaches onRestGetMeetingNum; failures are logged, and
        /// an exception while parsing or reading the answer is caught and logged without a
        /// callback.
        /// </summary>
        public void GetcloudMeetingNum(string meetingNum)
        {

            Uri url = mUris.getCloudMeetingResource(meetingNum);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, (HttpResponse httpResponse) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);
                log.Info("handleGetcloudMeetingNum res: " + result);
                if (RestAPIResults.NoError == result && httpResponse.hasData())
                {
                    try
                    {
                        string buff = Encoding.UTF8.GetString(httpResponse.Data);
                        log.Info("<--handleGetcloudMeetingNum resp info --> buf :" + LogUtil.Base64Log(buff));

                        CloudMeetingResponseData resp = (CloudMeetingResponseData)JsonUtil.toObject(buff, typeof(CloudMeetingResponseData));

                        mCallbacks.onRestGetMeetingNum(resp.CloudMeetingData, result);
                    }
                    catch (Exception e)
                    {
                        log.Error(e.ToString());
                    }
                }
            });
        }
        /// <summary>
        /// POSTs the serialized SignVo; onRestGetSoftSign is called only on success with a body,
        /// and other outcomes are only logged.
        /// </summary>
        public void GetSoftSign( SignVo vo)
        {
            Uri uri = mUris.getSoftSignUri();
            HttpPost request = new HttpPost(uri);

            request.setData(JsonUtil.toJson(vo));
       
            HttpConnector.postExecute(request, (HttpResponse resp) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(resp);
                log.Info("handleGetSoftSignResponse res: " + result);
                if (RestAPIResults.NoError == result && resp.hasData())
                {
                    string buff = Encoding.UTF8.GetString(resp.Data);
                    log.Info("<-handleGetSoftSignResponse --> buf :" + buff);
                   SignResponse response = (SignResponse)JsonUtil.toObject(
                        buff, typeof(SignResponse));
                    mCallbacks.onRestGetSoftSign(response, result);
                }
            });
        }   
 
        /// <summary>
        /// Records serial and model first, so they are set even when a cached lastLoginResp is
        /// replayed through postRunAction. Otherwise the same zone-domain step as Login applies,
        /// keyed by the serial with IsTouch false, before NemeRoomLoginAction sends the login.
        /// </summary>
        public void NemoRoomlogin(string sn, string model, LoginEPResponse lastLoginResp)
        {
            mNemoRoomSn = sn;
            mUris.model = model;
            if(lastLoginResp != null)
            {
                HttpConnector.postRunAction(() => { handleNemoRoomLoginSuccess(lastLoginResp, RestAPIResults.NoError); });
                return;
            }

            if(mUris.mDomainServer == GlobalDefs.TorreRaZoneServerAddress)
            {
                Dictionary<string, object> paramMap = new Dictionary<string, object>();
                paramMap.Add("Type", WinDeviceType.BRUCE);
                paramMap.Add("IsTouch", false);
                paramMap.Add("sn", sn);
                GetZoneDomain(() => { NemeRoomLoginAction(sn, model); }, paramMap);
            }
            else
            {
                NemeRoomLoginAction(sn, model);
            }
        }

        private void NemeRoomLoginAction(string sn, string model)
        {
            // Builds the JSON by concatenation, e.g. serial S1 and model M1 give {"sn":"S1",
            // "model":"M1"}.
            string body = "{\"sn\":\"" + sn + "\", \"model\":\"" + model + "\"}";
            Uri uri = mUris.getLogin();
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            HttpConnector.postExecute(request, handleNemoRoomLoginResponse);
        }

        /// <summary>
        /// Shared by the serial, SDK serial and touch logins. On success with a body the parsed
        /// LoginEPResponse goes to handleNemoRoomLoginSuccess; a parse exception or failed request
        /// reports onRestLoginResult with null.
        /// </summary>
        private void handleNemoRoomLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleNemoRoomLoginResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                LoginEPResponse response = null;
                try
                {
                    string buff = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("<--ep login resp info --> buf :" + LogUtil.Base64Log(buff));

                    response = (LoginEPResponse)JsonUtil.toObject(buff, typeof(LoginEPResponse));
                    handleNemoRoomLoginSuccess(response, result);
                }
                catch (Exception ex)
                {
                    log.Info("handleNemoRoomLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                    mCallbacks.onRestLoginResult(null, result);
                }
            }
            else
            {
                mCallbacks.onRestLoginResult(null, result);
            }
        }

        /// <summary>
        /// Stores the room session: number becomes both the numeric user id and the provision id,
        /// so a number that long.Parse rejects throws and ends as ServerError. Unlike the user
        /// logins, onRestLoginResult fires before the follow-up requests for contacts, device info,
        /// config, features, meetings, port expiry, schedule and enterprise info.
        /// </summary>
        private void handleNemoRoomLoginSuccess(LoginEPResponse loginResp, RestAPIResults result)
        {
            try
            {
                mUris.mSecureKey = loginResp.securityKey;
                mUris.userid = long.Parse(loginResp.number);
                mUris.deviceId = loginResp.id;
                mProvision.deviceId = loginResp.id;
                mProvision.id = loginResp.number;

                // For the APPSDK device type the URL device type is forced to "&deviceType=7" and
                // the call uri always uses the BRUCE type, e.g. number 12345 gives "12345@BRUCE",
                // ignoring any server callUri.
                if (mUris.mDeviceType == WinDeviceType.APPSDK)
                {
                    mUris.setUrlDeviceType("&deviceType=7");
                    mProvision.uri = startCallUri(mProvision.id, "BRUCE");
                }
                else
                {
                    mProvision.uri = string.IsNullOrEmpty(loginResp.callUri) ? startCallUri(mProvision.id, mProvision.deviceType) : loginResp.callUri;
                }

                mProvision.displayName = loginResp.name;
                // The serial from the server replaces the one given to NemoRoomlogin only when it
                // is non-empty and differs.
                if ((null != loginResp.sn) && (loginResp.sn.Length > 0) && (mNemoRoomSn != loginResp.sn))
                {
                    mNemoRoomSn = loginResp.sn;
                }
                mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                mCallbacks.onRestLoginResult(loginResp, result);

                checkContactVersion();
                GetNemoRoomDeviceInfo(loginResp.id.ToString());
                getNemoRoomServerConfig();
                getCustomizedFeatures();
                getFeatureProvision();
                getCloudMeetingList();
                getPortExpire();
                getScheduledEvents();
                getEnterpriseInfo();
            }
            catch (Exception ex)
            {
                log.Info("NemoRoomLoginSuccessHandle, exception:" + ex.StackTrace);
                mCallbacks.onRestLoginResult(null, RestAPIResults.ServerError);
            }
        }

        public string GetNemoRoomSN()
        {
            return mNemoRoomSn;
        }

        /// <summary>
        /// Touch-room login keyed by machine code; with the zone server address it first resolves
        /// the domain with IsTouch true, then NemoTouchLoginAction sends {"machineCode":"..."} and
        /// handleNemoRoomLoginResponse processes the answer.
        /// </summary>
        public void NemoRoomTouchlogin(string machineCode, LoginEPResponse lastLoginResp)
        {
          
            if(mUris.mDomainServer == GlobalDefs.TorreRaZoneServerAddress)
            {
                Dictionary<string, object> paramMap = new Dictionary<string, object>();
                paramMap.Add("Type", WinDeviceType.BRUCE);
                paramMap.Add("IsTouch", true);
                paramMap.Add("machineCode", machineCode);
                GetZoneDomain(() => { NemoTouchLoginAction(machineCode); }, paramMap);
            }
            else
            {
                NemoTouchLoginAction(machineCode);
            }
          
        }

        private void NemoTouchLoginAction(string machineCode)
        {
            string body = "{\"machineCode\":\"" + machineCode + "\"}";
            Uri uri = mUris.getBruceTouchLogin();
            
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            HttpConnector.postExecute(request, handleNemoRoomLoginResponse);
        }

        /// <summary>
        /// POSTs machine code and activation code as a hand-built JSON body; the result goes to
        /// onRestLicenseActiveResult.
        /// </summary>
        public void NemoRoomTouchLicenseActive(string machineCode, string activationCode)
        {
            string body = "{\"machineCode\":\"" + machineCode + "\", \"activationCode\":\"" + activationCode + "\"}";
            Uri uri = mUris.getBruceTouchLicenseActive();
            HttpRequest request = new HttpPost(uri);
            request.setData(body);
            HttpConnector.postExecute(request, handleNemoRoomTouchLicenseActiveResponse);
        }

        /// <summary>
        /// Always reports to onRestLicenseActiveResult; response stays null unless the request
        /// succeeded and had a body.
        /// </summary>
        private void handleNemoRoomTouchLicenseActiveResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleNemoRoomTouchLicenseActiveResponse res: " + result);
            TouchLicenseActiveResp response = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--ep license active resp info --> buf :" + buff);
                response = (TouchLicenseActiveResp)JsonUtil.toObject(buff, typeof(TouchLicenseActiveResp));
            }
            mCallbacks.onRestLicenseActiveResult(response, result);
        }

        /// <summary>
        /// Passes the raw body text to the callback rather than a parsed object; the string stays
        /// empty when the request failed or had no body.
        /// </summary>
        public void GetNemoRoomDeviceInfo(string id)
        {
            log.Info("<--GetNemoRoomDeviceInfo-->");
            Uri url = mUris.GetNemoRoomDeviceInfo(id);

            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, (HttpResponse httpResponse) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);
                log.Info("handleGetNemoRoomDeviceInfo res: " + result);
                string data = string.Empty;
                if (RestAPIResults.NoError == result && httpResponse.hasData())
                {
                     data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("<--NemoRoomDeviceInfo --> buf :" + data);
                  }

                mCallbacks.onRestGetNemoRoomDeviceInfo(data, result);
            });
        }

        /// <summary>
        /// A startTime of 0 means now: the current UTC time in milliseconds since 1970 becomes the
        /// start, any other value is used as given, and days defaults to 30.
        /// </summary>
        public void getScheduledEvents(long startTime = 0, int days = 30)
        {
            Uri url = null;
            if (startTime == 0)
            {
                // Compute now as unix timestamp in milliseconds
                TimeSpan span = DateTime.UtcNow - DateTime.Parse("1970-1-1");
                long millSec = (long)span.TotalMilliseconds;
                url = mUris.getScheduledEvents(millSec, days);
            }
            else
            {
                url = mUris.getScheduledEvents(startTime, days);
            }

            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleScheduledEventsResponse);
        }

        /// <summary>
        /// The body is a JSON array of ScheduledEvent; the callback always runs, with null when the
        /// request failed or the body was empty.
        /// </summary>
        private void handleScheduledEventsResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            ScheduledEvent[] scheduledEvents = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleScheduledEventsResponse: " + data);
                if (data.Length > 0)
                {
                    scheduledEvents = (ScheduledEvent[])JsonUtil.toObject(data, typeof(ScheduledEvent[]));
                }
            }
            log.Info("handleScheduledEventsResponse res: " + result);
            mCallbacks.onRestScheduledEventsResponse(scheduledEvents, result);
        }

        /// <summary>
        /// Sends a PUT to the room reset URL; only the mapped result is reported to
        /// onRestNemoRoomResetResponse.
        /// </summary>
        public void NemoRoomReset()
        {
            Uri uri = mUris.getBruceResetUrl();
            HttpRequest request = new HttpPut(uri);
            HttpConnector.postExecute(request, handleNemoRoomResetResponse);
        }

        private void handleNemoRoomResetResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            mCallbacks.onRestNemoRoomResetResponse(result);
        }

        private void getCustomizedFeatures()
        {
            Uri url = mUris.getCustomizedFeatures();
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCustomizedFeaturesResponse);
        }

        /// <summary>
        /// Reports to onRestCustomizedFeaturesResponse every time, with null unless a non-empty
        /// body arrived.
        /// </summary>
        private void handleCustomizedFeaturesResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CustomedFeatures customizedFeatures = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleCustomizedFeaturesResponse: " + data);
                if (data.Length > 0)
                {
                    // The server returns a bare array, which is wrapped into an object so it maps
                    // onto CustomedFeatures, e.g. [{"a":1}] becomes
                    // {"CustomedFeaturesArray":[{"a":1}]}.
                    data = "{\"CustomedFeaturesArray\":" + data + "}"; 
                    customizedFeatures = (CustomedFeatures)JsonUtil.toObject(data, typeof(CustomedFeatures));
                }
            }
            log.Info("handleCustomizedFeaturesResponse res: " + result);
            mCallbacks.onRestCustomizedFeaturesResponse(customizedFeatures, result);
        }

        /// <summary>
        /// Uses the stored room serial, which is empty until a room login has set it.
        /// </summary>
        public void getPortExpire()
        {

            Uri url = mUris.getPortExpire(mNemoRoomSn);
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handlePortExpireResponse);
        }

        /// <summary>
        /// Always reports to onRestPortExpireResponse, with null unless a non-empty body was
        /// parsed.
        /// </summary>
        private void handlePortExpireResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            PortExpire portexpire = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handlePortExpireResponse: " + data);
                if (data.Length > 0)
                {
                    portexpire = (PortExpire)JsonUtil.toObject(data, typeof(PortExpire));
                }
            }
            log.Info("handlePortExpireResponse res: " + result);
            mCallbacks.onRestPortExpireResponse(portexpire, result);
        }

        private void getFeatureProvision()
        {
            Uri url = mUris.getFeatureProvision();
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleFeatureProvisionResponse);
        }

        /// <summary>
        /// Always reports to onRestFeatureProvisionResponse, with null unless a non-empty body was
        /// parsed.
        /// </summary>
        private void handleFeatureProvisionResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            FeatureProvision provision = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleFeatureProvisionResponse: " + data);
                if (data.Length > 0)
                {
                    // The bare answer is wrapped under a "config" key to match FeatureProvision,
                    // e.g. {"x":1} becomes {"config":{"x":1}}.
                    data = "{\"config\":" + data + "}";
                    provision = (FeatureProvision)JsonUtil.toObject(data, typeof(FeatureProvision));
                }
            }
            log.Info("handleFeatureProvisionResponse res: " + result);
            mCallbacks.onRestFeatureProvisionResponse(provision, result);
        }
        /// <summary>
        /// POSTs the user id as a tiny JSON body, e.g. userId 7 gives {"id":7};
        /// handleAiUserInfoResponse reports the parsed answer or null.
        /// </summary>
        public void getAiUserInfo(int userId)
        {
            log.Info(string.Format("<--get ai user info: {0}-->", userId));
            Uri uri = mUris.getAiUserInfo();
            string body = "{\"id\":" + userId + "}";
            HttpPost request = new HttpPost(uri);
            request.setData(body);
            HttpConnector.postExecute(request, handleAiUserInfoResponse);
        }

        private void handleAiUserInfoResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            AiUserInfoResponse resp = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--handleAiUserInfoResponse--> buf: " + data);
                resp = (AiUserInfoResponse)JsonUtil.toObject(data, typeof(AiUserInfoResponse));
            }

            mCallbacks.onRestAiUserInfo(resp, result);
        }


        /// <summary>
        /// Fetches a user's profile by id; imageId is not sent but is copied into the answer so the
        /// callback can pair the result with the image it asked about.
        /// </summary>
        public void GetAIUserProfile(int userId,String imageId)
        {
            log.Info(string.Format("<--GetAIUserProfile--> userId:{0} imageId:{1}", userId, imageId));

            Uri uri = mUris.getAiUserProfile(userId);
            HttpGet request = new HttpGet(uri);

            HttpConnector.postExecute(request, (HttpResponse httpResponse) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);

                // Starts as an empty object, so on failure the callback receives it with userId
                // and imageId unset rather than null.
                AiUserProfileResponse resp = new AiUserProfileResponse();
                if (RestAPIResults.NoError == result && httpResponse.hasData())
                {
                    string data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("<--handleAiUserProfileResponse--> buf: " + data);
                    resp = (AiUserProfileResponse)JsonUtil.toObject(data, typeof(AiUserProfileResponse));
                    resp.userId = userId;
                    resp.imageId = imageId;
                }
                mCallbacks.onRestAiUserProfile(resp, result);
            });
        }


        public string getNemoRoomLiveUrl()
        {
            return mUris.getNemoRoomLiveUrl();
        }

        public string getSitPathUrl()
        {
            return mUris.getSitPathUrl();
        }

        /// <summary>
        /// Returns the live provision object, not a copy; changes the caller makes show up in later
        /// getProvisionConfigJson output.
        /// </summary>
        public Provision getProvision()
        {
            return mProvision;
        }

        /// <summary>
        /// Logs out the current session; when a third-party login is active its account replaces
        /// the passed user for the check below.
        /// </summary>
        public void Logout(string user)
        {
            if (ThirdRequest != null)
            {
                if (ThirdRequest.account != null)
                    user = ThirdRequest.account;
            }

            // A user that does not match the login request's account is only logged; the logout
            // request is sent regardless, using the session held by mUris.
            if (null == loginRequest || user != loginRequest.account)
            {
                log.Error("<--logout-->this user " + user + " isn't valid user");
            }
            //  Logout
            Uri uri = mUris.getLogout();
            HttpPut request = new HttpPut(uri);
            HttpConnector.postExecute(request, handleLogoutResponse);
        }

        private void handleLogoutResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            mProvision.uri = "@DESK";
            mProvision.displayName = "";
            mUris.mSecureKey = "";
            mUris.userid = -1;
            mUserProfile = new UserProfile();
            log.Info("handleLogoutResponse res: " + result);
            ThirdRequest = null;
            loginRequest =null;
            qrLoginRequest =null;
            mCallbacks.onRestLogoutResult(result);
        }

        /// <summary>
        /// Reads mProvision.deviceId, so it belongs after a login has set it;
        /// handleLoginSuccessResponse calls it only after storing the device id.
        /// </summary>
        public void getCustomConfig()
        {
            log.Info("<--get custom config -->");
            Uri uri = mUris.getCustomConfigUri(mProvision.deviceId);
            HttpGet request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleCustomConfigResponse, 6);
        }

        /// <summary>
        /// Always calls onRestCustomConfigResponse, with an empty CustomConfigs when the request
        /// failed or the body was empty; the result code itself is not passed on.
        /// </summary>
        private void handleCustomConfigResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CustomConfigs config = new CustomConfigs();
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleCustomConfigResponse: " + LogUtil.Base64Log(data));
                if (data.Length > 0)
                {
                    config = (CustomConfigs)JsonUtil.toObject(data, typeof(CustomConfigs));              
                }            
            }
            log.Info("handleDeviceConfigResponse res: " + result);
            mCallbacks.onRestCustomConfigResponse(config);
        }

        public void getDeviceConfig()
        {
            log.Info("<--get device config -->");
            Uri uri = mUris.getDeviceConfigUri(mProvision.deviceId);
            HttpGet request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleDeviceConfigResponse);
        }

        /// <summary>
        /// The body holds only the inner ConfigInfo, so it is placed into a new DeviceConfigs; the
        /// callback runs only when that parse yields a config, and failures are only logged.
        /// </summary>
        private void handleDeviceConfigResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleDeviceConfigResponse: " + data);
                if (data.Length > 0)
                {
                    DeviceConfigs deviceConfigs = new DeviceConfigs();
                    deviceConfigs.config = (DeviceConfigs.ConfigInfo)JsonUtil.toObject(data, typeof(DeviceConfigs.ConfigInfo));
                    if(deviceConfigs != null && deviceConfigs.config != null)
                        mCallbacks.onRestDeviceConfigResponse(deviceConfigs);
                }
            }
            log.Info("handleDeviceConfigResponse res: " + result);
        }

        public void getUICustomization()
        {
            log.Info("<--getUICustomization-->");
            // Uses the device id from the provision, like the device and custom config requests.
            Uri uri = mUris.getUICustomization(mProvision.deviceId);
            HttpGet request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleUICustomizationResponse);
        }

        /// <summary>
        /// Reports the end of a silent sign for the given check-in and device; the answer is only
        /// logged.
        /// </summary>
        public void DoSlienceSignFinished(string checkInId, string deviceId)
        {
            Uri url = mUris.getSlienceSignFinishUrl(checkInId,deviceId);
            HttpRequest request = new HttpPut(url);
            HttpConnector.postExecute(request, (HttpResponse response) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(response);
                log.Info("handleDoSlienceSignFinished res: " + result);
                if (RestAPIResults.NoError == result && response.hasData())
                {
                    string buf = Encoding.UTF8.GetString(response.Data);
                    log.Info("<-handleDoSlienceSignFinishedResponse --> buf :" + buf);
                }
            });
        }

        /// <summary>
        /// Posts the given data as the request body. For a normal sign, cbFun receives the user id
        /// and the "status" value from the answer; a silent sign never calls cbFun, and failed
        /// requests or answers without "status" are only logged.
        /// </summary>
        public void FaceSign(string data, int userId, bool isSilence, Action<int, string> cbFun)
        {

            Uri uri = mUris.GetFaceSignUrl();
            log.Info(string.Format("<---FaceSign---> uri : {0}  data : {1}", uri.AbsolutePath, data));
            HttpPost request = new HttpPost(uri);
            request.setData(data);
            HttpConnector.postExecute(request, (HttpResponse httpResponse) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);
                log.Info(string.Format("handleFaceSign result:{0}", result));
                if (RestAPIResults.NoError == result && httpResponse.hasData())
                {
                    string buff = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("handleFaceSign buf: " + buff);
                    if (isSilence)
                    {
                        log.Info("silence sign don't invoke callback");
                    }
                    else
                    {
                        var dict = (Dictionary<string, string>)JsonUtil.toObject(buff, typeof(Dictionary<string, string>));
                        if (dict != null && dict.ContainsKey("status"))
                        {
                            cbFun(userId, dict["status"]);
                        }
                        else
                        {
                            log.Warn("handleFaceSign failed!");
                        }
                    }
                }
                else
                {
                    log.Warn("handleFaceSign failed!");
                }
            });
        }
 
        /// <summary>
        /// Calls onRestUICustomConfigResponsse only when a non-empty body parses to a config; every
        /// other outcome only logs.
        /// </summary>
        private void handleUICustomizationResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleUICustomizationResponse:" + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleUICustomizationResponse: " + LogUtil.Base64Log(data));
                if (data.Length > 0)
                {
                    UICustomizationConfigs config = (UICustomizationConfigs)JsonUtil.toObject(data, typeof(UICustomizationConfigs));
                    if (config != null)
                        mCallbacks.onRestUICustomConfigResponsse(config);
                }
            }
        }

        /// <summary>
        /// PUTs the caller's JSON unchanged to the same device config URL that getDeviceConfig
        /// reads from; the answer is only logged.
        /// </summary>
        public void updateDeviceConfigToServer(string configJson)
        {
            log.Info("<--SetDeviceConfig--> : " + configJson);
            Uri uri = mUris.getDeviceConfigUri(mProvision.deviceId);
            HttpPut request = new HttpPut(uri);
            request.setData(configJson);
            HttpConnector.postExecute(request, handlSetDeviceConfigResponse);
        }

        private void handlSetDeviceConfigResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handlSetDeviceConfigResponse res: " + result);
        }

        /// <summary>
        /// Tags the request with "CommonServerConfig" in RespCallbackData, which
        /// handleServerConfigResponse checks to avoid falling back again from this request.
        /// </summary>
        public void getCommonServerConfig()
        {
            log.Info("<--get common server config-->");
            Uri url = mUris.getCommonConfig();

            HttpGet request = new HttpGet(url);
            request.RespCallbackData = "CommonServerConfig";
            // no answer to the common config either: nothing left to fall back to
            HttpConnector.postExecute(request, (HttpResponse httpResponse) => { if (null != httpResponse) handleServerConfigResponse(httpResponse); });
        }

        /// <summary>
        /// Requests the user-level config; on failure handleServerConfigResponse falls back to the
        /// common config.
        /// </summary>
        public void getServerConfig()
        {
            log.Info("<--get server config-->");
            Uri url = mUris.getUserConfig();

            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleServerConfigResponse);
        }

        /// <summary>
        /// Room variant of the config request; it shares handleServerConfigResponse and so also its
        /// common-config fallback.
        /// </summary>
        public void getNemoRoomServerConfig()
        {
            log.Info("<--get server config-->");
            Uri url = mUris.getNemoRoomConfig();

            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleServerConfigResponse);
        }

        /// <summary>
        /// On success stores the config, builds the Html5Urls set, notifies the callbacks, then
        /// requests route options and the network tool server and downloads the error code file
        /// when one is listed. On failure it requests the common config, except after an
        /// unauthorized answer or when the failed request is itself the common config: a 500 to the
        /// user config triggers getCommonServerConfig, whose own 500 carries the
        /// "CommonServerConfig" marker and stops there.
        /// </summary>
        private void handleServerConfigResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleServerConfigResponse: " + LogUtil.Base64Log(data));
                ServerConfigResponse response = (ServerConfigResponse)JsonUtil.toObject(data, typeof(ServerConfigResponse));
                if (response != null)
                {
                    // Stored first because connectTestRun, handleConnectTestResponse and
                    // getLogServer read mUris.mServerCofig, and the URLs below are built after it
                    // is in place.
                    mUris.mServerCofig = response;
                    mProvision.matrixApplicationServer = response.matrixApplicationServer;
                    // The provision's copy of the security key is refreshed on every config answer
                    // from the current value in mUris.
                    mProvision.securityKey = mUris.mSecureKey;
                    mProvision.stunServer = mUris.mServerCofig.stunserver;

                    // The HTML5 page URLs are rebuilt from mUris after each config answer and sent
                    // with the current security key.
                    Html5Urls urls = new Html5Urls();
                    urls.securityKey = mUris.mSecureKey;
                    urls.meetingControlUrl = mUris.getMeetingControlUrl();
                    urls.participantControlUrl = mUris.getParticipantControlUrl();
                    urls.shareCenterUrl = mUris.getShareCenterUrl();
                    urls.liveListUrl = mUris.getNemoLiveListUrl();
                    urls.liveInfoUrl = mUris.getNemoLiveInfoUrl();
                    urls.liveHostUrl = mUris.getHostLiveUrl();
                    urls.pcScheduledMeetingUrl = mUris.getScheduledMeetingUrl();
                    urls.pcEditScheduledMeetingUrl = mUris.getEditScheduledMeetingUrl();
                    urls.pcJoinMeetingUrl = mUris.getJoinMeetingUrl();
                    urls.pcInviteMeetingUrl = mUris.getInviteMeetingUrl();
                    urls.pcHostMeetingUrl = mUris.getHostMeetingUrl();
                    urls.pcEditLiveUrl = mUris.getEditLiveUrl();
                    urls.pcCalendarUrl = mUris.getMyCalendarUrl();
                    urls.pcContactUrl = mUris.getContactUrl();
                    urls.dispatchUrl = mUris.getDispatchUrl();
                    urls.pcMeetingDetailUrl = mUris.getMeetingDetailUrl();
                    mCallbacks.onRestHtml5UrlChanged(urls);

                    mCallbacks.onRestServerConfigChanged(response);

                    // Route options and the network tool server are refetched after every
                    // successful config answer.
                    GetRouteOptions();
                    GetNetToolServer();

                    // The error code file is downloaded only when the config carries an errorCode
                    // entry with its link and version.
                    if(response.errorCode != null)
                    {
                        ErrorCode.GetInstance().DownloadErrorCodeFile(response.errorCode.link,response.errorCode.version);
                    }
                }
              
            }
            else if (RestAPIResults.NoError != result && RestAPIResults.E_401_InvalidConfPassword != result && null == httpResponse?.RespCallbackData)
            {
                //  获得公共配置
                 getCommonServerConfig();
            }

              log.Info("handleServerConfigResponse res: " + result);
          }  

        /// <summary>
        /// POSTs {"longUrl":"..."} built by concatenation; handleVoteUrlResponse reports the parsed
        /// short URL or null with the result.
        /// </summary>
        public void getVoteShortUrl(string longUrl)
        {
            Uri url = mUris.getVoteUrl();
            HttpPost request = new HttpPost(url);
            string body = "{\"longUrl\":\"" + longUrl +"\"}";
            request.setData(body);
            HttpConnector.postExecute(request, handleVoteUrlResponse, 5);
        }

        private void handleVoteUrlResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            VoteShortUrlResponse response = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleVoteUrlResponse: " + data);
                response = (VoteShortUrlResponse)JsonUtil.toObject(data, typeof(VoteShortUrlResponse));
            }
            mCallbacks.onRestVoteShortUrlResponse(response, result);
        }
        /// <summary>
        /// Starts one test per configured target and stamps them all with the current sequence;
        /// nothing happens when the config has no connection tests.
        /// </summary>
        public void connectTestRun()
        {
            log.Info("<--connectTestRun-->");
            connectionTestInfo[] testTargets = mUris?.mServerCofig?.connectionTest;
            if (testTargets == null || testTargets.Length == 0)
            {
                return;
            }

            foreach (connectionTestInfo testTarget in testTargets)
            {
                // Skips targets with an empty address and targets still in progress, i.e. whose
                // accessoriesParse is set; it is cleared only once a final report has been sent.
                if (testTarget.addr.Length > 0 && testTarget.accessoriesParse == null)
                {
                    ConnectTestCallBackData cbData = new ConnectTestCallBackData();
                    cbData.testTarget = testTarget;
                    cbData.sequence = mConnectTestSeq;

                    connectTestStart(cbData);
                }
            }
            // Incremented after the loop, so every target started in this run shares one sequence
            // number and the next run uses the next one.
            mConnectTestSeq++;
        }

        /// <summary>
        /// Sends one attempt for a test target. The first attempt, recognized by a null
        /// accessoriesParse, parses the target's string settings; each attempt then consumes one
        /// retry. With retry_count "2" the first attempt leaves 1, a failure restarts with 0 left,
        /// and a second failure is reported, so n retries give at most max(n, 1) attempts.
        /// </summary>
        private void connectTestStart(ConnectTestCallBackData cbData)
        {
            bool isFirstTest = false;
            connectionTestInfo testTarget = cbData.testTarget;

            Uri testUrl = ResourceHelper.CreateUri(testTarget.addr);
            if (null == testTarget.accessoriesParse)
            {
                isFirstTest = true;
                testTarget.accessoriesParse = new AccessoriesParse();

                int parsed = 0;
                // Proxy bypass is on only when the setting parses to a positive port equal to the
                // test URL's port, e.g. addr on port 8080 with "8080" gives true; a missing,
                // non-numeric or zero value leaves the default.
                if (int.TryParse(testTarget.accessories?.bypassproxy_port, out parsed) && parsed > 0)
                {
                    testTarget.accessoriesParse.bypassproxy = (testUrl.Port == parsed);
                }

                // A missing, non-numeric or negative retry count keeps the default from
                // AccessoriesParse; the retry duration below follows the same rule.
                if (int.TryParse(testTarget.accessories?.retry_count, out parsed) && parsed >= 0)
                {
                    testTarget.accessoriesParse.retry_count = parsed;
                }

                if (int.TryParse(testTarget.accessories?.retry_duration, out parsed) && parsed >= 0)
                {
                    testTarget.accessoriesParse.retry_duration = parsed;
                }
            }
            HttpGet request = new HttpGet(testUrl);
            request.RespCallbackData = cbData;
            request.Bypassproxy = testTarget.accessoriesParse.bypassproxy;

            log.Info("<--connectTestStart-->: retry: " + testTarget.accessoriesParse.retry_count.ToString() + ", sequence: " + cbData.sequence.ToString());

            // Decrementing before the send means handleConnectTestResponse sees the retries still
            // left after this attempt.
            if (testTarget.accessoriesParse.retry_count > 0)
            {
                //minus 1 for retry_count after start new request.
                testTarget.accessoriesParse.retry_count--;
            }
            log.Info(string.Format("connectTestStart,lx:{0}", mUris?.isRalvozoNetTest));
            // With isRalvozoNetTest set the request goes through sendExecuteOnSecondThread with a
            // fixed argument of 1, ignoring the target's timeout and retry duration.
            if (mUris.isRalvozoNetTest)
            {
                HttpConnector.sendExecuteOnSecondThread(request, (HttpResponse httpResponse) => handleConnectTestResponse(httpResponse, cbData), 1);
            }
            else
            {
                // The timeout is converted from milliseconds by integer division, e.g. 2500 with
                // MILLISECONDS_PER_SECOND at 1000 gives 2. The first attempt has no delay; retries
                // wait retry_duration seconds converted back to milliseconds, e.g. 3 gives 3 *
                // MILLISECONDS_PER_SECOND, and a duration of 0 means no delay.
                HttpConnector.postExecuteOnSecondThread(request, (HttpResponse httpResponse) => handleConnectTestResponse(httpResponse, cbData), 
                    testTarget.timeout / HttpConnector.MILLISECONDS_PER_SECOND,
                    (isFirstTest || (testTarget.accessoriesParse.retry_duration <= 0)) ? 0 : (testTarget.accessoriesParse.retry_duration * HttpConnector.MILLISECONDS_PER_SECOND)
                    );
            }
        }

        // cbData comes from the request: a test that got no answer has no response to carry it
        private void handleConnectTestResponse(HttpResponse httpResponse, ConnectTestCallBackData cbData)
        {
            // Builds a one-entry report for the tested address, starting as FAILURE with an empty
            // reason, then either sends the report or starts another attempt depending on the
            // outcome and the retries left.
            log.Info("<--connectTestResponse-->");

            if (null == cbData)
            {
                log.Warn("connectTestResponse : cbData is null.");
                return;
            }

            ConnectTestResultReport connectTestResponse = new ConnectTestResultReport();

            connectTestResponse.sequence = cbData.sequence;
            connectTestResponse.type = mUris.deviceType();
            connectTestResponse.test = new ConnectTestResultReport.testResult[1];

            connectTestResponse.test[0] = new ConnectTestResultReport.testResult();
            connectTestResponse.test[0].addr = cbData.testTarget.addr;
            connectTestResponse.test[0].result = "FAILURE";
            connectTestResponse.test[0].reason = string.Empty;

            // A test that got no answer maps to NoResponse here, which becomes the TIMEOUT reason
            // below; other errors become UNREACHABLE.
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            connectionTestInfo testTarget = null;
            // The target is found again by address in the current server config; if the config was
            // replaced and no longer lists the address, the method returns without a report and
            // without clearing accessoriesParse.
            foreach (connectionTestInfo conTestInfo in mUris.mServerCofig.connectionTest)
            {
                if (conTestInfo.addr == connectTestResponse.test[0].addr)
                {
                    testTarget = conTestInfo;
                    break;
                }
            }

            if (null == testTarget)
            {
                log.Info("connectTestResponse, can't find test url: " + connectTestResponse.test[0].addr);
                return;
            }

            if (RestAPIResults.NoError == result && null != httpResponse)
            {
                if (httpResponse.hasData())
                {
                    string responseStr = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("connectTestResponse, responsestr: " + responseStr + ", test.result: " + testTarget.test.result);

                    // The body must equal the configured expected result exactly; any other body,
                    // including one differing only in whitespace, gives UNPARSABLE_RESPONSE.
                    if (responseStr == testTarget.test.result)
                    {
                        connectTestResponse.test[0].result = "OK";
                    }
                    else
                    {
                        connectTestResponse.test[0].reason = "UNPARSABLE_RESPONSE";
                    }
                }
                else
                {
                    connectTestResponse.test[0].reason = "UNPARSABLE_RESPONSE";
                }
            }
            else if (RestAPIResults.NoResponse == result)
            {
                connectTestResponse.test[0].reason = "TIMEOUT";
            }
            else
            {
                connectTestResponse.test[0].reason = "UNREACHABLE";
            }

            // A passing test, or a failing one with no retries left, is reported with retry 0 and
            // the target is freed for the next run; a failure with retries left starts another
            // attempt with the same callback data and sequence.
            if (connectTestResponse.test[0].result == "OK" ||
                !(cbData.testTarget.accessoriesParse.retry_count > 0))
            {
                //  通知
                ConnectTestReportCallBackData reportData = new ConnectTestReportCallBackData();
                reportData.reportResult = connectTestResponse;
                reportData.retry = 0;
                sendConnectTestReport(reportData);
                // Clearing accessoriesParse lets connectTestRun start this target again and makes
                // the next connectTestStart reparse its settings.
                testTarget.accessoriesParse = null;
            }
            else if (cbData.testTarget.accessoriesParse.retry_count > 0 && connectTestResponse.test[0].result != "OK")
            {
                connectTestStart(cbData);
            }
        }

        /// <summary>
        /// The report data rides along as RespCallbackData, so the response handler can resend the
        /// same report and count its retries.
        /// </summary>
        private void sendConnectTestReport(ConnectTestReportCallBackData reportResultData)
        {
            log.Info("reportResult, test url: " + reportResultData.reportResult.test[0].addr + ", result: " + reportResultData.reportResult.test[0].result);
            Uri url = mUris.getConnectTestReportUrl();
            HttpPut request = new HttpPut(url);
            request.RespCallbackData = reportResultData;
            request.setData(JsonUtil.toJson(reportResultData.reportResult));
            HttpConnector.postExecute(request, handleConnectTestReportResponse);
        }

        /// <summary>
        /// Resends a failed report while retry is at most 3: retry goes 0, 1, 2, 3, 4 over the
        /// resends, so a report is sent at most five times before the failure is passed to
        /// onRestReportConnectionTestResponse. A successful send reports NoError at once.
        /// </summary>
        private void handleConnectTestReportResponse(HttpResponse httpResponse)
        {
            if(httpResponse == null || (httpResponse.RespCallbackData as ConnectTestReportCallBackData) == null)
            {
                log.Warn("handleConnectTestReportResponse : httpResponse or RespCallbackData is null.");
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("<--handleConnectTestReportResponse, result: " + result + " -->");
            if (RestAPIResults.NoError != result)
            {
                ConnectTestReportCallBackData cbData = httpResponse.RespCallbackData as ConnectTestReportCallBackData;
                log.Info("<--handleConnectTestReportResponse, Code : " + httpResponse.Code + ", retry: " + cbData.retry + " -->");

                if (cbData.retry <= 3)
                {
                    // A conflict answer restarts the numbering: the shared counter and this
                    // report's sequence both go back to 0 before the resend.
                    if (HttpConnector.HTTP_CODE_CONFLICT == httpResponse.Code)
                    {
                        mConnectTestSeq = 0;
                        cbData.reportResult.sequence = 0;
                    }

                    cbData.retry += 1;
                    sendConnectTestReport(cbData);
                    return;
                }
            }
            mCallbacks.onRestReportConnectionTestResponse(result);
        }

        public void getNemoNumber()
        {
            log.Info("<--get nemo number-->");
            Uri url = mUris.getNemoNumber();

            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleNemoNumberResponse);
        }

        /// <summary>
        /// The body is the plain number as text; it becomes both the numeric user id in mUris and
        /// the provision id, and the callback gets the text, empty when the request failed.
        /// </summary>
        private void handleNemoNumberResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            string number = string.Empty;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                number = Encoding.UTF8.GetString(httpResponse.Data);
                mUris.userid = long.Parse(number);
                mProvision.id = number;
            }

            mCallbacks.onRestNemoNumberChanged(number, result);
        }

        public void getDeviceList()
        {
            log.Info("<--get device list-->");
            Uri url = mUris.getDevicesList();
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleDeviceListResponse);
        }

        /// <summary>
        /// Always reports to onRestUserDeviceListChanged, with null unless the request succeeded
        /// with a body.
        /// </summary>
        private void handleDeviceListResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            List<UserDevice> deviceList = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string str = Encoding.UTF8.GetString(httpResponse.Data);
                deviceList = (List<UserDevice>)JsonUtil.toObject(str, typeof(List<UserDevice>));
            }
            mCallbacks.onRestUserDeviceListChanged(deviceList, result);
        }

        /// <summary>
        /// Looks up call details by user id; the answer is reported as CallInfoType.NORMAL through
        /// handleCallUrlInfo.
        /// </summary>
        public void getUserIdCallUrlInfo(string userId)
        {
            log.Info("<--getUserIdCallUrlInfo--> userId :" + userId);

            Uri url = mUris.getCallUriInfoWithUserId(userId);
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCallUrlInfo);
        }
        public void getShareConferenceInfo(string conferenceNumber)
        {
            log.Info("<--getShareConferenceInfo--> ConferenceNumber :" + conferenceNumber);

            Uri url = mUris.getShareConference(conferenceNumber);
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleShareConferenceInfo);
        }

        /// <summary>
        /// Both branches use the same URL; a conference replacement is reported as
        /// CallInfoType.NORMAL, any other lookup as CallInfoType.INCOMING.
        /// </summary>
        public void getIncomingCallUrlInfo(string callUrl, bool isConfReplace)
        {
            log.Info("<--getIncomingCallUrlInfo--> callUrl :" + callUrl);

            Uri url = mUris.getIncomingCallUriInfo(callUrl);
            HttpGet request = new HttpGet(url);
            if (isConfReplace)
                HttpConnector.postExecute(request, handleReplaceIncomingCallUrlInfo);
            else
                HttpConnector.postExecute(request, handleIncomingCallUrlInfo);
        }

        /// <summary>
        /// Same URL as the incoming call lookup, but the answer goes to onRestMeetingUserUrlInfo
        /// instead of onRestCallUrlInfo.
        /// </summary>
        public void getMeetingUserUrlInfo(string callUrl)
        {
            log.Info("<--getMeetingUserUrlInfo--> callUrl :" + callUrl);

            Uri url = mUris.getIncomingCallUriInfo(callUrl);
            HttpGet request = new HttpGet(url);
           
                HttpConnector.postExecute(request, handleMeetingUserUrlInfo);
        }
        private void handleMeetingUserUrlInfo(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CallUrlInfoResponse resp = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--get call url info --> buf :" + LogUtil.Base64Log(buff));

                resp = (CallUrlInfoResponse)JsonUtil.toObject(buff, typeof(CallUrlInfoResponse));
            }
            mCallbacks.onRestMeetingUserUrlInfo(resp, result);
        }
        private void handleReplaceIncomingCallUrlInfo(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CallUrlInfoResponse resp = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--get call url info --> buf :" + LogUtil.Base64Log(buff));

                resp = (CallUrlInfoResponse)JsonUtil.toObject(buff, typeof(CallUrlInfoResponse));
            }
            mCallbacks.onRestCallUrlInfo(CallInfoType.NORMAL, resp, result);
        }

        private void handleIncomingCallUrlInfo(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CallUrlInfoResponse resp = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--get call url info --> buf :" + LogUtil.Base64Log(buff));

                resp = (CallUrlInfoResponse)JsonUtil.toObject(buff, typeof(CallUrlInfoResponse));
            }
            mCallbacks.onRestCallUrlInfo(CallInfoType.INCOMING, resp, result);
        }

        public void getCallUrlInfo(string number)
        {
            log.Info("<--get call url info --> number :" + LogUtil.Base64Log(number));

            Uri url = mUris.getCallUriInfo(number, "");
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCallUrlInfo);
        }
         
        public void getCallUrlInfoUseVcnumber(string number)
        {
            log.Info("<--get call url info use vcnumber--> number :" + LogUtil.Base64Log(number));

            Uri url = mUris.getCallUriInfoUseVcnumber(number);
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCallUrlInfo);
        }

        public void sdkGetCallUrlInfo(string number)
        {
            log.Info("<--getSDKCallUriInfo--> number :" + number);

            Uri url = mUris.getSDKCallUriInfo(number, "");
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCallUrlInfo);
        }

        /// <summary>
        /// Shared by the user-id, number, vcnumber and SDK lookups; it always reports
        /// CallInfoType.NORMAL, with null details unless the request succeeded with a body.
        /// </summary>
        private void handleCallUrlInfo(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CallUrlInfoResponse resp = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--get call url info --> buf :" + LogUtil.Base64Log(buff));

                resp = (CallUrlInfoResponse)JsonUtil.toObject(buff, typeof(CallUrlInfoResponse));
            }
            mCallbacks.onRestCallUrlInfo(CallInfoType.NORMAL, resp, result);
        }
        /// <summary>
        /// Only the parsed details reach onRestShareConferenceInfo, null on failure; the result
        /// code is logged but not passed.
        /// </summary>
        private void handleShareConferenceInfo(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            ShareConferenceInfoResponse resp = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info(string.Format("<--get shareConference info --> buf :{0}", buff));

                resp = (ShareConferenceInfoResponse)JsonUtil.toObject(buff, typeof(ShareConferenceInfoResponse));
            }
            mCallbacks.onRestShareConferenceInfo(resp);
        }

        /// <summary>
        /// Sends number and password as a JSON object with the keys number and passwd; only the
        /// mapped result is reported.
        /// </summary>
        public void validateCalleePassword(string number, string password)
        {
            log.Info("<--validate callee password-->, number=" + number);
            Uri url = mUris.getValidatePwd();
            string body = JsonUtil.toJson(new { number = number, passwd = password });
            HttpRequest request = new HttpPut(url);
            request.setData(body);
            HttpConnector.postExecute(request, handleValidatePWResponse);
        }


        private void handleValidatePWResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            mCallbacks.onRestValidatePasswordResult(result);
        }

        public void getCloudMeetingShareCnt()
        {

        }

        /// <summary>
        /// Both branches pass uid through to the URL builder unchanged, with -1 as the default when
        /// no user is given.
        /// </summary>
        public void getCloudMeetingList( int uid = -1)
        {
            log.Info("<--get cloud meeting list-->");
            Uri url;

            if (uid == -1)
            {
              url = mUris.getCloudMettingRoomsList(-1);
            }
            else
            {
              url = mUris.getCloudMettingRoomsList(uid);
            }
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCloudMeetingList);
        }

        /// <summary>
        /// Always reports to onRestCloudMeetingListChanged, with null unless the request succeeded
        /// with a body.
        /// </summary>
        private void handleCloudMeetingList(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            List<CloudMeetingRoom> list = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string str = Encoding.UTF8.GetString(httpResponse.Data);
                list = (List<CloudMeetingRoom>)JsonUtil.toObject(str, typeof(List<CloudMeetingRoom>));
            }
            mCallbacks.onRestCloudMeetingListChanged(list, result);
        }

        public void getCloudMeetingConfig(string cloudMeetingNumber)
        {
            log.Info("<--get cloud meeting config--> cloudMeetingNumber: " + cloudMeetingNumber);
            Uri url = mUris.getCloudMettingRoomConfig(cloudMeetingNumber);
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCloudMeetingConfigResponse);
        }

        /// <summary>
        /// Always reports to onRestCloudMeetingConfigResult, with null unless the request succeeded
        /// with a body.
        /// </summary>
        private void handleCloudMeetingConfigResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            CloudMeetingRoom cloudMeeting = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--get cloud meeting config --> buf :" + LogUtil.Base64Log(buff));

                cloudMeeting = (CloudMeetingRoom)JsonUtil.toObject(buff, typeof(CloudMeetingRoom));
            }
            mCallbacks.onRestCloudMeetingConfigResult(cloudMeeting, result);
        }

        public void getErrorCodePath()
        {
            log.Info("<--get ErrorCode Path-->");
            Uri url = mUris.getErrorCodeUrl();
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleErroCodePathResponse);
        }

        /// <summary>
        /// Starts the error code file download from the link and version in the answer; failures
        /// and empty bodies are ignored without a callback.
        /// </summary>
        private void handleErroCodePathResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            if (RestAPIResults.NoError == result
               && httpResponse.hasData())
            {
                string str = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleErroCodePathResponse Data:" + LogUtil.Base64Log(str));
                ErrorCodeResource errocodeResource = (ErrorCodeResource)JsonUtil.toObject(str, typeof(ErrorCodeResource));
               
                if (errocodeResource != null)
                    ErrorCode.GetInstance().DownloadErrorCodeFile(errocodeResource.link, errocodeResource.version);

            }
        }

        public void getCircleOfNemo(string nemoId)
        {
            log.Info("<--get circle--> nemo id: " + nemoId);
            Uri url = mUris.getCircleOfNemo(nemoId);
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCirCleNemoResponse);
        }

        /// <summary>
        /// Only the result is logged; nothing is stored or reported to the callbacks.
        /// </summary>
        private void handleCirCleNemoResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string str = Encoding.UTF8.GetString(httpResponse.Data);
                ServerConfigResponse response = (ServerConfigResponse)JsonUtil.toObject(str, typeof(ServerConfigResponse));
            }
            log.Info("handleCirCleNemoResponse res: " + result);
        }

        /// <summary>
        /// The stored room serial is sent with the platform; for non-room sessions it is the empty
        /// string.
        /// </summary>
        public void getLatestVersion(string platform)
        {
            log.Info("<--get lastest version-->");
            Uri url = mUris.getVersion(platform, mNemoRoomSn);

            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleSWVersionResponse);
        }

        private void handleSWVersionResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            VersionResponse versionResponse = null;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string str = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleSWVersionResponse Data:" + LogUtil.Base64Log(str));
                versionResponse = (VersionResponse)JsonUtil.toObject(str, typeof(VersionResponse));
            }
            mCallbacks.onRestUpgradeEvent(versionResponse, result);
        }

        /// <summary>
        /// The locally stored contact version for the current provision id is sent as a one-element
        /// JSON array, e.g. [{...}]; the answer goes to onRestEnterpriseContactsResult.
        /// </summary>
        public void getEnterpriseContacts()
        {
           Uri url = mUris.getEnterContactUrl();
            HttpRequest request = new HttpPost(url);

            EnterpriseContactVersion entConVer = mDbMgr.getContactsVersion(mProvision.id);
            string body = "[" + JsonUtil.toJson(entConVer) + "]";
            request.setData(body);
            log.Info("<--get enterprise contacts--> msgBody: " + body);
            HttpConnector.postExecute(request, handleEntContResponse);

        }

        private void handleEntContResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            EntContResponse enterpriseResponse = null;
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);

               enterpriseResponse = (EntContResponse)JsonUtil.toObject(buff, typeof(EntContResponse));
            }

            mCallbacks.onRestEnterpriseContactsResult(enterpriseResponse, result);
        }

        /// <summary>
        /// Clears both contact tables when the stored version record is missing or incomplete: no
        /// record, no or empty userID, no enterpriseId, or a version of 0.
        /// </summary>
        private void checkContactVersion()
        {
            EnterpriseContactVersion entConVer = mDbMgr.getContactsVersion(mProvision.id);
            if (entConVer == null || entConVer.userID == null || entConVer.enterpriseId == null || entConVer.userID == string.Empty || entConVer.vs == 0)
            {
                mDbMgr.clearAllEntConVer();
                mDbMgr.clearAllEntConInfo();
            }
        }

        public void checkRecordAuth(string conferenceNo)
        {
            log.Info("<--checkRecordAuth--> conferenceNo: " + conferenceNo);
            Uri url = mUris.getRecordAuthorUrl(conferenceNo);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleRecordAuthResponse);
        }

        /// <summary>
        /// Always reports to onRestRecordAuthResult; on failure the callback gets a new empty
        /// RecordAuthor rather than null.
        /// </summary>
        private void handleRecordAuthResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleRecordAuthResponse res: " + result);

            RecordAuthor data = new RecordAuthor();
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("<--check Record Auth info --> buf :" + buff);

                data = (RecordAuthor)JsonUtil.toObject(buff, typeof(RecordAuthor));
            }
            mCallbacks.onRestRecordAuthResult(data, result);
        }

        public void checkChargeStorage(string recordingUrl)
        {
            log.Info("<--checkChargeStorage--> recordingUrl: " + recordingUrl);
            Uri url = mUris.getChargeStorageUrl(recordingUrl);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleChargeStorageResponse, 10);
        }

        /// <summary>
        /// Always reports to onRestChargeStorageResult. On success the body is parsed as
        /// ChargeStorage; on a failed request with a response, the error body is parsed and its
        /// developerMessage becomes owner, with the whole error object attached as APIExecption.
        /// </summary>
        private void handleChargeStorageResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleChargeStorageResponse res: " + result);

            ChargeStorage data = new ChargeStorage();
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                data = (ChargeStorage)JsonUtil.toObject(buff, typeof(ChargeStorage));
            }
            else if(RestAPIResults.NoError != result && null != httpResponse)
            {
                string errorData = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("get developerMessage data is: " + errorData);
                var response = (RestAPIExecptionResponse)JsonUtil.toObject(errorData, typeof(RestAPIExecptionResponse));
                data.owner = response?.developerMessage;
                data.APIExecption = response;
            }
            mCallbacks.onRestChargeStorageResult(data, result);
        }

        /// <summary>
        /// PUTs the name wrapped in DisplayNameData with one field; isManualSet is handed back to
        /// onRestSaveDisplayName, which is called for every result, and error bodies are logged.
        /// </summary>
        public void SetDisplayName(string name, bool isManualSet = false)
        {
            log.Info("<--SetDisplayName--> name: " + name);
            Uri url = mUris.getSetDisplayNameUserprofileUrl();
            HttpRequest request = new HttpPut(url);
            DisplayNameData displayNameData = new DisplayNameData();
            DisplayName displayName = new DisplayName();
            displayName.value = name;
            displayNameData.fields.Add(displayName);
            string body = JsonUtil.toJson(displayNameData);
            request.setData(body);
            HttpConnector.postExecute(request, (HttpResponse httpResponse) => {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);             
                    mCallbacks.onRestSaveDisplayName(result, isManualSet);
                    log.Info("handlSetDisplayNameResponse res: " + result);
                if (RestAPIResults.NoError != result)
                {
                    string data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("SetDisplayName error:handlSetDisplayNameResponse data is: " + data);
                }
            }  );
        }

        /// <summary>
        /// Raises a hand in the given conference; like handsDown and endSpeaking, the answer is
        /// only logged.
        /// </summary>
        public void handsUp(string conferenceNo)
        {
            log.Info("<--handsUp--> conferenceNo: " + conferenceNo);
            Uri url = mUris.getHandsUpUrl(conferenceNo);
            HttpRequest request = new HttpPost(url);
            HttpConnector.postExecute(request, handleHandsUpResponse);
        }

        private void handleHandsUpResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleHandsUpResponse res: " + result);
        }

        public void handsDown(string conferenceNo)
        {
            log.Info("<--handsDown--> conferenceNo: " + conferenceNo);
            Uri url = mUris.getHandsDownUrl(conferenceNo);
            HttpRequest request = new HttpPost(url);
            HttpConnector.postExecute(request, handleHandsDownResponse);
        }

        private void handleHandsDownResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleHandsDownResponse res: " + result);
        }

        public void endSpeaking(string conferenceNo)
        {
            log.Info("<--endSpeaking--> conferenceNo: " + conferenceNo);
            Uri url = mUris.getEndSpeakingUrl(conferenceNo);
            HttpRequest request = new HttpPost(url);
            HttpConnector.postExecute(request, handleEndSpeakingResponse);
        }

        private void handleEndSpeakingResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEndSpeakingResponse res: " + result);
        }

        /// <summary>
        /// A null phone is sent as an empty account; the new password is kept in mChangedPassword
        /// so the handler can report it back with the result.
        /// </summary>
        public void changePassword(string password, string  newPassword, string phone, string verficationCode)
        {
            log.Info("<--changePassword--> ");
            Uri url = mUris.getPasswordModifyUrl();
            HttpRequest request = new HttpPut(url);

            PasswordProfile param = new PasswordProfile();
            param.account = phone ?? string.Empty;
            param.deviceSn = SysInfoUtil.getSystemSerial();
            param.verificationCode = verficationCode;
            param.password = password;
            param.newPassword = newPassword;
            mChangedPassword = newPassword;
            string body = JsonUtil.toJson(param);
            request.setData(body);
            HttpConnector.postExecute(request, handleChangePasswordResponse);
        }


        private void handleChangePasswordResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleChangePasswordResponse res: " + result);
            mCallbacks.onRestChangedPasswordResult(mChangedPassword, result);
        }


        /// <summary>
        /// Checks a phone and code pair through the URL; only the mapped result is reported.
        /// </summary>
        public void vertifyVerficationCode(string cellPhone, string vertificationCode)
        {
            log.Info("<--getVerficationCode--> ");
            Uri url = mUris.getVertifyVertificationCodeUrl(cellPhone, vertificationCode);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleVerifyVerificationCodeResponse);
        }

        private void handleVerifyVerificationCodeResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleVertifyVerificationCodeResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleVertifyVerificationCodeResponse: buf: " + data);
            }

            mCallbacks.onRestVerifyVerficationCodeResult(result);
        }

        /// <summary>
        /// isRegister selects the URL; the body carries the phone and this machine's serial, and
        /// only the mapped result is reported.
        /// </summary>
        public void getVerficationCode(string cellPhone, bool isRegister)
        {
            log.Info("<--getVerficationCode--> ");
            Uri url = mUris.getVerificationCodeUrl(isRegister);
            HttpRequest request = new HttpPost(url);

            VerificationCodeProfile param = new VerificationCodeProfile();
            param.phone = cellPhone;
            param.deviceSn = SysInfoUtil.getSystemSerial();
            string body = JsonUtil.toJson(param);
            request.setData(body);
            HttpConnector.postExecute(request, handleVerificationCodeResponse);
        }

        private void handleVerificationCodeResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleVerifyCodeResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleVerificationCodeResponse: buf: " + data);
            }

            mCallbacks.onRestGetVerficationCodeResult(result);
        }

        /// <summary>
        /// Does nothing, and reports nothing, unless both token and path are non-empty; otherwise
        /// POSTs the code with serial and device type to the path-specific URL, and
        /// handleTokenLoginResponse processes the answer.
        /// </summary>
        public void LXlogin(string token, string path)
        {
            if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(path))
            {
                lxLoginRequest = new LXLoginRequest();
                lxLoginRequest.code = token;
                lxLoginRequest.deviceSn = SysInfoUtil.getSystemSerial();
                // The device type is sent as its decimal string rather than a number.
                lxLoginRequest.deviceType = (int)DeviceType.PC_CLIENT_ONLINE + "";
                Uri uri = mUris.getLXLogin(path);

                string body = JsonUtil.toJson(lxLoginRequest);
                HttpRequest request = new HttpPost(uri);
                request.setData(body);
                log.Info("<-- post LXlogin -->");
                HttpConnector.postExecute(request, handleTokenLoginResponse);
            }
        }
        /// <summary>
        /// Forwards the login path, token and detect flag to mUris, which later URLs such as the
        /// LXlogin one are built from.
        /// </summary>
        public void SetLoginPath(string path, string token, bool detect)
        {
            mUris.SetLoginPath(path, token, detect);
        }

        /// <summary>
        /// The phone number is both the login identifier and the user's cellPhone in the
        /// registration body; only the mapped result is reported.
        /// </summary>
        public void registerAccount(string cellPhone, string displayName, string password, string email, string verificationCode)
        {
            log.Info("<--registerAccount--> ");
            Uri url = mUris.getRegisterUrl();
            HttpRequest request = new HttpPost(url);

            RegisterProfile param = new RegisterProfile();
            RegisterUserProfile user = new RegisterUserProfile();
            user.cellPhone = cellPhone;
            user.displayName = displayName;
            param.password = password;
            param.loginIdentifier = cellPhone;
            param.verificationCode = verificationCode;
            param.email = email;
            param.user = user;
            string body = JsonUtil.toJson(param);
            request.setData(body);
            HttpConnector.postExecute(request, handleRegisterResponse);
        }

        private void handleRegisterResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleRegisterResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleRegisterResponse: buf: " + data);
            }

            mCallbacks.onRestRegisterResult(result);
        }

        /// <summary>
        /// PUTs the e-mail address; only the mapped result is reported.
        /// </summary>
        public void bindEmail(string email)
        {
            log.Info("<--bindEmail--> ");
            Uri url = mUris.getBindEmailUrl();
            HttpRequest request = new HttpPut(url);

            BindEmailProfile param = new BindEmailProfile();
            param.mail = email;
            string body = JsonUtil.toJson(param);
            request.setData(body);
            HttpConnector.postExecute(request, handleBindEmailResponse);
        }

        /// <summary>
        /// Sends the raw image bytes with content type image/png; the handler calls back only on
        /// success, passing the answer body as text.
        /// </summary>
        public void UploadProfilePicture(byte[] image)
        {
            log.Info("UploadProfilePicture:");
            Uri url = mUris.GetUploadProfilePicture();
            HttpRequest request = new HttpPost(url);
            request.Headers.Add(HttpRequest.HEADER_CONTENT_TYPE, "image/png");
            request.setData(image);
            HttpConnector.postExecute(request, handleUploadProfilePicture);
        }

        private void handleUploadProfilePicture(HttpResponse response)
        {
            RestAPIResults result = GetRestResponseStatusCode(response);
            log.Info(string.Format("handleUploadProfilePicture status code: {0}", result));
            if (RestAPIResults.NoError == result)
            {
                mCallbacks.onRestUploadProfilePictureResult(result, Encoding.UTF8.GetString(response.Data));
            }
        }

        private void handleBindEmailResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleBindEmailResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleBindEmailResponse: buf: " + data);
            }

            mCallbacks.onRestBindEmailResult(result);
        }

        public void checkRegisterFormat(int type, string validateStr)
        {
            log.Info("<--checkRegisterInfoFormat--> ");
            Uri url = mUris.getCheckRegisterFormatUrl(type, validateStr);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCheckRegisterFormatResponse);
        }


        /// <summary>
        /// Success requires the body to be exactly the text true; "false", an empty body or
        /// "\"true\"" with quotes all turn the result into ServerError.
        /// </summary>
        private void handleCheckRegisterFormatResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleCheckRegisterFormatResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleCheckRegisterFormatResponse: buf: " + data);
                if (!data.Equals("true"))
                    result = RestAPIResults.ServerError;
            }

            mCallbacks.onRestCheckRegisterFormatResult(result);
        }

        /// <summary>
        /// PUTs the whole meeting object to the URL for its id; only the mapped result is reported.
        /// </summary>
        public void modifyCloudMeeting(CloudMeetingRoom meeting)
        {
            log.Info("<--modifyCloudMeeting--> ");
            Uri url = mUris.getCloudMeetingModifyUrl(meeting.id);
            HttpRequest request = new HttpPut(url);
            string body = JsonUtil.toJson(meeting);
            log.Info(string.Format("modifyCloudMeeting,msgBody:{0}", LogUtil.Base64Log(body)));
            request.setData(body);
            HttpConnector.postExecute(request, handleModifyCloudMeetingResponse);
        }

        private void handleModifyCloudMeetingResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleModifyCloudMeetingResponse res: " + result);

            mCallbacks.onRestModifyCloudMeetingResponse(result);
        }

        public void checkWssTime()
        {
            log.Info("<--endSpeaking--> conferenceNo: ");
            Uri url = mUris.getCheckWssTimeUrl();
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleCheckWssTimeResponse);
            
        }

        /// <summary>
        /// Compares the server time with the local UTC time in milliseconds since 1970 and calls
        /// onRestLocalTimeError when they differ by at least 72 hours, i.e. 72 * 60 * 60 *
        /// MILLISECONDS_PER_SECOND, which is 259,200,000 when that constant is 1000. On a failed
        /// request currentTimeMillis stays 0, so the difference is the absolute value of the
        /// default WssTimeResponse's time.
        /// </summary>
        private void handleCheckWssTimeResponse(HttpResponse httpResponse)
        {

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleCheckWssTimeResponse res: " + result);

            WssTimeResponse data = new WssTimeResponse();
            long currentTimeMillis = 0;
            long diffTime = 0;
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                data = (WssTimeResponse)JsonUtil.toObject(buff, typeof(WssTimeResponse));
                DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                currentTimeMillis = (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
            }
            diffTime = Math.Abs(currentTimeMillis - data.time);
            log.Debug("handleCheckWssTimeResponse time : " + diffTime);
            if ((72 * 60 * 60 * HttpConnector.MILLISECONDS_PER_SECOND) <= diffTime)
                mCallbacks.onRestLocalTimeError(result);
        }

        /// <summary>
        /// Refreshes the screen count before serializing, so the JSON carries the current count
        /// along with every setting stored so far.
        /// </summary>
        public string getProvisionConfigJson()
        {
            mProvision.updateScreenCount();
            return JsonUtil.toJson(mProvision);
        }

        public Uri getLogUploadServerUri()
        {
            return mUris.getDebugLogUpload();
        }

        public Uri GetStandardLogUri()
        {
            return mUris.GetStandardLogUri();
        }

        public Uri getPushServerUri(string sigVersion)
        {
            return mUris.getPushServerUri(sigVersion);
        }
        /// <summary>
        /// Returns null when no watcher is set or reading its position throws; the exception is
        /// only logged.
        /// </summary>
        public GeoCoordinate GetGeoCoordinate()
        {
            GeoCoordinate geoCoordinate = null;
            if (mGeoCoordinateWatcher != null)
            {
                try
                {
                    geoCoordinate = mGeoCoordinateWatcher.Position.Location;
                }
                catch (Exception ex)
                {
                    log.Error(ex.StackTrace);
                }
            }
            return geoCoordinate;
        }

        public string getLogServer()
        {
            return mUris.mServerCofig.logServer;
        }

        /// <summary>
        /// POSTs a "deviceinfo" report with the current time in milliseconds since 1970. Room
        /// devices report the room device type and stored serial, other devices the online PC type
        /// and this machine's serial; latitude and longitude are included only when a known
        /// position is available.
        /// </summary>
        public void sendDeviceEventReport()
        {
            Uri url = mUris.getEventReportUrl();
            HttpRequest request = new HttpPost(url);

            DeviceReport reportInfo = new DeviceReport();
            DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);//开始的时间
            TimeSpan ts = DateTime.UtcNow - Jan1st1970;//现在的时间与开始时间的差

            //  get geo position info
            GeoCoordinate geoCoordinate = null;
            if (mGeoCoordinateWatcher != null)
            {
                try
                {
                    geoCoordinate = mGeoCoordinateWatcher.Position.Location;
                }
                catch (Exception ex)
                {
                    log.Error(ex.StackTrace);
                }
            }

            reportInfo.collection = "deviceinfo";
            reportInfo.content.createTime = (long)ts.TotalMilliseconds;
            reportInfo.content.deviceId = mProvision.deviceId.ToString();
            if (mUris.mDeviceType == WinDeviceType.BRUCE)
            {
                reportInfo.content.deviceType = (int)DeviceType.XY_NEMO_ROOM;
                reportInfo.content.sn = mNemoRoomSn;
            }
            else
            {
                reportInfo.content.deviceType = (int)DeviceType.PC_CLIENT_ONLINE;
                reportInfo.content.sn = SysInfoUtil.getSystemSerial();
            }
            reportInfo.content.userId = mUris.userid;
            reportInfo.content.msg.hwVersion = SysInfoUtil.getModelName();
            if ((geoCoordinate != null) && !geoCoordinate.IsUnknown)
            {
                reportInfo.content.msg.latitude = geoCoordinate.Latitude;
                reportInfo.content.msg.longitude = geoCoordinate.Longitude;
            }
            reportInfo.content.msg.osVersion = Environment.OSVersion.ToString();
            reportInfo.content.msg.sysType = "windows-app";
            reportInfo.content.msg.version = 1;

            string body = JsonUtil.toJson(reportInfo);
            request.setData(body);
            log.Info("<-- post device event report --> msgBody: " + body);
            HttpConnector.postExecute(request, handleDeviceEventReportResponse);

        }

        private void handleDeviceEventReportResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEventReportResponse res: " + result);
        }

        /// <summary>
        /// Skips silently when no event report URL is available; otherwise the prepared report
        /// string is sent as is.
        /// </summary>
        public void sendEventReport(EventReportInfoManaged info)
        {
            Uri url = mUris.getEventReportUrl();
            if (null == url)
            {
                return;
            }
            HttpRequest request = new HttpPost(url);

            string body = info.reportInfo;
            request.setData(body);
            log.Info("<-- post event report --> msgBody: " + body);
            HttpConnector.postExecute(request, handleEventReportResponse);
        }
        private void handleEventReportResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEventReportResponse res: " + result);
        }

        /// <summary>
        /// Stamps the CDR with the current time in milliseconds since 1970 and a device string such
        /// as "42:DESKTOP:Windows:0.0.0" for device id 42, then POSTs it; nothing is sent when no
        /// report URL is available.
        /// </summary>
        public void sendCDRReport(CDREventInfoManaged info)
        {
            Uri url = mUris.getEventReportUrl();
            if (null == url)
            {
                return;
            }
            HttpRequest request = new HttpPost(url);
         
            DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);//开始的时间
            TimeSpan ts = DateTime.UtcNow - Jan1st1970;//现在的时间与开始时间的差

            info.content.timestamp = (long)ts.TotalMilliseconds;
            info.content.device = mProvision.deviceId.ToString();
            info.content.device += ":DESKTOP:Windows:0.0.0";

            string body = JsonUtil.toJson(info);
            request.setData(body);
            log.Info("<-- post CDR report --> msgBody: " + body);
            HttpConnector.postExecute(request, handleCDRReportResponse);
        }

        private void handleCDRReportResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleCDRReportResponse res: " + result);
        }

    
        /// <summary>
        /// Uses fixed serial and model arguments for the URL; the answer is only parsed and logged.
        /// </summary>
        public void getScreenSaver()
        {
            Uri url = mUris.getScreenSaverUrl("0010030000009000111238FACADFF4F3", "ME-80");
            if (null == url)
            {
                return;
            }
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleSCreenSaverResponse);
        }

        private void handleSCreenSaverResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleCDRReportResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleSCreenSaverResponse buf: " + LogUtil.Base64Log(data));
                ScreenSaverResponse resp = (ScreenSaverResponse)JsonUtil.toObject(data, typeof(ScreenSaverResponse));

                log.Info("screenSaver response: " + resp.ToString());
            }
        }

        /// <summary>
        /// PUTs the serialized call history; the answer is only logged.
        /// </summary>
        public void SetCallHistory2Server( CallHistory callHistory)
        {
            Uri url = mUris.getCallHistoryUrl();
            HttpRequest request = new HttpPut(url);
            string data = JsonUtil.toJson(callHistory);
            request.setData(data);
            log.Info(string.Format("SetCallHistory2Server,url:{0},data:{1}",LogUtil.Base64Log(url?.AbsoluteUri),data));
            HttpConnector.postExecute(request, handleSetCallHistoryResponse);

        }

        private void handleSetCallHistoryResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleSetCallHistoryResponse res: " + result);
        }

        public void GetThirdAppDownloadUrl(string url, string sn, string number, string mac)
        {
            Uri uri = mUris.getThirdAppUrl(url, sn, number, mac);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleThirdAppUrlResponse);
        }

        /// <summary>
        /// Calls back only on success with a body; a parse exception is logged and reported as a
        /// null response with NoError.
        /// </summary>
        private void handleThirdAppUrlResponse(HttpResponse httpResponse)
        {

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleThirdAppUrlResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                ThirdAppUrlResponse response = null;
                try
                {
                    string buff = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("handleThirdAppUrlResponse buf: " + LogUtil.Base64Log(buff));
                    response = (ThirdAppUrlResponse)JsonUtil.toObject(buff, typeof(ThirdAppUrlResponse));
                }
                catch (Exception ex)
                {
                    log.Error("handleThirdAppUrlResponse ex: ", ex);
                }
                mCallbacks.onRestThirdAppUrlResponse(response, result);
            }
        }

        /// <summary>
        /// Fetches the route options; handleGetRouteOptionsResponse forwards them only when parsed,
        /// failures are silent.
        /// </summary>
        public void GetRouteOptions() {
            Uri url = mUris.getRouteOptionUrl();
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleGetRouteOptionsResponse);
        }

        private void handleGetRouteOptionsResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            if (RestAPIResults.NoError == result && httpResponse.hasData()) {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleGetRouteOptionsResponse: " + buff);
                RouteOptionsResponse response = (RouteOptionsResponse)JsonUtil.toObject(buff, typeof(RouteOptionsResponse));
                if (response != null)
                {
                    mCallbacks.onRestGetRouteOptions(response);
                }
            }
        }

        /// <summary>
        /// POSTs the security key and the chosen site path id; on success the handler refetches the
        /// network tool server and reports the stored id.
        /// </summary>
        public void SetRouteSelectedOption(string _sitePathId)
        {
            this.sitePathId = _sitePathId;
            Uri url = mUris.getRouteOptionUrl();
            HttpRequest request = new HttpPost(url);
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("securityKey", mUris.mSecureKey);
            data.Add("sitePathId", _sitePathId);

            string body = JsonUtil.toJson(data);
            request.setData(body);
            HttpConnector.postExecute(request, handleSetRouteSelectedOptionResponse);
        }

        private void handleSetRouteSelectedOptionResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            if (RestAPIResults.NoError == result )
            {
                GetNetToolServer();
                mCallbacks.onRestSetRouteSelectedOption(sitePathId);
            }
        }

        /// <summary>
        /// A DELETE on the route option URL resets the choice; on success the network tool server
        /// is refetched and an empty id is reported as the selection.
        /// </summary>
        public void SetDefaultRouteOption()
        {
            Uri url = mUris.getRouteOptionUrl();
            HttpRequest request = new HttpDelete(url);
            HttpConnector.postExecute(request, handleSetDefaultRouteOptionResponse);
        }

        private void handleSetDefaultRouteOptionResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            if (RestAPIResults.NoError == result)
            {
                GetNetToolServer();
                mCallbacks.onRestSetRouteSelectedOption("");
            }
        }

        /// <summary>
        /// Called after every server config answer and every route change; the handler reports the
        /// parsed server only on success with a body.
        /// </summary>
        public void GetNetToolServer()
        {
            Uri url = mUris.getNetToolServerUrl();
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleGetNetToolServerResponse);
        }

        private void handleGetNetToolServerResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleGetNetToolServerResponse: " + buff);
                NetToolServerResponse response =
                    (NetToolServerResponse)JsonUtil.toObject(buff, typeof(NetToolServerResponse));
                mCallbacks.onRestGetNetTestServer(response);
            }
        }

        /// <summary>
        /// POSTs the result text unchanged to the URL for the inspection type; the answer is only
        /// logged.
        /// </summary>
        public void reportInspectionResult(int type, string result)
        {
            Uri url = mUris.getInspectionReportURl(type);
            HttpRequest request = new HttpPost(url);
            request.setData(result);
            log.Info("<-- reportInspectionResult --> " + "type: " + type + ",msgBody: " + result);
            HttpConnector.postExecute(request, handleInspectionReportResponse);
        }

        private void handleInspectionReportResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleInspectionReportResponse res: " + result);
        }

        /// <summary>
        /// Downloads the contact archive through postExecuteForContentRecv; onResponse gets the raw
        /// response and onError is invoked before the error message is logged.
        /// </summary>
        public void GetContactZip(string version,string entId, Action<HttpResponse> onResponse, Action<Exception> onError) {

            Uri url = mUris.GetContactZipUrl(version, entId);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecuteForContentRecv(request, "", onResponse, (Exception exception) =>
            {
                // 错误处理
                onError.Invoke(exception);
                log.Error("GetContactZip err :" + exception.Message);
            });
        }
     
        /// <summary>
        /// Calls back only on success with a body; a parse exception is logged and reported as a
        /// null response with NoError.
        /// </summary>
        public void QueryContactOnline(string uris)
        {
            Uri url = mUris.GetQueryContactOnlineUrl(uris);
            HttpRequest request = new HttpGet(url);

            HttpConnector.postExecute(request, (HttpResponse resp) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(resp);
                log.Info("HandleQueryContactOnline res: " + result);
                if (RestAPIResults.NoError == result && resp.hasData())
                {
                    ContactOnlineResponse response = null;
                    try
                    {
                        string buff = Encoding.UTF8.GetString(resp.Data);
                        log.Info("QueryContactOnline buf: " + buff);
                        response = (ContactOnlineResponse)JsonUtil.toObject(buff, typeof(ContactOnlineResponse));
                    }
                    catch (Exception ex)
                    {
                        log.Error("QueryContactOnline ex: ", ex);
                    }
                    mCallbacks.onRestQueryContactOnline(response, result);
                }
            });
        }

        public void GetThirdPlatform()
        {
            Uri uri = mUris.getThirdPlatform();
            log.Info("RestAPI GetThirdPlatform:" + LogUtil.Base64Log(string.Format("{0}", uri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleThirdPlatform);
        }
        /// <summary>
        /// On success passes the body text to onRestThirdPlatformResult; otherwise logs the body,
        /// read as empty when there is no response, and reports null with the result.
        /// </summary>
        private void handleThirdPlatform(HttpResponse httpResponse) {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleThirdPlatform result: " + result);
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                mCallbacks.onRestThirdPlatformResult(buff, result);
            }
            else {
                string buff = Encoding.UTF8.GetString(httpResponse?.Data ?? new byte[0]);
                log.Info(string.Format("handleThirdPlatform response error:{0}", buff));
                mCallbacks.onRestThirdPlatformResult(null, result);
            }
        }

        /// <summary>
        /// Builds the third-party login body with this machine's serial, CPU and software version,
        /// plus a matching LoginRequest so Logout and later code see the third-party account; the
        /// model is the person id plus "Win", e.g. p01 gives "p01Win".
        /// </summary>
        public void restThirdLogin(string type, string code, string personid) {
            Uri uri = mUris.getThirdAuthLoginUrl(type);
            log.Info("RestAPI restThirdLogin:" + LogUtil.Base64Log(string.Format("{0}", uri)));

            ThirdRequest = new ThirdLoginRequest()
            {
                code = code,
                thirdPlatform = type,
                account = personid,
                deviceSn = SysInfoUtil.getSystemSerial(),//   设备序列号
                deviceType = (int)DeviceType.PC_CLIENT_ONLINE,//   终端类型（5：PC客户端）
                 cores = mCpuSpec.CPU_NumberOfCores,//    终端CPU核数
                freq = 0,//   终端频率
                cpu = mCpuSpec.CPU_Name,//   终端CPU名称
                deviceDisplayName = "",//    终端在通讯录中显示的名称
                deviceToken = "",//    苹果推送所需字段（苹果推送时的返回device-token）
                hardVersion = "",// 硬件版本
                model = personid + "Win",//xx+Win 客户端型号有平台加"Win"
                packageName = "zaldara",
                password = "",
                softVersion = VersionUtil.getSoftwareVersion()//Win PC 端内核版本
            };
            loginRequest = new LoginRequest()
            {
                account = ThirdRequest.account,
                deviceDisplayName = ThirdRequest.deviceDisplayName,
                deviceSn = ThirdRequest.deviceSn,
                deviceType = ThirdRequest.deviceType,
                model = ThirdRequest.model,
                password = ThirdRequest.password
            };


            mUris.model = ThirdRequest.model;
            string body = JsonUtil.toJson(ThirdRequest);
            HttpRequest request = new HttpPost(uri);
            request.setData(body);
            log.Info(string.Format("restThirdLogin  thirdPlatform:{0}", type));
            HttpConnector.postExecute(request, handleThirdLoginResponse);
        }
        /// <summary>
        /// On success maps ThirdLoginData into a LoginResponse kept in loginData, stores the
        /// session and fires the usual follow-ups; onRestLoginResult then receives the
        /// ThirdLoginResponse, not the mapped one. Missing data, a null parse or any exception
        /// turns the result into ServerError.
        /// </summary>
        private void handleThirdLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            ThirdLoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---login--- response:" + LogUtil.Base64Log(respData));
                    response = (ThirdLoginResponse)JsonUtil.toObject(respData, typeof(ThirdLoginResponse));

                    if (respData != null && response != null)
                    {
                        if (response.data != null)
                        {
                            ThirdLoginData data = response.data;
                            // serverUrl and kickedOutPrompt are not in the third-party data and
                            // are set to empty strings.
                            loginData = new LoginResponse()
                            {
                                frameRate = data.framerate,
                                userProfile = data.userProfile,
                                userDevice = data.userDevice,
                                id = data.userProfile.id,
                                indentity = data.indentity,
                                nemoNumber = data.nemoNumber,
                                resolution = data.resolution,
                                rxFrameRate = data.rxFramerate,
                                rxResolution = data.rxResolution,
                                userInEnterprise = data.userInEnterprise,
                                securityKey = data.securityKey,
                                serverUrl = "",
                                kickedOutPrompt = ""
                                ,
                                callUri = data.callUri
                            }; 
                            mUris.mSecureKey = response.data.securityKey;
                            mUris.userid = response.data.userProfile.id;
                            mProvision.deviceId = response.data.userDevice.id;
                            // enterpriseId is replaced only when the device carries one; otherwise
                            // the value from an earlier session stays in mUris.
                            if (!string.IsNullOrEmpty(response.data.userDevice.enterpriseId))
                            {
                                mUris.enterpriseId = response.data.userDevice.enterpriseId;
                            }
                            mUserProfile = response.data.userProfile;
                            if (mUserProfile != null)
                            {
                                mProvision.id = mUserProfile.id.ToString();
                                mProvision.uri = string.IsNullOrEmpty(data.callUri) ? startCallUri(mUserProfile.id.ToString(), mProvision.deviceType) : data.callUri;
                            }
                            mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                            GetBaseInfo();
                            checkContactVersion();
                            getServerConfig();
                            GetMultiConfig(loginData.indentity);
                            getDeviceConfig();
                            getDeviceList();
                            getCloudMeetingList();
                            SetDisplayName(response.data?.userProfile?.displayName);
                            // This is the only login path that passes true as the last flag of
                            // onRestUserProfileChanged.
                            mCallbacks.onRestUserProfileChanged(response.data.userProfile, response.data.userInEnterprise, response.data.userDevice, response.data.securityKey,false,true);
                        }
                        else
                        {
                            result = RestAPIResults.ServerError;
                        }
                    }
                    else
                    {
                        result = RestAPIResults.ServerError;
                        log.Info("handleThirdLoginResponse convert response error");
                    }
                }
                catch (Exception ex)
                {
                    log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }
            mCallbacks.onRestLoginResult(response, result);
        }

        /// <summary>
        /// POSTs with no body, the share code being in the URL; the parsed answer or null is
        /// reported with the result.
        /// </summary>
        public void restGetShareCodeInfo(string number) {
            Uri uri = mUris.GetShareCodeUrlInfoUrl(number);
            log.Info("RestAPI restGetShareCodeInfo:  "+LogUtil.Base64Log(string.Format("{0}", uri)));
            HttpPost request = new HttpPost(uri);
            HttpConnector.postExecute(request, (HttpResponse httpResponse) => {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);
                log.Info("handleGetShareCodeInfo result: " + result);
                if (RestAPIResults.NoError == result && httpResponse.hasData()) {
                    ShareCodeVO vo = null;
                    string buff = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("restGetShareCodeInfo buf: "+LogUtil.Base64Log(buff));
                    vo = (ShareCodeVO)JsonUtil.toObject(buff, typeof(ShareCodeVO));
                    mCallbacks.onRestShareCodeInfo(vo, result);
                }
                else {
                    mCallbacks.onRestShareCodeInfo(null, result);
                }
            });
        }

        public void GetCallHistory()
        {
            Uri uri = mUris.GetCallhistoryEx();
            log.Info(string.Format("GetCallHistory:{0}",LogUtil.Base64Log(uri.AbsoluteUri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleRestHistory);
        }

        /// <summary>
        /// Calls back only on success with a body, passing the raw text; failures are only logged.
        /// </summary>
        private void handleRestHistory(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleRestHistory result: " + result);
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                mCallbacks.onRestCallHistoryResult(buff, result);
            }
        }

        public void GetVodFolderListinfo()
        {
            Uri uri = mUris.GetVodFolderList();
            log.Info("RestAPI GetVodFolderListinfo:"+ LogUtil.Base64Log(string.Format("{0}", uri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleVodFolderInfo);
        }

        /// <summary>
        /// Calls back only on success with a body, passing the raw text; failures are only logged.
        /// </summary>
        private void handleVodFolderInfo(HttpResponse httpResponse) {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleVodFolderList result: " + result);
            if (RestAPIResults.NoError == result && httpResponse.hasData()) {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                mCallbacks.onRestVodFolderInfoResult(buff, result);
            }
        }

        public void GetLoginQRInfo()
        {
            Uri uri = mUris.GetLoginQRInfo();
            log.Info("RestAPI GetLoginQRInfo:" + LogUtil.Base64Log(string.Format("{0}", uri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleLoginQRInfo);
        }
        /// <summary>
        /// Stores the QR token in mUris.QRloginToken, where PrepareQRLoginRequest reads it when it
        /// first builds the QR login request.
        /// </summary>
        private void handleLoginQRInfo(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleLoginQRInfo result: " + result);
            LoginQRInfo response = null;
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleLoginQRInfo buf: " + LogUtil.Base64Log(buff));
                response = (LoginQRInfo)JsonUtil.toObject(buff, typeof(LoginQRInfo));
                if (response != null)
                {
                    mUris.QRloginToken = response.token;
                  }
            }
            mCallbacks.onRestLoginQRinfo(response, result);
        }

        public void GetLoginQRcodeStatus() {
            Uri uri = mUris.GetLoginQRcodeStatus();
            log.Info("RestAPI GetLoginQRcodeStatus:" + LogUtil.Base64Log(string.Format("{0}", uri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleLoginQRCodeStatus);
        }
        /// <summary>
        /// Always reports to onRestLoginQRCodeStatus, with null unless the request succeeded with a
        /// body.
        /// </summary>
        private void handleLoginQRCodeStatus(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleLoginQRCodeStatus result: " + result);
            LoginQRstatus response = null;
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleLoginQRCodeStatus buf: " + buff);
                response = (LoginQRstatus)JsonUtil.toObject(buff, typeof(LoginQRstatus));
             }
            mCallbacks.onRestLoginQRCodeStatus(response, result);
        }
        /// <summary>
        /// Makes sure both the shared login request and the QR request exist, then sets the model
        /// to the serial plus "Win", e.g. serial ABC gives "ABCWin". The request is sent only when
        /// no security key is held; with a key already set it is only logged.
        /// </summary>
        public void QRlogin()
        {
            PrepareLoginRequest();
            loginRequest.deviceDisplayName = string.Empty;
            PrepareQRLoginRequest();
          
            qrLoginRequest.model = qrLoginRequest.deviceSn + "Win";

            mUris.model = qrLoginRequest.model;

            string body = JsonUtil.toJson(qrLoginRequest);
            Uri uri = mUris.getQRLogin();
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            log.Info(string.Format("normal QRlogin model:{0}", qrLoginRequest.model));
                if (string.IsNullOrEmpty(mUris.mSecureKey))
                {
                    HttpConnector.postExecute(request, handleQRLoginResponse);
                }
                else
                {
                    log.Warn("QRlogin mSecureKey is not NULL");
                }
        }
        /// <summary>
        /// Calls OnRestQRloginSuccessful before parsing, so it fires even when the answer then
        /// fails to parse. On success it stores the session, derives the account from the profile's
        /// phone number and fires the usual follow-ups; onRestLoginResult runs in every case.
        /// </summary>
        private void handleQRLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                mCallbacks.OnRestQRloginSuccessful();
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---handleQRLoginResponse--- response:" + LogUtil.Base64Log(respData));
                    response = (LoginResponse)JsonUtil.toObject(respData, typeof(LoginResponse));
                    loginData = response;
                    mUris.mSecureKey = response.securityKey;
                    mUris.userid = response.userProfile.id;
                    mProvision.deviceId = response.userDevice.id;
                    if (!string.IsNullOrEmpty(response.userDevice.enterpriseId))
                    {
                        mUris.enterpriseId = response.userDevice.enterpriseId;
                    }
                    mUserProfile = response.userProfile;
                    if (mUserProfile != null)
                    {
                        mProvision.id = mUserProfile.id.ToString();
                        mProvision.uri = string.IsNullOrEmpty(response.callUri) ? startCallUri(mUserProfile.id.ToString(), mProvision.deviceType) : response.callUri;
                        log.Info(string.Format("mUserProfile.cellPhone: {0}", mUserProfile?.cellPhone));
                        // Strips every "+digits-" country prefix, e.g. "+44-7000000000" becomes
                        // "7000000000"; a null phone gives an empty account and an account model
                        // of just "Win".
                        string acountnumber = Regex.Replace(mUserProfile.cellPhone ?? string.Empty, @"\+[0-9]{1,}-","");
                     
                        loginRequest.account = acountnumber;
                        loginRequest.model = acountnumber + "Win";
                        mUris.model = loginRequest.model;

                    }
                    mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                    GetBaseInfo();
                    checkContactVersion();
                    getServerConfig();
                    GetMultiConfig(response?.indentity);
                    getDeviceConfig();
                    getDeviceList();
                    getCloudMeetingList();
                    SetDisplayName(response?.userProfile?.displayName);
                    mCallbacks.onRestUserProfileChanged(response.userProfile, response.userInEnterprise, response.userDevice, response.securityKey, response.admin,false);
                }
                catch (Exception ex)
                {
                    log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }
            mCallbacks.onRestLoginResult(response, result);
        }

        /// <summary>
        /// Builds the QR request only once; its token is read from mUris.QRloginToken at that
        /// moment, and a later GetLoginQRInfo does not change it until handleLogoutResponse clears
        /// the request.
        /// </summary>
        private void PrepareQRLoginRequest()
        {
            if (qrLoginRequest != null) return;
            lock (this)
            {
                qrLoginRequest = new QrCodeLoginRequest();
                qrLoginRequest.deviceSn = SysInfoUtil.getSystemSerial();
                qrLoginRequest.token = mUris.QRloginToken;
                qrLoginRequest.deviceDisplayName = string.Empty;
                qrLoginRequest.deviceType = (int)DeviceType.PC_CLIENT_ONLINE;
                qrLoginRequest.model = "";
                qrLoginRequest.softVersion = VersionUtil.getSoftwareVersion();
                qrLoginRequest.hardVersion = "";
                qrLoginRequest.packageName = "";
                qrLoginRequest.cpu = mCpuSpec.CPU_Name;
                qrLoginRequest.cores = mCpuSpec.CPU_NumberOfCores;
            }
        }

        /// <summary>
        /// Keeps the tickets for a possible refresh, then POSTs the access token, account, device
        /// id and user id to the check URL.
        /// </summary>
        public void CheckAutoScanLogin(ScanLoginTickets ticket)
        {
            tickets = ticket;
            var checkTokenRequest = new CheckTokenRequest()
            {
                accessToken = ticket.accessToken,
                account = ticket.account,
                userDeviceId = ticket.userDeviceId,
                userId = ticket.userId
            };
            string body = JsonUtil.toJson(checkTokenRequest);
            Uri uri = mUris.getQRAutoLogincheck();
            HttpRequest request = new HttpPost(uri);
            request.setData(body);
            log.Info("<-- CheckAutoScanLogin --> userId: " + ticket.userId);
            HttpConnector.postExecute(request, handleAutoScanlogin);
        }



        /// <summary>
        /// A successful check is handled like the QR login: OnRestQRloginSuccessful first, then
        /// session storage, account from phone number and the follow-ups. An invalid_token answer
        /// starts a refresh with the stored tickets and returns without calling onRestLoginResult;
        /// every other outcome ends with onRestLoginResult.
        /// </summary>
        private void handleAutoScanlogin (HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                mCallbacks.OnRestQRloginSuccessful();
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---handleAutoScanlogin--- response:" + LogUtil.Base64Log(respData));
                    response = (LoginResponse)JsonUtil.toObject(respData, typeof(LoginResponse));
                    loginData = response;
                    mUris.mSecureKey = response.securityKey;
                    mUris.userid = response.userProfile.id;
                    mProvision.deviceId = response.userDevice.id;
                    if (!string.IsNullOrEmpty(response.userDevice.enterpriseId))
                    {
                        mUris.enterpriseId = response.userDevice.enterpriseId;
                    }
                    mUserProfile = response.userProfile;
                    if (mUserProfile != null)
                    {
                        mProvision.id = mUserProfile.id.ToString();
                        mProvision.uri = string.IsNullOrEmpty(response.callUri) ? startCallUri(mUserProfile.id.ToString(), mProvision.deviceType) : response.callUri;
                        log.Info("mUserProfile.cellPhone: " + LogUtil.Base64Log(string.Format("{0}", mUserProfile?.cellPhone)));
                        string acountnumber = Regex.Replace(mUserProfile.cellPhone ?? string.Empty, @"\+[0-9]{1,}-", "");
                        // Scan logins may come without an earlier password or QR login, so the
                        // shared request is created here if missing.
                        if (loginRequest == null)
                        {
                            PrepareLoginRequest();
                        }
                        loginRequest.account = acountnumber;
                        loginRequest.model = acountnumber + "Win";
                        mUris.model = loginRequest.model;

                    }
                    mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                    GetBaseInfo();
                    checkContactVersion();
                    getServerConfig();
                    GetMultiConfig(response?.indentity);
                    getDeviceConfig();
                    getDeviceList();
                    getCloudMeetingList();
            
                    SetDisplayName(response?.userProfile?.displayName);
                    mCallbacks.onRestUserProfileChanged(response.userProfile, response.userInEnterprise, response.userDevice, response.securityKey, response.admin,false);

                }
                catch (Exception ex)
                {
                    log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }
            else
            {
                if(result == RestAPIResults.invalid_token)
                {
                    if (tickets != null)
                    {
                        var refreshTokenRequest = new RefreshTokenRequest
                        {
                            refreshToken = tickets.refreshToken,
                            account = tickets.account,
                            userDeviceId = tickets.userDeviceId,
                            userId = tickets.userId
                        };
                        string body = JsonUtil.toJson(refreshTokenRequest);
                        Uri uri = mUris.getQRAutoRefreshToken();
                        HttpRequest request = new HttpPost(uri);
                        request.setData(body);
                        log.Info("<-- getQRAutoRefreshToken --> userId: " + tickets.userId);
                        HttpConnector.postExecute(request, handleQRAutoRefreshToken);
                    }
                    else
                    {
                        log.Error("The tickets is null");
                    }
                    return;
                }
                else
                {
                    log.Error(string.Format("handleAutoScanlogin error:{0}", JsonUtil.toJson(httpResponse)));
                }
            }

            mCallbacks.onRestLoginResult(response, result);
        }
        /// <summary>
        /// On success parses new tickets and starts another CheckAutoScanLogin with them, which
        /// also stores them; onRestQRAutoLoginRefreshToken is then called with the tickets, or null
        /// and the error when the refresh failed.
        /// </summary>
        private void handleQRAutoRefreshToken(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            ScanLoginTickets tickets = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("<-- handleQRAutoRefreshToken --> received");
                    tickets = (ScanLoginTickets)JsonUtil.toObject(respData, typeof(ScanLoginTickets));
                    if (tickets != null)
                    {
                        CheckAutoScanLogin(tickets);
                    }
                   
                }
                catch (Exception ex)
                {
                    log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }

            mCallbacks.onRestQRAutoLoginRefreshToken(tickets, result);
        }

        public void getmeetingSchduler(double startime)
        {
            Uri uri = mUris.GetMeetingScheduler(startime);
            log.Info("RestAPI getmeetingSchduler:"+ LogUtil.Base64Log(string.Format("{0}", uri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetmeetingSchduler);
        }

        /// <summary>
        /// Always reports to onRestSchedule, with null when the request failed, the body was empty
        /// or the JSON did not parse.
        /// </summary>
        private void handleGetmeetingSchduler(HttpResponse httpResponse) {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetmeetingSchduler result: " + result);
            ScheduleResponse response = null;
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleGetmeetingSchduler buf: " + buff);
                response = (ScheduleResponse)JsonUtil.toObject(buff, typeof(ScheduleResponse));
                if (response == null)
                {
                    log.Error("handleGetmeetingSchduler,Convert Json Error");
                }
            }
            mCallbacks.onRestSchedule(response, result);
        }

        #region Org 获取企业信息
        /// <summary>
        /// 获取域名企业信息接口
        /// </summary>
        public void getEnterpriseInfo()
        {
            log.Info("<-- getEnterpriseInfo -->");
            Uri url = mUris.getInqEnterpriseUrl();
            HttpGet request = new HttpGet(url);
            HttpConnector.postExecute(request, handleEnterpriseInfoResponse);
        }

        /// <summary>
        /// Always reports to onRestEnterpriseInfo, with null when the request failed, the body was
        /// empty or the JSON did not parse.
        /// </summary>
        private void handleEnterpriseInfoResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEnterpriseInfoResponse result: " + result);
            EnterpriseInfo response = null;
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                string buff = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleEnterpriseInfoResponse buf: " + buff);
                response = (EnterpriseInfo)JsonUtil.toObject(buff, typeof(EnterpriseInfo));
                if (response == null)
                {
                    log.Error("handleEnterpriseInfoResponse,Convert Json Error");
                }
            }

            mCallbacks.onRestEnterpriseInfo(response, result);
        }
        #endregion
        #region FaceDetect人脸检测

        /// <summary>
        /// Looks up the enterprise domain for an e-mail address or domain; the handler passes the
        /// raw body text on success.
        /// </summary>
        public void GetLdapEnterpriseDomain(string emailOrDomain)
        {
            Uri uri = mUris.getLdapDomainUrl(emailOrDomain);
            log.Info("<--GetLdapEnterpriseDomain  uri:" + LogUtil.Base64Log(string.Format("{0}--> ", uri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleEnterpriseDomainResponse);
        }

        /// <summary>
        /// The body is decoded before the check, as empty text when there is no response, so it can
        /// be logged on failure; only success with a body passes it to the callback.
        /// </summary>
        private void handleEnterpriseDomainResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info(string.Format("handleEnterpriseDomainResponse result:{0}", result));
            var buff = Encoding.UTF8.GetString(httpResponse?.Data ?? new byte[0]);
            if (RestAPIResults.NoError == result && httpResponse.hasData())
            {
                
                mCallbacks.onEnterpriseDomainResponse(buff, result);
            }
            else
            {
                log.Info(string.Format("handleEnterpriseDomainResponse response error:{0}", buff));
                mCallbacks.onEnterpriseDomainResponse(null, result);
            }
        }
        /// <summary>
        /// Calls back with the raw body only on success with a body; other outcomes are only
        /// logged.
        /// </summary>
        public void GetEntFaceDetectAbility(string entId)
        {
            Uri uri = mUris.GetEntFaceDetectAbilityUrlEx(entId);
            log.Info("<--GetEntFaceDetectAbility-->   url : "+ LogUtil.Base64Log(string.Format("{0}", uri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, (HttpResponse response) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(response);
                log.Info(string.Format("handleGetEntFaceDetectAbility result:{0}", result));
                if (RestAPIResults.NoError == result && response.hasData())
                {
                    string buff = Encoding.UTF8.GetString(response.Data);
                    log.Info("GetEntFaceDetectAbility buf:"+LogUtil.Base64Log(string.Format("{0}", buff)));
                    mCallbacks.onRestFaceDetectAbility(buff, result);
                }
            });
        }

        #endregion

        #region LoginAssistant
        /// <summary>
        /// Assistant login with the same shape as Login: a cached response is handed to
        /// postRunAction, the zone server address triggers a domain lookup typed PC_ASSISTANT, and
        /// otherwise LoginAssistantAction runs at once.
        /// </summary>
        public void LoginAssistant(string username, string password, LoginAssistantResponse response)
        {
            if (response != null)
            {
                HttpConnector.postRunAction(() => { handleLoginAssistantSuccessResponse(response); });
                return;
            }

            if (mUris.mDomainServer == GlobalDefs.TorreRaZoneServerAddress)
            {
                var paramMap = new Dictionary<string, object>();
                paramMap.Add("Type", WinDeviceType.PC_ASSISTANT);
                paramMap.Add("Account", username);
                GetZoneDomain(() => { LoginAssistantAction(username, password); }, paramMap);
            }
            else
            {
                LoginAssistantAction(username, password);
            }
        }

        private void LoginAssistantAction(string username, string password)
        {
            // Sets only user name and password on the shared assistant request, so any token left
            // by LoginAssistantQR stays in the body.
            loginAssistantRequest.userName = username;
            loginAssistantRequest.password = password;
            string body = JsonUtil.toJson(loginAssistantRequest);
            Uri uri = mUris.getLogin();
            HttpRequest request = new HttpPut(uri);
            request.Method = HttpRequest.METHOD_PUT;
            request.setData(body);
            HttpConnector.postExecute(request, handleLoginAssistantResponse);
        }

        /// <summary>
        /// A null response is reported as ServerError before the status mapping. The body is logged
        /// in full; on success it is parsed and the session is stored before
        /// onRestLoginAssistantResult, otherwise the body is parsed as ErrorResponse and passed
        /// with the mapped result.
        /// </summary>
        private void handleLoginAssistantResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestLoginAssistantResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            string respData = Encoding.UTF8.GetString(httpResponse.Data);
            log.Info("---login--- response:" + respData);
            if (result == RestAPIResults.NoError)
            {
                LoginAssistantResponse response = null;
                try
                {
                    response = (LoginAssistantResponse)JsonUtil.toObject(respData, typeof(LoginAssistantResponse));

                    handleLoginAssistantSuccessResponse(response);
                }
                catch (Exception ex)
                {
                    log.Info("handleLoginAssistantResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }

                mCallbacks.onRestLoginAssistantResult(response, result);
            }
            else
            {
                ErrorResponse response = null;
                try
                {
                    response = (ErrorResponse)JsonUtil.toObject(respData, typeof(ErrorResponse));
                }
                catch (Exception ex)
                {
                    log.Info("handleLoginAssistantResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
                mCallbacks.onRestLoginAssistantResult(response, result);
            }
        }

        /// <summary>
        /// Stores only the security key and user id, then fetches the server config and cloud
        /// meetings; the provision and profile are left unchanged.
        /// </summary>
        private void handleLoginAssistantSuccessResponse(LoginAssistantResponse response)
        {
            mUris.mSecureKey = response.securityKey;
            mUris.userid = response.userId;
            getServerConfig();
            getCloudMeetingList();
        }

        /// <summary>
        /// Sets the token on the shared assistant request, whose user name and password keep the
        /// values from any earlier LoginAssistantAction, and sends it to the education QR login
        /// URL.
        /// </summary>
        public void LoginAssistantQR(string token)
        {
            loginAssistantRequest.token = token;
            string body = JsonUtil.toJson(loginAssistantRequest);
            Uri uri = mUris.getEduQRLoginUrl();
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            HttpConnector.postExecute(request, handleQRLoginAssistantResponse);
        }

        /// <summary>
        /// Same structure as handleLoginAssistantResponse, but the body is logged through
        /// LogUtil.Base64Log and the session is stored inline.
        /// </summary>
        private void handleQRLoginAssistantResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestQRLoginAssistantResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            string respData = Encoding.UTF8.GetString(httpResponse.Data);
            log.Info("---qrLoginAssistant--- response:" + LogUtil.Base64Log(respData));
            if (result == RestAPIResults.NoError)
            {
                LoginAssistantResponse response = null;
                try
                {
                    response = (LoginAssistantResponse)JsonUtil.toObject(respData, typeof(LoginAssistantResponse));
                    mUris.mSecureKey = response.securityKey;
                    mUris.userid = response.userId;
                    getServerConfig();
                    getCloudMeetingList();
                }
                catch (Exception ex)
                {
                    log.Info("handleQRLoginAssistantResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }

                mCallbacks.onRestQRLoginAssistantResult(response, result);
            }
            else
            {
                ErrorResponse response = null;
                try
                {
                    response = (ErrorResponse)JsonUtil.toObject(respData, typeof(ErrorResponse));
                }
                catch (Exception ex)
                {
                    log.Info("handleQRLoginAssistantResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
                mCallbacks.onRestQRLoginAssistantResult(response, result);
            }
        }

        /// <summary>
        /// All inputs go into the URL; the answer is a JSON list of ClassItem.
        /// </summary>
        public void GetEduClasses(long userId, string securityKey, DateTime desDt, string devUri)
        {
            Uri url = mUris.getEduClsUrl(userId, securityKey, desDt, devUri);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleEduClassesResponse);
        }

        /// <summary>
        /// Like the other education handlers, it checks for a null response itself and reports
        /// ServerError, where GetRestResponseStatusCode alone would give NoResponse; a parse
        /// exception also becomes ServerError.
        /// </summary>
        private void handleEduClassesResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestGetEduClassesResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            List<ClassItem> response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---get edu classes--- response:" + respData);
                    response = (List<ClassItem>)JsonUtil.toObject(respData, typeof(List<ClassItem>));
                }
                catch (Exception ex)
                {
                    log.Info("handleEduClassesResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }
            
            mCallbacks.onRestGetEduClassesResult(response, result);
        }

        public void GetEduRole(string securityKey, string classConfId, string devUri)
        {
            Uri url = mUris.getEduRoleUrl(securityKey, classConfId, devUri);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleEduRoleResponse);
        }

        /// <summary>
        /// A null response reports ServerError; otherwise the parsed role, or null when the request
        /// failed, goes out with the result.
        /// </summary>
        private void handleEduRoleResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestGetEduRoleResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            EduRoleResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---get edu role--- response:" + respData);
                    response = (EduRoleResponse)JsonUtil.toObject(respData, typeof(EduRoleResponse));
                }
                catch (Exception ex)
                {
                    log.Info("handleEduRoleResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }
            
            mCallbacks.onRestGetEduRoleResult(response, result);            
        }

        public void GetHYCloudRoomNo(string securityKey, string courseId)
        {
            Uri url = mUris.getEduHYCloudRoomNoUrl(securityKey, courseId);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleEduHYCloudRoomNoResponse);
        }

        /// <summary>
        /// A null response reports ServerError; otherwise the parsed room number answer, or null
        /// when the request failed, goes out with the result.
        /// </summary>
        private void handleEduHYCloudRoomNoResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestGetEduHYCloudRoomNoResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            EduHYCloudRoomNoResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---get edu HYCloudRoomNoResponse--- response:" + respData);
                    response = (EduHYCloudRoomNoResponse)JsonUtil.toObject(respData, typeof(EduHYCloudRoomNoResponse));
                }
                catch (Exception ex)
                {
                    log.Info("handleEduHYCloudRoomNoResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }

            mCallbacks.onRestGetEduHYCloudRoomNoResult(response, result);
        }

        public void GetDeviceIpByDN(string deviceNum)
        {
            Uri url = mUris.getEduDeviceIpByDNUrl(deviceNum);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleEduDeviceIpByDNResponse);
        }

        /// <summary>
        /// A null response reports ServerError; otherwise the parsed device address answer, or null
        /// when the request failed, goes out with the result.
        /// </summary>
        private void handleEduDeviceIpByDNResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestGetEduDeviceIpByDNResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            EduDeviceIpByDNResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                string respData = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---get edu DeviceIpByDNResponse--- response:" + respData);
                    response = (EduDeviceIpByDNResponse)JsonUtil.toObject(respData, typeof(EduDeviceIpByDNResponse));
                }
                catch (Exception ex)
                {
                    log.Info("handleEduDeviceIpByDNResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }

            mCallbacks.onRestGetEduDeviceIpByDNResult(response, result);
        }

        public void ClearHands(string securityKey, string classConfId, string meetingId)
        {
            Uri url = mUris.getEduClearHands(securityKey, classConfId, meetingId);
            HttpRequest request = new HttpPut(url);
            HttpConnector.postExecute(request, handleEduClearHandResponse);
        }

        /// <summary>
        /// Only the result is reported; the callback's data argument is always null.
        /// </summary>
        private void handleEduClearHandResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestClearHandsResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            mCallbacks.onRestClearHandsResult(null, result);
        }

        /// <summary>
        /// The password is POSTed as the raw body, not wrapped in JSON.
        /// </summary>
        public void Verify(string securityKey, string classConfId, string liveVideoId, string password)
        {
            string body = password;
            Uri url = mUris.getEduVerifyUrl(securityKey, classConfId, liveVideoId);
            HttpRequest request = new HttpPost(url);
            request.setData(body);
            HttpConnector.postExecute(request, handleVerifyResponse);
        }

        /// <summary>
        /// A parsed VerifyResponse is reported only when the request succeeded and the body is
        /// non-empty; every other case reports null with the mapped result.
        /// </summary>
        private void handleVerifyResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestVerifyResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            string respData = Encoding.UTF8.GetString(httpResponse.Data);
            log.Info("---verify--- response:" + LogUtil.Base64Log(respData));
            if (result == RestAPIResults.NoError && !string.IsNullOrEmpty(respData))
            {
                VerifyResponse response = new VerifyResponse();
                try
                {
                    response = (VerifyResponse)JsonUtil.toObject(respData, typeof(VerifyResponse));

                }
                catch (Exception ex)
                {
                    log.Info("handleVerifyResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
                mCallbacks.onRestVerifyResult(response, result);
            }
            else
            {
                ErrorResponse response = null;
                mCallbacks.onRestVerifyResult(response, result);
            }
        }

        public void EduBindSdkAccount(string securityKey, string sdkAccount, string userId)
        {
            Uri uri = mUris.getEduBindSdkAccountUrl(securityKey, sdkAccount, userId);
            HttpRequest request = new HttpPost(uri);
            HttpConnector.postExecute(request, handleEduBindSdkAccountResponse);
        }

        /// <summary>
        /// Only the result is reported; a null response becomes ServerError.
        /// </summary>
        private void handleEduBindSdkAccountResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestEduBindSdkAccountResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            mCallbacks.onRestEduBindSdkAccountResult(null, result);
        }

        /// <summary>
        /// PUTs enterprise id, display name, external user id and device type as EduSdkLoginParam.
        /// </summary>
        public void sdkEduLogin(string enterpriseId, string disPlayName, string externalUserId, int deviceType)
        {
            log.Info(string.Format("---sdkEduLogin--- {0}, {1}, {2}", enterpriseId, disPlayName, externalUserId));
            Uri url = mUris.getEduSdkLoginUrl();
            HttpRequest request = new HttpPut(url);

            EduSdkLoginParam param = new EduSdkLoginParam();
            param.enterpriseId = enterpriseId;
            param.disPlayName = disPlayName;
            param.externalUserId = externalUserId;
            param.deviceType = deviceType;
            request.setData(JsonUtil.toJson(param));
            HttpConnector.postExecute(request, handleEduSdkLoginResponse);
        }

        /// <summary>
        /// Unlike the other login handlers it leaves the security key, user id, device id and
        /// loginData untouched and fires no follow-up requests; it only fills the provision's id,
        /// uri, display name and software version and the shared request's account and model.
        /// </summary>
        private void handleEduSdkLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEduSdkLoginResponse res: " + result);

            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                try
                {
                    string respData = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---sdkEduLogin--- response:" + LogUtil.Base64Log(respData));

                    response = (LoginResponse)JsonUtil.toObject(respData, typeof(LoginResponse));

                    mUserProfile = response.userProfile;
                    if (mUserProfile != null)
                    {
                        mProvision.id = mUserProfile.id.ToString();
                        mProvision.uri = string.IsNullOrEmpty(response.callUri) ? startCallUri(mUserProfile.id.ToString(), mProvision.deviceType) : response.callUri;
                        log.Info("mUserProfile.cellPhone: " + LogUtil.Base64Log(string.Format("{0}", mUserProfile?.cellPhone)));
                        string acountnumber = Regex.Replace(mUserProfile.cellPhone ?? string.Empty, @"\+[0-9]{1,}-", "");
                        if (loginRequest == null)
                        {
                            PrepareLoginRequest();
                        }

                        loginRequest.account = acountnumber;
                        loginRequest.model = acountnumber + "Win";

                        mUris.model = loginRequest.model;
                    }
                    mProvision.displayName = response.userDevice?.displayName;
                    mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                }
                catch (Exception ex)
                {
                    log.Info("handleEduSdkLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }

            mCallbacks.onRestEduSdkLoginResult(response, result);
        }

        /// <summary>
        /// The live is created from URL parameters only; the parsed LiveInfoResponse, or null on
        /// failure, goes to onRestEduCreateLiveResult.
        /// </summary>
        public void EduCreateLive(string securityKey, string courseItemId, string cloudConfNo)
        {
            log.Info(string.Format("---EduCreateLive--- {0}, {1}", courseItemId, cloudConfNo));
            Uri url = mUris.getEduCreateLiveUrl(securityKey, courseItemId, cloudConfNo);
            HttpRequest request = new HttpPost(url);
            HttpConnector.postExecute(request, handleEduCreateLiveResponse);
        }

        private void handleEduCreateLiveResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEduCreateLiveResponse res: " + result);

            LiveInfoResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                try
                {
                    string respData = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---EduCreateLive--- response:" + LogUtil.Base64Log(respData));

                    response = (LiveInfoResponse)JsonUtil.toObject(respData, typeof(LiveInfoResponse));
                }
                catch (Exception ex)
                {
                    log.Info("handleEduCreateLiveResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                    result = RestAPIResults.ServerError;
                }
            }

            mCallbacks.onRestEduCreateLiveResult(response, result);
        }

        /// <summary>
        /// isStart selects start or stop inside the URL; only the result is reported.
        /// </summary>
        public void EduLiveControl(string securityKey, string courseItemId, string cloudConfNo, bool isStart)
        {
            log.Info(string.Format("---EduLiveControl--- {0},{1}, {2}", courseItemId, cloudConfNo, isStart));
            Uri url = mUris.getEduLiveControlUrl(securityKey, courseItemId, cloudConfNo, isStart);
            HttpRequest request = new HttpPost(url);
            HttpConnector.postExecute(request, handleEduLiveControlResponse);
        }

        private void handleEduLiveControlResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEduLiveControlResponse res: " + result);

            mCallbacks.onRestEduLiveControlResult(null, result);
        }

        /// <summary>
        /// Sends the phone and this machine's serial, like getVerficationCode, to the anonymous
        /// verification code URL; only the result is reported.
        /// </summary>
        public void restGetAnonymousVerficationCode(string cellphone)
        {
            log.Info(string.Format("<--restGetAnonymousVerficationCode-->{0} ",cellphone));
            Uri uri = mUris.GetAnonymousVerficationCodeUrl();
            HttpRequest request = new HttpPost(uri);
            VerificationCodeProfile param = new VerificationCodeProfile();
            param.phone = cellphone;
            param.deviceSn = SysInfoUtil.getSystemSerial();
            string body = JsonUtil.toJson(param);
            request.setData(body);
            HttpConnector.postExecute(request, handleGetAnonymousVerficationCodeResponse);
        }

        private void handleGetAnonymousVerficationCodeResponse(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetAnonymousVerficationCodeResponse res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleGetAnonymousVerficationCodeResponse: buf: " + data);
            }

            mCallbacks.onGetAnonymousVerficationCodeResult(result);
        }

        /// <summary>
        /// Replaces phoneRequest with the phone as account. The code must parse as an int, e.g.
        /// "0123" gives 123; otherwise E_403_2034_VertifyCodeError is posted through postRunAction
        /// and nothing is sent. A code of "0000" parses to 0, which AnonymousRegisterAndLogin later
        /// treats as missing.
        /// </summary>
        public void restVerifyCodeLogin(string cellphone, string verifyCode, string displayname)
        {
            phoneRequest = new PhoneLoginRequest();
            phoneRequest.account = cellphone;

            int code;
            if (!int.TryParse(verifyCode, out code))
            {
                log.Error("restVerifyCodeLogin para error: verification code is not a number");
                HttpConnector.postRunAction(() => { mCallbacks.onRestLoginResult(null, RestAPIResults.E_403_2034_VertifyCodeError); });
                return;
            }

            phoneRequest.verificationCode = code;
            phoneRequest.deviceSn = SysInfoUtil.getSystemSerial();
            phoneRequest.deviceType = (int)DeviceType.PC_CLIENT_ONLINE;//   终端类型（5：PC客户端）
            phoneRequest.cores = mCpuSpec.CPU_NumberOfCores;//    终端CPU核数
            if (!displayname.Equals(""))
            {
                phoneRequest.deviceDisplayName = displayname;//    终端在通讯录中显示的名称
            }

            phoneRequest.model = "";//xx+Win 客户端型号有平台加"Win"
            phoneRequest.softVersion = VersionUtil.getSoftwareVersion();//Win PC 端内核版本
            phoneRequest.hardVersion = "";// 硬件版本
            phoneRequest.packageName = "";
            phoneRequest.cpu = mCpuSpec.CPU_Name;

               string body = JsonUtil.toJson(phoneRequest);
            Uri uri ;
            // A blank display name uses the regular phone code login URL; any other name uses the
            // anonymous variant, and a non-empty name also becomes the device display name.
            if (string.IsNullOrWhiteSpace(displayname))
            {
                uri = mUris.getPhoneVerifyCodeLogin();
            }
            else
            {
                uri = mUris.getAnomoPhoneVerifyCodeLogin();
            }
            HttpRequest request = new HttpPut(uri);
            request.setData(body);
            log.Info("restVerifyCodeLogin");
            HttpConnector.postExecute(request, handlePhoneVerifyCodeLogin);
        }


        // 处理匿名手机码登录的返回
        private void handlePhoneVerifyCodeLogin(HttpResponse httpResponse)
        {
            // On success LoginResponseProcess stores the session with the phone number as identity
            // and may downgrade the result to ServerError; onRestLoginResult is called either way.
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);

            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                LoginResponseProcess(httpResponse,ref result,ref response,phoneRequest.account);
                mCallbacks.onRestLoginResult(response, result);
            }
            else
            {
                mCallbacks.onRestLoginResult(response, result);
            }
        }

        /// <summary>
        /// Registers and logs in with the phone and code kept by restVerifyCodeLogin. When display
        /// name and password are both empty, the given anonymous name is used as display name.
        /// Without a usable phoneRequest it only logs and reports nothing.
        /// </summary>
        public void AnonymousRegisterAndLogin(string displayname, string pwd, string AnonymousName)
        {
            // Requires a phone account and a non-zero code, both left by restVerifyCodeLogin;
            // handleAnonymousRegisterAndLogin clears phoneRequest after a success, so a second
            // call fails this check.
            if (phoneRequest != null && !string.IsNullOrEmpty(phoneRequest.account) && phoneRequest.verificationCode != 0)
            {
                Uri uri = mUris.getRegisterAndLoginUrl();
                log.Info(string.Format("AnonymousRegisterAndLogin:url:{0}", uri.AbsoluteUri));
                HttpRequest request = new HttpPost(uri);
                if (string.IsNullOrEmpty(displayname) && string.IsNullOrEmpty(pwd))
                {
                    displayname = AnonymousName;
                }
                anonymousRegisterAndLoginRequest = new PhoneRegisterAndLoginRequest
                {
                    loginIdentifier = phoneRequest.account,
                    verificationCode = phoneRequest.verificationCode,
                    deviceSn = SysInfoUtil.getSystemSerial(),//设备序列号
                    deviceDisplayName = phoneRequest.deviceDisplayName,//终端在通讯录中显示的名称
                    password = pwd,
                    user = new PhoneRegisterAndLoginUser
                    {
                        cellPhone = phoneRequest.account,
                        displayName = displayname
                    },
                    registerSource = "anonymous",//ios, android，pc,anonymous客户端区分匿名
                    cores = phoneRequest.cores,//    终端CPU核数
                    cpu = phoneRequest.cpu,//   终端CPU名称
                    deviceToken = phoneRequest.deviceToken,//苹果推送所需字段（苹果推送时的返回device-token）
                    deviceType = phoneRequest.deviceType,//终端类型（5：PC客户端）
                    freq = phoneRequest.freq,//终端频率
                    hardVersion = phoneRequest.hardVersion,//硬件版本
                    hasActivityQualification = 0,
                    model = phoneRequest.model,//xx+Win 客户端型号有平台加"Win"
                    softVersion = phoneRequest.softVersion
                };
                string body = JsonUtil.toJson(anonymousRegisterAndLoginRequest);
                request.setData(body);
                log.Info("AnonymousRegisterAndLogin: request sent");
                HttpConnector.postExecute(request, handleAnonymousRegisterAndLogin);
            }
            else
            {
                if (phoneRequest == null)
                {
                    log.Info("AnonymousRegisterAndLogin error: phoneRequest == null");
                }
                else
                {
                    log.Info("AnonymousRegisterAndLogin error: phoneRequest is incomplete");
                }

            }

        }
        /// <summary>
        /// On success clears phoneRequest and stores the session with the registered phone as
        /// identity; onRestLoginResult is called in every case.
        /// </summary>
        private void handleAnonymousRegisterAndLogin(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info(string.Format("handleAnonymousRegisterAndLogin:--{0}", result));

            LoginResponse response = null;
            if (result == RestAPIResults.NoError)
            {
                phoneRequest = null;
                LoginResponseProcess(httpResponse,ref result,ref response,anonymousRegisterAndLoginRequest.loginIdentifier);
            }
            mCallbacks.onRestLoginResult(response, result);
        }
        /// <summary>
        /// Common session storage for the phone logins: forces the APPSDK URL device type to
        /// "&amp;deviceType=5", parses the answer, stores key, ids, enterprise id and profile,
        /// fires the follow-ups and enterprise info. Results go back through the ref parameters;
        /// any exception sets result to ServerError.
        /// </summary>
        private void LoginResponseProcess(HttpResponse httpResponse, ref RestAPIResults result, ref LoginResponse response,string account)
        {
            if (mUris.mDeviceType == WinDeviceType.APPSDK)
            {
                mUris.setUrlDeviceType("&deviceType=5");
            }

            string respData = Encoding.UTF8.GetString(httpResponse.Data);
            try
            {
                log.Info("---LoginResponseProcess--- response:" + LogUtil.Base64Log(respData));

                response = (LoginResponse)JsonUtil.toObject(respData, typeof(LoginResponse));
                response.indentity = account;
                loginData = response;
                mUris.mSecureKey = response.securityKey;
                mUris.userid = response.userProfile.id;
                mProvision.deviceId = response.userDevice.id;
                if (!string.IsNullOrEmpty(response.userDevice.enterpriseId))
                {
                    mUris.enterpriseId = response.userDevice.enterpriseId;
                }
                mUserProfile = response.userProfile;
                if (mUserProfile != null)
                {
                    mProvision.id = mUserProfile.id.ToString();
                    mProvision.uri = string.IsNullOrEmpty(response.callUri) ? startCallUri(mUserProfile.id.ToString(), mProvision.deviceType) : response.callUri;
                }
                mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                GetBaseInfo();
                checkContactVersion();
                getServerConfig();
                GetMultiConfig(response?.indentity);
                getDeviceConfig();
                getDeviceList();
                getCloudMeetingList();
                SetDisplayName(response?.userProfile?.displayName);
                mCallbacks.onRestUserProfileChanged(response.userProfile, response.userInEnterprise, response.userDevice, response.securityKey, response.admin,false);
                getEnterpriseInfo();
            }
            catch (Exception ex)
            {
                log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                result = RestAPIResults.ServerError;
            }
        }

        /// <summary>
        /// Passes straight through to AnonymousRegisterAndLogin with the same arguments.
        /// </summary>
        public void RestRegisterAndLoginSetInfo(string mAnonymousNewUserDisplayname, string mAnonymousNewUserPassword, string AnonymousName)
        {
            AnonymousRegisterAndLogin(mAnonymousNewUserDisplayname, mAnonymousNewUserPassword, AnonymousName);
        }

        #endregion

        #region Zone domain
        /// <summary>
        /// With the zone server address the domain lookup runs and then the action; otherwise the
        /// action is not run and onRestGetZoneDomain receives null with NoError.
        /// </summary>
        public void QueryZoneDomain(Action action, Dictionary<string, object> paramMap)
        {
            if(mUris.mDomainServer == GlobalDefs.TorreRaZoneServerAddress)
            {
                GetZoneDomain(action, paramMap);
            }
            else
            {
                mCallbacks.onRestGetZoneDomain(null ,RestAPIResults.NoError);
            }
        }

        /// <summary>
        /// Asks the zone server which domain serves the given device or account. On a domain answer
        /// it reports it, points mUris at it and only then runs the action; any other outcome
        /// reports ServerError to both the zone and the login callbacks, and the action never runs.
        /// </summary>
        private void GetZoneDomain(Action action, Dictionary<string, object> paramMap = null)
        {
            log.Info("<-- GetZoneDomain -->");
            // Type must be present; serial, account and machine code default to empty strings and
            // IsTouch to false when their keys are absent.
            Uri url = mUris.GetZoneDomainUrl(
                (WinDeviceType)paramMap["Type"],
                (string)(paramMap.ContainsKey("sn") ? paramMap["sn"] : ""), 
                (bool)(paramMap.ContainsKey("IsTouch") ? paramMap["IsTouch"] : false), 
                (string)(paramMap.ContainsKey("Account") ? paramMap["Account"] : ""), 
                (string)(paramMap.ContainsKey("machineCode") ? paramMap["machineCode"] : "")
                );

            log.Info("Url : " + LogUtil.Base64Log(string.Format("{0}", url.AbsoluteUri)));
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, (HttpResponse httpResponse) =>
            {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);
                var domain = string.Empty;
                log.Info("handleGetZoneDomain result:" + result);
                if (RestAPIResults.NoError == result && httpResponse.hasData())
                {
                    string buff = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("GetZoneDomain buf: " + LogUtil.Base64Log(buff));
                    if (!string.IsNullOrEmpty(buff))
                    {
                        // The body is read as a flat JSON object; only its "domain" value is used,
                        // e.g. {"domain":"d1"} gives "d1".
                        var dict = (Dictionary<string, string>)JsonUtil.toObject(buff, typeof(Dictionary<string, string>));
                        if (dict != null && dict.ContainsKey("domain"))
                            domain = dict["domain"];
                    }
                }

                if (!string.IsNullOrEmpty(domain) && result == RestAPIResults.NoError)
                {
                    mCallbacks.onRestGetZoneDomain(domain, result);
                    setDomainServerAddress(domain);
                    action?.Invoke();
                }
                else
                {
                    mCallbacks.onRestGetZoneDomain(null, RestAPIResults.ServerError);
                    mCallbacks.onRestLoginResult(null, RestAPIResults.ServerError);
                }
            });
        }
        #endregion

        /// <summary>
        /// Stores the session for password, token, auto-register and cached logins, then fires the
        /// follow-ups, including getCustomConfig which only this path requests, and enterprise
        /// info. An exception, for example from a missing userProfile or userDevice, turns the
        /// result into ServerError; onRestLoginResult is called last in every case.
        /// </summary>
        private void handleLoginSuccessResponse(LoginResponse response, RestAPIResults result)
        {

            // APPSDK sessions switch the URL device type to "&deviceType=5" before any follow-up
            // URL is built.
            if (mUris.mDeviceType == WinDeviceType.APPSDK)
            {
                mUris.setUrlDeviceType("&deviceType=5");
            }
            try
            {
                loginData = response;
                mUris.mSecureKey = response.securityKey;
                mUris.userid = response.userProfile.id;
                mProvision.deviceId = response.userDevice.id;
                if (!string.IsNullOrEmpty(response.userDevice.enterpriseId))
                {
                    mUris.enterpriseId = response.userDevice.enterpriseId;
                }
                mUserProfile = response.userProfile;
                if (mUserProfile != null)
                {
                    mProvision.id = mUserProfile.id.ToString();
                    mProvision.uri = string.IsNullOrEmpty(response.callUri) ? startCallUri(mUserProfile.id.ToString(), mProvision.deviceType) : response.callUri;
                }
                mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                GetBaseInfo();
                checkContactVersion();
                getServerConfig();
                getCustomConfig();
                GetMultiConfig(response?.indentity);
                getDeviceConfig();
                getDeviceList();
                getCloudMeetingList();
                SetDisplayName(response?.userProfile?.displayName);
                mCallbacks.onRestUserProfileChanged(response.userProfile, response.userInEnterprise, response.userDevice, response.securityKey, response.admin,false);
                getEnterpriseInfo();
            }
            catch (Exception ex)
            {
                log.Info("handleLoginResponse, JsonUtil.toObject exception:" + ex.StackTrace);
                result = RestAPIResults.ServerError;
            }

            mCallbacks.onRestLoginResult(response, result);
        }

        public void EndMeeting(string meetingId, string callUri,string conferenceNo)
        {
            log.Info(string.Format("endMeeting rest:meetingId:{0}, callUri:{1}, conferenceNo:{2}",meetingId,callUri,conferenceNo));
            Uri url = mUris.GetEndMeetingUrl(meetingId, callUri, conferenceNo);
            HttpRequest request = new HttpPost(url);
            HttpConnector.postExecute(request, HandleEndMeetingResponse);
        }

        /// <summary>
        /// Parses the answer only on success and reports the parsed EndMeetingResponse or null with
        /// the result.
        /// </summary>
        private void HandleEndMeetingResponse(HttpResponse response)
        {
            RestAPIResults result = GetRestResponseStatusCode(response);
            log.Info(string.Format("handleEndMeetingResponse response:{0}", result));
            EndMeetingResponse endMeetingResponse = null;
            if (RestAPIResults.NoError == result)
            {
                endMeetingResponse = (EndMeetingResponse)JsonUtil.toObject(Encoding.UTF8.GetString(response.Data), typeof(EndMeetingResponse));
            }
            mCallbacks.onRestEndMeeting(endMeetingResponse, result);
        }

        /// <summary>
        /// True only when the stored "AccountStatus_" record for this identity exists and has
        /// retryLogin set; a missing record gives false.
        /// </summary>
        private bool CheckNeedRelogin(string indentity)
        {
            string accountStatusJson = mDbMgr.getCommonStringInfo("AccountStatus_" + indentity);
            AccountStatus accountStatus = JsonUtil.toObject<AccountStatus>(accountStatusJson);
            return accountStatus != null && accountStatus.retryLogin;
        }

        /// <summary>
        /// Uses the update time stored in the "AccountStatus_" record for this identity, or the
        /// current timestamp when there is none, and asks for the "all" config type.
        /// </summary>
        private void GetMultiConfig(string indentity)
        {
            string accountStatusJson = mDbMgr.getCommonStringInfo("AccountStatus_" + indentity);
            AccountStatus accountStatus = JsonUtil.toObject<AccountStatus>(accountStatusJson);
            long updateTimeMillis = DateTimeUtil.CurrentTimeStamp();
            if (accountStatus != null)
            {
                updateTimeMillis = accountStatus.updateTimeMillis;
            }

            GetMultiConfig(indentity, updateTimeMillis, "all");
        }

        /// <summary>
        /// The update time and config type go into the URL; on success the parsed MultiConfig is
        /// tagged with the identity before onRestMultiConfig, which also runs with null on failure.
        /// </summary>
        public void GetMultiConfig(string indentity, long updateTimeMillis, string configType)
        {
            log.Info(string.Format("GetMultiConfig, userId:{0}, updateTimeMills:{1}, configType:{2}", indentity, updateTimeMillis, configType));
            Uri uri = mUris.GetMultiConfigUri(updateTimeMillis, configType);
            log.Info(string.Format("GetMultiConfig, uri:{0}", LogUtil.Base64Log(uri.ToString())));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, (HttpResponse response) => {
                RestAPIResults result = GetRestResponseStatusCode(response);
                log.Info(string.Format("HandleMultiConfig, results:{0}", result));
                MultiConfig data = null;
                if (RestAPIResults.NoError == result)
                {
                    var buff = Encoding.UTF8.GetString(response.Data);
                    log.Info(string.Format("GetMultiConfig buff:{0}", buff));
                    data = JsonUtil.toObject<MultiConfig>(buff);
                    if (null != data)
                    {
                        data.userId = indentity;
                    }
                }
                mCallbacks.onRestMultiConfig(data, result);
            });
        }

        /// <summary>
        /// Reports only a bool: true when the request succeeded and the answer has enhancePassword
        /// set, false in every other case.
        /// </summary>
        public void GetEnhancePasswordConfig(string account)
        {
            log.Info(string.Format("GetEnhancePasswordConfig: account:{0}",account));
            Uri uri = mUris.GetEnhancePasswordConfigUri(account);
            HttpGet request = new HttpGet(uri);

            HttpConnector.postExecute(request, (HttpResponse response) => {

                RestAPIResults result = GetRestResponseStatusCode(response);
                log.Info(string.Format("GetEnhancePasswordConfig: results:{0}", result));
                bool status = false;
                if (RestAPIResults.NoError == result)
                {
                    EnhancePasswordConfig data = JsonUtil.toObject<EnhancePasswordConfig>(Encoding.UTF8.GetString(response.Data));
                    if(data != null)
                    {
                        status = data.enhancePassword;
                    }
                    
                }
                
                mCallbacks.onRestEnhancePasswordConfig(status);
            });
        }

        /// <summary>
        /// Sends the state message through postExecuteOnSecondThread with the given delay; the
        /// result goes to onRestDeviceStateResponse.
        /// </summary>
        public void sendDeviceState(string stateMsg, double delay = 0)
        {
            log.Info(string.Format("<-- sendDeviceState -->: {0}", stateMsg));
            Uri url = mUris.getDeviceStateUrl();
            HttpPost request = new HttpPost(url);
            request.setData(stateMsg);
            HttpConnector.postExecuteOnSecondThread(request, handleSendDeviceStateResponse, 5, delay);
        }

        private void handleSendDeviceStateResponse(HttpResponse httpResponse)
        {           
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleSendDeviceStateResponse result: " + result);
            mCallbacks.onRestDeviceStateResponse(result);
        }

        /// <summary>
        /// Reports only a bool: true when the request succeeded and the answer has virtualCellPhone
        /// set, false otherwise.
        /// </summary>
        public void GetBaseInfo()
        {
            Uri uri = mUris.GetBaseInfoUri();
            HttpGet request = new HttpGet(uri);

            HttpConnector.postExecute(request, (HttpResponse response) => {
                RestAPIResults result = GetRestResponseStatusCode(response);
                log.Info(string.Format("GetBaseInfo result: {0}", result));
                bool status = false;
                if (RestAPIResults.NoError == result)
                {
                    BaseInfo data = JsonUtil.toObject<BaseInfo>(Encoding.UTF8.GetString(response.Data));
                    if (data != null)
                    {
                        status = data.virtualCellPhone;
                    }
                }

                mCallbacks.onRestBaseInfo(status);
            });
        }
       
        public void restGetOnlyScheduledCall(string meetingNumber)
        {
            log.Info("<--restGetOnlyScheduledCall--> ");
            Uri url = mUris.getOnlyScheduledCallUrl(meetingNumber);
            HttpRequest request = new HttpGet(url);
            HttpConnector.postExecute(request, handleOnlyScheduledcall);
        }


        /// <summary>
        /// Calls onOnlyAllowScheduledcall only when a success body parses; failures and empty
        /// bodies are only logged.
        /// </summary>
        private void handleOnlyScheduledcall(HttpResponse httpResponse)
        {
            RestAPIResults result = GetRestResponseStatusCode(httpResponse);
            log.Info("handleOnlyScheduledcall res: " + result);
            if (RestAPIResults.NoError == result
                && httpResponse.hasData())
            {
                string data = Encoding.UTF8.GetString(httpResponse.Data);
                log.Info("handleOnlyScheduledcall: buf: " + data);
                MeetingRoomScheduledCallData meetingData = (MeetingRoomScheduledCallData)JsonUtil.toObject(data, typeof(MeetingRoomScheduledCallData));
                if (meetingData != null)
                {
                    mCallbacks.onOnlyAllowScheduledcall(meetingData);
                }
               
            }
        }

       

        /// <summary>
        /// POSTs to the same URL that restGetOnlyScheduledCall reads with GET, carrying a
        /// ConferenceConfigData built from the flag; only the result is reported.
        /// </summary>
        public void restModifyConferenceConfig(string meetingNumber,bool flag)
        {
            log.Info("<--restModifyConferenceConfig--> ");
            Uri url = mUris.getOnlyScheduledCallUrl(meetingNumber);
            HttpRequest request = new HttpPost(url);
            ConferenceConfigData configData = new ConferenceConfigData(flag);
            request.setData(JsonUtil.toJson(configData));

            HttpConnector.postExecute(request, (HttpResponse httpResponse) => {
                RestAPIResults result = GetRestResponseStatusCode(httpResponse);
                log.Info("restModifyConferenceConfig result: " + result);
                mCallbacks.onRestModifyConferenceConfig(result);
            });
        }
    }
}
