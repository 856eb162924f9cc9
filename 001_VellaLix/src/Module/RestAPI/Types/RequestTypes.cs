using System.Collections.Generic;

namespace VellaLix.Module.RestAPI
{
    // Bodies RestAPI sends for account changes and conference settings. Member names are the JSON names.

    /// <summary>Fields of the user profile to change (SetDisplayName).</summary>
    public class DisplayNameData
    {
        public List<DisplayName> fields = new List<DisplayName>();
    }

    /// <summary>The display name field of DisplayNameData.</summary>
    public class DisplayName
    {
        public string value;
    }

    /// <summary>Password change (changePassword): the old or a verification code, and the new one.</summary>
    public class PasswordProfile
    {
        public string account;
        public string deviceSn;
        public string verificationCode;
        public string password;
        public string newPassword;
    }

    /// <summary>Asks for a verification code sent to a phone.</summary>
    public class VerificationCodeProfile
    {
        public string phone;
        public string deviceSn;
    }

    /// <summary>Account registration (registerAccount).</summary>
    public class RegisterProfile
    {
        public string loginIdentifier;
        public string password;
        public string verificationCode;
        public string email;
        public RegisterUserProfile user;
    }

    /// <summary>The user part of RegisterProfile.</summary>
    public class RegisterUserProfile
    {
        public string cellPhone;
        public string displayName;
    }

    /// <summary>Binds an e-mail address to the account (bindEmail).</summary>
    public class BindEmailProfile
    {
        public string mail;
    }

    /// <summary>A conference asked for through the SDK interface (sdkGetConference).</summary>
    public class SDKConferenceRequest
    {
        public string meetingName;
    }

    /// <summary>A meeting room's conference setting (restModifyConferenceConfig): only scheduled calls or not.</summary>
    public class ConferenceConfigData
    {
        public bool onlyAllowScheduledCall;

        public ConferenceConfigData(bool onlyAllowScheduledCall)
        {
            this.onlyAllowScheduledCall = onlyAllowScheduledCall;
        }
    }
}
