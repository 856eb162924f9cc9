/*
 * Enumerations for REST call outcomes, for the scheduled meeting and event change kinds used by
 * the access-server callbacks, and for vote or quiz states.
 */
namespace VellaLix.Module.RestAPI
{
    /// <summary>
    /// Values are consecutive indexes from 0 to 47. The HTTP status and server code appear only in
    /// each member's name, so casting a raw code such as 400 gives an undefined value rather than
    /// E_400_Error.
    /// </summary>
    public enum RestAPIResults
    {
        NoError = 0,
        NoResponse = 1,
        E_1000003_UserRegisterInLockedDays = 2,
        E_1000004_UserLoginUseCustomClient = 3,
        E_400_Error = 4,
        /// <summary>
        /// Similar meanings appear under different statuses, such as PasswordExpired here with 2030
        /// and again under 403 with 2040. Matching must therefore use the exact member.
        /// </summary>
        E_400_2030_PasswordExpired = 5,
        E_400_2034_ActivationCodeError = 6,
        E_400_2037_BindCodeError = 7,
        E_400_3061_USEER_NOT_EXIST = 8,
        E_400_3080_InvalidPassword = 9,
        E_400_3903_NotEnterpriseMeeting = 10,
        E_400_3904_NoStorageSpace = 11,
        E_400_700001_TouchLicenseInvalid = 12,
        E_400_700003_TouchLicenseUsed = 13,
        E_410_VersionTooLow = 14,
        E_401_InvalidConfPassword = 15,
        E_403_UserPasswordError = 16,
        E_403_2001_InvalidAccountPsw = 17,
        E_403_2008_InvalidDeviceSn = 18,
        E_403_2012_InvalidAccountT = 19,
        E_403_2018_NotEnterpriseUser = 20,
        E_403_2024_LOGIN_LICENSE_MAX_COUNT_EXCEED = 21,
        E_403_2030_PhoneNumberError = 22,
        E_403_2032_AlreadyRegistered = 23,
        E_403_2033_PhoneNumberNull = 24,
        E_403_2034_VertifyCodeError = 25,
        E_403_2035_MaxRequestTimes = 26,
        E_403_2036_NotRegistered = 27,
        E_403_2040_PasswordExpired = 28,
        E_403_2043_TwoStepVerify = 29,
        E_403_3080_InvalidPassword = 30,
        E_403_4101_MaxRequestTimes = 31,
        E_403_4102_VerifyCodeSendOver5TimesPer24H = 32,
        E_403_4103_PswErrorOver5Times = 33,
        E_403_4104_PasswordError = 34,
        E_403_2009_TooManyCountCode = 35,
        E_40X_600001_EmailExist = 36,
        USER_CONF_STORAGE_EXCEED = 37,
        DEP_CONF_STORAGE_EXCEED = 38,
        ENT_CONF_STORAGE_EXCEED = 39,
        invalid_token = 40,
        invalid_grant = 41,
        RECORD_EXCEED_CONCURRENCY_LIMIT = 42,
        E_400_2004_Emptyaccount = 43,
        E_400_2009_PHONE_Need_CountryCode = 44,
        E_400_2025_permission_expired = 45,
        E_400_3069_enterprise_forbid_change_name = 46,
        ServerError = 47,
    }

    /// <summary>
    /// Members and values match ScheduledMeetingMsgType one for one, so an int cast between the two
    /// keeps the same member name.
    /// </summary>
    public enum ScheduledEventType
    {
        Create = 0,
        Update = 1,
        Cancel = 2,
        Reminder = 3,
    }

    public enum ScheduledMeetingMsgType
    {
        Create = 0,
        Update = 1,
        Cancel = 2,
        Reminder = 3,
    }

    public enum VoteQuizStatus
    {
        /// <summary>
        /// None sits below zero, so default(VoteQuizStatus) is MaintainOriginal, not None. A field
        /// has to be set to None explicitly.
        /// </summary>
        None = -1,
        MaintainOriginal = 0,
        LaunchVote = 1,
        VoteSuccess = 2,
        LaunchQuiz = 3,
        StartQuiz = 4,
        StopQuiz = 5,
        PublishQuiz = 6,
        PubishQuizViewed = 7,
        EndQuiz = 8,
    }
}
