namespace VellaLix.Module.RestAPI
{
    // Login requests and answers of RestAPI (account, QR, phone-code, third-party, SDK, room and assistant
    // logins). Member names are the JSON names the cloud uses.

    /// <summary>Account login body (RestAPI.Login, sdkLogin, anonymousLogin).</summary>
    public class LoginRequest
    {
        public string account;
        public string password;
        public string deviceSn;
        public string model;
        public string deviceDisplayName;
        public int deviceType;
    }

    /// <summary>QR-code login body (RestAPI.QRlogin).</summary>
    public class QrCodeLoginRequest
    {
        public string token;
        public string deviceSn;
        public string deviceDisplayName;
        public int deviceType;
        public string model;
        public string softVersion;
        public string hardVersion;
        public string packageName;
        public string cpu;
        public int cores;
    }

    /// <summary>Login with a verification code sent to a phone (RestAPI.restVerifyCodeLogin).</summary>
    public class PhoneLoginRequest
    {
        public string account;
        public int verificationCode;
        public string deviceSn;
        public int deviceType;
        public int cores;
        public int freq;
        public string cpu;
        public string deviceDisplayName;
        public string deviceToken;
        public string model;
        public string softVersion;
        public string hardVersion;
        public string packageName;
    }

    /// <summary>Register a phone number and log in (RestAPI.AnonymousRegisterAndLogin).</summary>
    public class PhoneRegisterAndLoginRequest
    {
        public string loginIdentifier;
        public int verificationCode;
        public string password;
        public PhoneRegisterAndLoginUser user;
        public string registerSource;
        public string deviceSn;
        public string deviceDisplayName;
        public int deviceType;
        public int cores;
        public int freq;
        public string cpu;
        public string deviceToken;
        public string hardVersion;
        public string softVersion;
        public string model;
        public int hasActivityQualification;
    }

    /// <summary>The user part of PhoneRegisterAndLoginRequest.</summary>
    public class PhoneRegisterAndLoginUser
    {
        public string cellPhone;
        public string displayName;
    }

    /// <summary>Login through a third-party platform's code (RestAPI.restThirdLogin).</summary>
    public class ThirdLoginRequest
    {
        public string code;
        public string thirdPlatform;
        public string account;
        public string password;
        public string deviceSn;
        public int deviceType;
        public int cores;
        public int freq;
        public string cpu;
        public string deviceDisplayName;
        public string deviceToken;
        public string hardVersion;
        public string softVersion;
        public string model;
        public string packageName;
    }

    /// <summary>Device part of the SDK auto-register login (RestAPI.sdkAutoRegisterAndLogin).</summary>
    public class AutoRegisterAndLogin
    {
        public string deviceSn;
        public int deviceType;
        public int cores;
        public int freq;
        public string cpu;
        public string deviceDisplayName;
        public string model;
    }

    /// <summary>Login with a token handed over by a login page (RestAPI.LXlogin).</summary>
    public class LXLoginRequest
    {
        public string code;
        public string deviceSn;
        public string deviceType;
    }

    /// <summary>Assistant login body, by password or by QR token (RestAPI.LoginAssistant, LoginAssistantQR).</summary>
    public class LoginAssistantRequest
    {
        public string userName;
        public string password;
        public string token;
        public string deviceSn;
    }

    /// <summary>Checks the access token of a stored QR login (RestAPI.CheckAutoScanLogin).</summary>
    public class CheckTokenRequest
    {
        public string accessToken;
        public string account;
        public string userDeviceId;
        public string userId;
    }

    /// <summary>Renews an expired QR login with its refresh token.</summary>
    public class RefreshTokenRequest
    {
        public string refreshToken;
        public string account;
        public string userDeviceId;
        public string userId;
    }

    /// <summary>Education SDK login body (RestAPI.sdkEduLogin).</summary>
    public class EduSdkLoginParam
    {
        public string enterpriseId;
        public string disPlayName;
        public string externalUserId;
        public int deviceType;
    }

    /// <summary>Answer of an account login: the session key, the user and this device.</summary>
    public class LoginResponse
    {
        public long id;
        public string securityKey;
        public string callUri;
        // the account that logged in (set by the client, not sent by the server)
        public string indentity;
        public string nemoNumber;
        public string resolution;
        public string rxResolution;
        public int frameRate;
        public int rxFrameRate;
        public string serverUrl;
        public string kickedOutPrompt;
        public bool admin;
        public bool userInEnterprise;
        public UserProfile userProfile;
        public UserDevice userDevice;
    }

    /// <summary>The logged-in user. cellPhone has the form "+cc-number".</summary>
    public class UserProfile
    {
        public long id;
        public string displayName;
        public string cellPhone;
        public string callNum;
        public string email;
    }

    /// <summary>One device of the user (this one at login; the list from getDeviceList; access-server pushes).</summary>
    public class UserDevice
    {
        public long id;
        public string enterpriseId;
        public string displayName;
    }

    /// <summary>Answer of a third-party login: the login data wrapped in "data".</summary>
    public class ThirdLoginResponse
    {
        public ThirdLoginData data;
    }

    /// <summary>The login data of a third-party login (its frame rates are spelt framerate/rxFramerate).</summary>
    public class ThirdLoginData
    {
        public string securityKey;
        public string callUri;
        public string indentity;
        public string nemoNumber;
        public string resolution;
        public string rxResolution;
        public int framerate;
        public int rxFramerate;
        public bool userInEnterprise;
        public UserProfile userProfile;
        public UserDevice userDevice;
    }

    /// <summary>Answer of a token login (LXlogin): the LoginResponse wrapped in "data".</summary>
    public class TokenLoginResponse
    {
        public LoginResponse data;
    }

    /// <summary>Answer of a room (device) login: number is the device's number, id its device id.</summary>
    public class LoginEPResponse
    {
        public long id;
        public string securityKey;
        public string number;
        public string callUri;
        public string name;
        public string sn;
    }

    /// <summary>Answer of an assistant login.</summary>
    public class LoginAssistantResponse
    {
        public string securityKey;
        public long userId;
    }

    /// <summary>The QR code to show for a QR login; its token is used by QRlogin.</summary>
    public class LoginQRInfo
    {
        public string token;
    }

    /// <summary>State of a shown login QR code (passed to onRestLoginQRCodeStatus).</summary>
    public class LoginQRstatus
    {
        public string token;
        // waiting until the phone app scans the code, then scanned
        public string status;
    }
}
