namespace VellaLix.Service.Types
{
    /// <summary>
    /// A row of the local users table (DatabaseMgr): an account that logged in on this machine.
    /// </summary>
    public class DBLoginUserInfo
    {
        public string userID = "";
        public bool storePassword = false;
        public string password = "";
        public bool autoLogin = false;
        // last login, stored as decimal text
        public long date = 0;
        public int accountType = 0;
    }

    /// <summary>
    /// A row of the local call-history table (DatabaseMgr).
    /// </summary>
    public class DBCallRecordInfo
    {
        public string id = "";
        public string userID = "";
        public string displayName = "";
        public string dialNumber = "";
        public string portrailUrl = "";
        public bool needPassword = false;
        public int type = 0;
        // stored as decimal text
        public long date = 0;
        public int category = 0;
    }

    /// <summary>
    /// The tickets of a QR-code login: kept in DBQRloginConfig, checked with the access token and
    /// renewed with the refresh token (RestAPI.CheckAutoScanLogin); the renewal answers with this JSON.
    /// </summary>
    public class ScanLoginTickets
    {
        public string accessToken { get; set; }
        public string refreshToken { get; set; }
        public string account { get; set; }
        public string userDeviceId { get; set; }
        public string userId { get; set; }
    }
}
