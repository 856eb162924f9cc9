/*
 * Stores what is needed for an automatic login again. loginUserType picks one of the three
 * constants below: account and password, link token, or link name and password. It starts at
 * account and password.
 */
using System;

namespace VellaLix.Service.Types
{
    public class AutoLoginUserInfo
    {
        public string userName { get; set; } = string.Empty;

        public string password { get; set; } = string.Empty;

        public string token { get; set; } = string.Empty;

        public int loginUserType { get; set; } = UserTypeAccountPwd ;

        public DateTime startTime { get; set; } = DateTime.MinValue;

        public string loginResponseInfo { get; set; } = string.Empty;

        public const int UserTypeAccountPwd = 0;
        public const int UserTypeLinkToken = 1;
        public const int UserTypeLinkNamePwd = 2;
    }
}
