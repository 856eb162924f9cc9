/*
 * Reads this assembly's version once, when the class is first used, and hands that cached string
 * to every caller.
 */
using System;

namespace VellaLix.Utils
{
    /// <summary>The software version: the version of this library's assembly.</summary>
    public static class VersionUtil
    {
        private static readonly string mVersion = readVersion();

        public static string getSoftwareVersion()
        {
            return mVersion;
        }

        private static string readVersion()
        {
            Version version = typeof(VersionUtil).Assembly.GetName().Version;
            // An assembly name without a version gives an empty string, not null.
            return version == null ? "" : version.ToString();
        }
    }
}
