/*
 * Declares enums for device kinds, error codes and surveillance connection states, plus an
 * internal interface for a request that exposes a byte payload.
 */
using VellaLix.Module.RestAPI;
using WinXYSDK;

namespace VellaLix.Service.Types
{
    public enum WinDeviceType
    {
        /// <summary>
        /// Later members count up implicitly from this zero, so MATRIX is 1 and UNKNOWN is 6.
        /// </summary>
        BRUCE = 0,
        MATRIX,
        PC_CLIENT,
        DISPATCHER_CLIENT,
        APPSDK,
        PC_ASSISTANT,
        UNKNOWN
    }
    public enum WSError
    {
        /// <summary>
        /// Zero means no error, and the negative codes and the positive codes form two separate
        /// ranges.
        /// </summary>
        E_NOERROR = 0,
        E_INIT = -1,
        E_KEEPALIVE_TIMEOUT = -2,
        E_NO_NEWTWORK = -3,

        E_INVALIDATE_SECURITY_KEY = 1,
        E_LOGIN_FROM_OTHER_DEVICE = 2,
        E_UNKOWN = 99
    }
   

    public enum SurveillanceStatus
    {
        SURVEILLANCE_STATUS_UNKNOWN = 0,
        SURVEILLANCE_STATUS_CONNECTING = 1,
        SURVEILLANCE_STATUS_CONNECT_FAIL = 2,
        SURVEILLANCE_STATUS_CONNECTED = 3,
        SURVEILLANCE_STATUS_STREAM_REQUESTING = 4,
        SURVEILLANCE_STATUS_STREAM_RECEIVED = 5
    }
}



namespace VellaLix.Utils.http
{
    internal interface Request
    {
        byte[] getData();
        bool hasData();
    }
}
