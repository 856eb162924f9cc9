/*
 * Lists the string tags that mark a call URL's kind, such as soft or hard terminal, telephone,
 * conference number and H323.
 */
using log4net;

namespace VellaLix.Service.Types
{
    public class CallUrlType
    {
        //软终端
        public const string SOFT_TYPE = "SOFT";
        
        public const string HARD_TYPE = "HARD";
        
        public const string TEL_TYPE = "TEL";

        public const string NEMONO_TYPE = "NEMONO";

        public const string CONF_TYPE = "CONFNO";

        public const string H323_TYPE = "H323";
    }
}
