namespace VellaLix.Module.RestAPI
{
    /// <summary>
    /// Settings of the cloud the client talks to. Every host may be set by the caller before use;
    /// the defaults name placeholder hosts only.
    /// </summary>
    public static class GlobalDefs
    {
        public static bool IsProductionEnv = true;
        public static string mCustomerKey = "";
        public static string ServerHost = "cloud.example";
        public static string CloudDomainServer = "cloud.example";
        public static string EduCloudDomainServer = "edu.cloud.example";
        public static string TorreRaZoneServerAddress = "zone.cloud.example";
        public static string UpgradeType = "release";
    }
}
