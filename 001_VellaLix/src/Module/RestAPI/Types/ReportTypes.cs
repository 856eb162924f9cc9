namespace VellaLix.Module.RestAPI
{
    // Reports the client sends: the device report (event report server), the standard log upload
    // fields and the call history. Member names are the JSON / form names.

    /// <summary>The device-info event report (RestAPI.sendDeviceEventReport).</summary>
    public class DeviceReport
    {
        public string collection;
        public ReportContent content;

        public DeviceReport()
        {
            content = new ReportContent();
        }

        /// <summary>Which device reports, when, and what.</summary>
        public class ReportContent
        {
            public long createTime;
            public string deviceId;
            public int deviceType;
            public string sn;
            public long userId;
            public ReportMsg msg;

            public ReportContent()
            {
                msg = new ReportMsg();
            }
        }

        /// <summary>The device's system and position.</summary>
        public class ReportMsg
        {
            public string hwVersion;
            public string osVersion;
            public string sysType;
            public int version;
            public double latitude;
            public double longitude;
        }
    }

    /// <summary>
    /// The form fields of a standard log upload (LogUploader). Public fields: the uploader sends every
    /// public instance field by name.
    /// </summary>
    public class StandardLog
    {
        public string sn;
        public string userId;
        public string deviceId;
        public string deviceType;
        public string userDisplayName;
        public string deviceDisplayName;
        public string account;
        public string number;
        public string emailAddr;
        public string softwareVersion;
        public string osVersion;
        public string deviceModel;
        public string comments;
        public string dataType;
        public string crashType;
        public string md5;
        // ms since 1970
        public long crashTime;
    }

    /// <summary>A call of the call history sent to the server (SetCallHistory2Server).</summary>
    public class CallHistory : CloudData
    {
    }
}
