/*
 * Stores a user name, password, start time and login reply, with startTime beginning at
 * DateTime.MinValue.
 */
using System;

namespace VellaLix.Service.Types
{
    public class UserLoginAutoInfo
    {
        public string userName { get; set; } = string.Empty;

        public string passeord { get; set; } = string.Empty;

        public DateTime startTime { get; set; } = DateTime.MinValue;

        public string loginResponseInfo { get; set; } = string.Empty;
    }
}
