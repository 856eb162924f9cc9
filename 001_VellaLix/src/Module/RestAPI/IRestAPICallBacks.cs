/*
 * Declares every callback an implementer must supply to receive RestAPI outcomes, grouped into
 * regions: login and logout, account, configuration, calls and meetings, contacts and enterprise,
 * AI, and education. None of the members has a body, so an implementer defines all of them,
 * including those it ignores. Several members pass an untyped object whose real type depends on
 * how the request went, so a handler must test the type before casting. Members without a
 * RestAPIResults parameter hand over only the data, so their arguments alone cannot tell a handler
 * how the request ended.
 */
using System.Collections.Generic;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;
using VellaLix.Utils.Common;

namespace VellaLix.Module.RestAPI
{
    /// <summary>
    /// The results of RestAPI's requests, raised on the HTTP worker thread. Most carry the parsed answer
    /// (null when there is none) and how the request ended.
    /// </summary>
    public interface IRestAPICallBacks
    {
        // any request answered 401
        void onRestResponseWith401Error();

        #region login / logout
        /// <summary>
        /// End of a login: LoginResponse (account, phone-code, QR, SDK logins), LoginEPResponse (room login),
        /// ThirdLoginResponse (third-party login), the HttpResponse of a refused login, or null.
        /// </summary>
        void onRestLoginResult(object response, RestAPIResults result);
        /// <summary>
        /// Logout reports only the outcome, with no answer object.
        /// </summary>
        void onRestLogoutResult(RestAPIResults result);
        /// <summary>
        /// Hands the profile to the handler in one call, together with enterprise membership, the
        /// current device, the security key and two flags, so it receives them all at once.
        /// </summary>
        void onRestUserProfileChanged(UserProfile userProfile, bool userInEnterprise, UserDevice userDevice, string securityKey, bool isAdmin, bool isThirdLogin);
        void onRestUserDeviceListChanged(List<UserDevice> deviceList, RestAPIResults result);
        void onRestNemoNumberChanged(string number, RestAPIResults result);
        void onRestGetZoneDomain(string domain, RestAPIResults result);
        void onRestThirdPlatformResult(string platforms, RestAPIResults result);
        void onEnterpriseDomainResponse(string domain, RestAPIResults result);
        void onRestLoginQRinfo(LoginQRInfo info, RestAPIResults result);
        void onRestLoginQRCodeStatus(LoginQRstatus status, RestAPIResults result);
        /// <summary>
        /// Takes no arguments; the call itself is the whole message.
        /// </summary>
        void OnRestQRloginSuccessful();
        void onRestQRAutoLoginRefreshToken(ScanLoginTickets tickets, RestAPIResults result);
        /// <summary>LoginAssistantResponse on success, ErrorResponse when refused, null without an answer.</summary>
        void onRestLoginAssistantResult(object response, RestAPIResults result);
        /// <summary>LoginAssistantResponse on success, ErrorResponse when refused, null without an answer.</summary>
        void onRestQRLoginAssistantResult(object response, RestAPIResults result);
        void onRestSDKUserResponse(SDKUserResponse response, RestAPIResults result);
        void onRestSDKConferenceResponse(SDKConferenceResponse response, RestAPIResults result);
        void onRestLicenseActiveResult(TouchLicenseActiveResp response, RestAPIResults result);
        void onRestNemoRoomResetResponse(RestAPIResults result);
        void onRestGetNemoRoomDeviceInfo(string deviceInfo, RestAPIResults result);
        #endregion

        #region account
        /// <summary>
        /// newPassword comes back together with the outcome, so the handler has the requested value
        /// at hand when deciding what to do.
        /// </summary>
        void onRestChangedPasswordResult(string newPassword, RestAPIResults result);
        /// <summary>
        /// These account callbacks, down to onRestCheckRegisterFormatResult, carry only a
        /// RestAPIResults and no answer object.
        /// </summary>
        void onRestGetVerficationCodeResult(RestAPIResults result);
        void onGetAnonymousVerficationCodeResult(RestAPIResults result);
        void onRestVerifyVerficationCodeResult(RestAPIResults result);
        void onRestRegisterResult(RestAPIResults result);
        void onRestBindEmailResult(RestAPIResults result);
        void onRestCheckRegisterFormatResult(RestAPIResults result);
        /// <summary>
        /// Here the outcome comes first, and isManualSet lets a handler tell the two kinds of name
        /// save apart.
        /// </summary>
        void onRestSaveDisplayName(RestAPIResults result, bool isManualSet);
        /// <summary>
        /// The answer arrives as a string after the outcome, while most members pass a typed object
        /// first.
        /// </summary>
        void onRestUploadProfilePictureResult(RestAPIResults result, string response);
        /// <summary>
        /// This callback and the next report a single flag with no RestAPIResults.
        /// </summary>
        void onRestBaseInfo(bool virtualCellPhone);
        void onRestEnhancePasswordConfig(bool enhancePassword);
        void onRestMultiConfig(MultiConfig config, RestAPIResults result);
        #endregion

        #region configuration
        /// <summary>
        /// The first four configuration callbacks carry only the parsed configuration, with no
        /// RestAPIResults, so their arguments cannot report a failure.
        /// </summary>
        void onRestServerConfigChanged(ServerConfigResponse config);
        void onRestHtml5UrlChanged(Html5Urls urls);
        void onRestCustomConfigResponse(CustomConfigs config);
        void onRestDeviceConfigResponse(DeviceConfigs configs);
        void onRestUICustomConfigResponsse(UICustomizationConfigs config);
        void onRestCustomizedFeaturesResponse(CustomedFeatures features, RestAPIResults result);
        void onRestFeatureProvisionResponse(FeatureProvision provision, RestAPIResults result);
        void onRestPortExpireResponse(PortExpire portExpire, RestAPIResults result);
        /// <summary>
        /// The route and net-test callbacks here also lack a RestAPIResults. The selected-option
        /// callback passes back only the sitePathId string.
        /// </summary>
        void onRestGetRouteOptions(RouteOptionsResponse response);
        void onRestSetRouteSelectedOption(string sitePathId);
        void onRestGetNetTestServer(NetToolServerResponse response);
        void onRestGetDefaultSite(AutonetTestServer response, RestAPIResults result);
        void onRestReportConnectionTestResponse(RestAPIResults result);
        void onRestDeviceStateResponse(RestAPIResults result);
        void onRestLocalTimeError(RestAPIResults result);
        void onRestUpgradeEvent(VersionResponse response, RestAPIResults result);
        void onRestFaceDetectAbility(string ability, RestAPIResults result);
        #endregion

        #region calls and meetings
        /// <summary>
        /// The CallInfoType argument lets one handler tell apart the kinds of call-URL request that
        /// this answer may belong to.
        /// </summary>
        void onRestCallUrlInfo(CallInfoType type, CallUrlInfoResponse response, RestAPIResults result);
        void onRestMeetingUserUrlInfo(CallUrlInfoResponse response, RestAPIResults result);
        /// <summary>
        /// Only the parsed share answer is passed, with no outcome.
        /// </summary>
        void onRestShareConferenceInfo(ShareConferenceInfoResponse response);
        void onRestShareCodeInfo(ShareCodeVO response, RestAPIResults result);
        void onRestValidatePasswordResult(RestAPIResults result);
        void onRestCloudMeetingListChanged(List<CloudMeetingRoom> list, RestAPIResults result);
        void onRestCloudMeetingConfigResult(CloudMeetingRoom cloudMeeting, RestAPIResults result);
        void onRestModifyCloudMeetingResponse(RestAPIResults result);
        void onRestGetMeetingNum(CloudMeetingData data, RestAPIResults result);
        void onRestEndMeeting(EndMeetingResponse response, RestAPIResults result);
        void onRestRecordAuthResult(RecordAuthor data, RestAPIResults result);
        void onRestChargeStorageResult(ChargeStorage data, RestAPIResults result);
        /// <summary>
        /// Events arrive as an array, while the other list answers in this interface use
        /// List&lt;T&gt;.
        /// </summary>
        void onRestScheduledEventsResponse(ScheduledEvent[] events, RestAPIResults result);
        void onRestSchedule(ScheduleResponse response, RestAPIResults result);
        /// <summary>
        /// Carries only the MeetingRoomScheduledCallData, with no outcome.
        /// </summary>
        void onOnlyAllowScheduledcall(MeetingRoomScheduledCallData data);
        void onRestModifyConferenceConfig(RestAPIResults result);
        /// <summary>
        /// History and, below, VOD folders come as plain strings rather than typed objects.
        /// </summary>
        void onRestCallHistoryResult(string history, RestAPIResults result);
        void onRestVodFolderInfoResult(string folders, RestAPIResults result);
        void onRestVoteShortUrlResponse(VoteShortUrlResponse response, RestAPIResults result);
        void onRestGetSoftSign(SignResponse response, RestAPIResults result);
        void onRestThirdAppUrlResponse(ThirdAppUrlResponse response, RestAPIResults result);
        #endregion

        #region contacts and enterprise
        void onRestEnterpriseContactsResult(EntContResponse response, RestAPIResults result);
        void onRestQueryContactOnline(ContactOnlineResponse response, RestAPIResults result);
        void onRestEnterpriseInfo(EnterpriseInfo response, RestAPIResults result);
        #endregion

        #region AI
        void onRestAiUserInfo(AiUserInfoResponse response, RestAPIResults result);
        void onRestAiUserProfile(AiUserProfileResponse response, RestAPIResults result);
        #endregion

        #region education
        /// <summary>
        /// Each education result pairs a typed answer with the outcome, except the members declared
        /// with object.
        /// </summary>
        void onRestGetEduClassesResult(List<ClassItem> classes, RestAPIResults result);
        void onRestGetEduRoleResult(EduRoleResponse response, RestAPIResults result);
        void onRestGetEduHYCloudRoomNoResult(EduHYCloudRoomNoResponse response, RestAPIResults result);
        void onRestGetEduDeviceIpByDNResult(EduDeviceIpByDNResponse response, RestAPIResults result);
        // no answer is parsed: response is null
        void onRestClearHandsResult(object response, RestAPIResults result);
        /// <summary>VerifyResponse on success, otherwise null (typed as ErrorResponse by the caller).</summary>
        void onRestVerifyResult(object response, RestAPIResults result);
        /// <summary>
        /// Typed as LoginResponse, the same type the general login callback may deliver inside its
        /// object argument.
        /// </summary>
        void onRestEduSdkLoginResult(LoginResponse response, RestAPIResults result);
        // no answer is parsed: response is null
        void onRestEduBindSdkAccountResult(object response, RestAPIResults result);
        /// <summary>
        /// Unlike the control and bind callbacks beside it, this one receives a typed
        /// LiveInfoResponse.
        /// </summary>
        void onRestEduCreateLiveResult(LiveInfoResponse response, RestAPIResults result);
        // no answer is parsed: response is null
        void onRestEduLiveControlResult(object response, RestAPIResults result);
        #endregion
    }
}
