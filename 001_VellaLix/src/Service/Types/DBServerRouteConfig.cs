/*
 * Stores route items and, for each key, the site code a user picked; the dictionary starts empty.
 */
using System.Collections.Generic;

namespace VellaLix.Service.Types
{
    public class DBServerRouteItem
    {
        public string mLocation;
        public string mSiteCode;
    }

    public class DBServerRouteConfig
    {
        public Dictionary<string, string> mUserSelectedSiteCode = new Dictionary<string, string>();
    }
}
