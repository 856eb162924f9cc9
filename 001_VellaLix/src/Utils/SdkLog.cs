using log4net;

namespace VellaLix.Utils.Common
{
    /// <summary>
    /// The log sink handed to the media SDK (new WinXYSDK(param, callbacks, SdkLog.log)): writes the SDK's
    /// lines through log4net. Levels: 0 error, 1 warning, 2 info, 3 and above debug.
    /// </summary>
    public static class SdkLog
    {
        private static readonly ILog mLogger = LogManager.GetLogger("WinXYSDK");

        public static void log(int level, string msg)
        {
            if (level <= 0)
            {
                mLogger.Error(msg);
            }
            else if (level == 1)
            {
                mLogger.Warn(msg);
            }
            else if (level == 2)
            {
                mLogger.Info(msg);
            }
            else
            {
                mLogger.Debug(msg);
            }
        }
    }
}
