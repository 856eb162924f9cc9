namespace VellaLix.Utils.Common
{
    /// <summary>Device type numbers the cloud knows (login requests, device reports).</summary>
    public enum DeviceType
    {
        PC_CLIENT_ONLINE = 5,
        XY_NEMO_ROOM = 7
    }

    /// <summary>Which request a call URL info answers (IRestAPICallBacks.onRestCallUrlInfo).</summary>
    public enum CallInfoType
    {
        NORMAL,
        INCOMING,
        ANONYMOUS
    }

    /// <summary>What a log upload carries (ILogUploaderCallbacks); LogUploader also compares the names.</summary>
    public enum LogType
    {
        LOG_TYPE_APP,
        LOG_TYPE_APP_CRASH,
        LOG_TYPE_AE_DIAGNOSIS,
        LOG_TYPE_TIVOLI_DIAGNOSIS
    }
}
