/*
 * Defines the parts of the app's custom links. These are two schemes, the host names that pick an
 * action, scheme-and-host prefixes that are already joined, and the query keys a link may carry.
 * LinkTokenLogin holds the login fields that such a link supplies.
 */
namespace VellaLix.Service.RestAPI 
{
    /*Common Parameter Definition */
    public class LinkStart {
        public const string XyScheme = "torrera";
        public const string XyPrivateScheme = "torrera-private";
        public const string SchemeHostHyphen = "://";
        public const string HostJoinMeeting = "joinMeeting";
        public const string HostWxwork = "wxworklocal";
        public const string HostThirdAuth = "thirdAuth";
        public const string HostAnnoCall = "annoCall";
        public const string HostOutlook = "OutlookAddin";

        /// <summary>
        /// Each value is a scheme, then SchemeHostHyphen, then a host; for example "torrera" +
        /// "://" + "joinMeeting". Keep these in step with the separate constants above if a scheme
        /// or host changes.
        /// </summary>
        public const string SchemeHostJoinMeeting = "torrera://joinMeeting";
        public const string SchemeHostJoinMeetingPri = "torrera-private://joinMeeting";
        public const string SchemeHostWxwork = "torrera://wxworklocal";
        public const string SchemeHostThirdAuth = "torrera://thirdAuth";
        public const string SchemeHostAnnoCall = "torrera://annoCall";
        public const string SchemeHostOutlook = "torrera://OutlookAddin";

        public const string LoginTypeMeeting = "meeting";
        public const string LoginTypeLogin = "login";

        public const string KeyUserName = "username";
        public const string KeyUserPwd = "userpwd";
        public const string KeyNumber = "number";
        public const string KeyTopic = "topic";
        public const string KeyPwd = "pwd";
        public const string KeyDisplayName = "displayName";

        /// <summary>
        /// KeyLoginType, KeyLoginPath, KeyLoginToken, KeyAccessServer and KeyWithMcuDetect spell
        /// the LinkTokenLogin property names exactly, letter for letter.
        /// </summary>
        public const string KeyLoginType = "loginType";
        public const string KeyLoginPath = "loginPath";
        public const string KeyLoginToken = "loginToken";
        public const string KeyAccessServer = "accessServer";
        public const string KeyAutoAudioMute = "autoAudioMute";
        public const string KeyAutoVideoMute = "autoVideoMute";
        public const string KeyQuitWhenCallFinish = "quitWhenCallFinish";
        public const string KeyWithMcuDetect = "withMcuDetect";
        public const string KeyParam = "param";

    }


    /// <summary>
    /// Per the note below, a valid login needs either a user name with a password or a login token;
    /// this class stores only the token variant and its routing fields.
    /// </summary>
    public class LinkTokenLogin 
    {
        /*两种必填字段：
         * 1 . 用户名 + 密码
         * 2 . Login Token
         */
        public string loginToken { get; set; }
        public string loginPath { get; set; }
        /// <summary>
        /// Defaults to false when the link leaves it out.
        /// </summary>
        public bool withMcuDetect { get; set; }

        public string loginType { get; set; }

        public string accessServer { get; set; }
    }
}
