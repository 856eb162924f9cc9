using System;
using System.Management;
using System.Runtime.CompilerServices;
using log4net;

namespace VellaLix.Utils
{
    /// <summary>
    /// Facts about the machine read through WMI, each read once. Where WMI gives nothing (Mono, no rights)
    /// the value is an empty string.
    /// </summary>
    public static class SysInfoUtil
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SysInfoUtil).Name);

        private static readonly Lazy<string> mSystemSerial = new Lazy<string>(() => queryWmi("Win32_BIOS", "SerialNumber"));
        private static readonly Lazy<string> mManufacturer = new Lazy<string>(() => queryWmi("Win32_ComputerSystem", "Manufacturer"));
        private static readonly Lazy<string> mModel = new Lazy<string>(() => queryWmi("Win32_ComputerSystem", "Model"));
        private static readonly Lazy<string> mModelName = new Lazy<string>(() => queryWmi("Win32_BaseBoard", "Product"));
        private static readonly Lazy<string> mOsCaption = new Lazy<string>(() => queryWmi("Win32_OperatingSystem", "Caption"));
        private static readonly Lazy<string> mOsVersion = new Lazy<string>(() => queryWmi("Win32_OperatingSystem", "Version"));

        /// <summary>The BIOS serial number (the device SN sent to the cloud).</summary>
        public static string getSystemSerial()
        {
            return mSystemSerial.Value;
        }

        public static string getManufacturer()
        {
            return mManufacturer.Value;
        }

        public static string getModel()
        {
            return mModel.Value;
        }

        /// <summary>The mainboard's product name (the hardware version of device reports).</summary>
        public static string getModelName()
        {
            return mModelName.Value;
        }

        public static string GetOsCaption()
        {
            return mOsCaption.Value;
        }

        public static string GetOsVersion()
        {
            return mOsVersion.Value;
        }

        /// <summary>The first non-empty value of the property among the class's instances, or "".</summary>
        internal static string queryWmi(string className, string property)
        {
            try
            {
                return queryWmiUnsafe(className, property);
            }
            catch (Exception e)
            {
                log.Info(string.Format("WMI {0}.{1} unavailable: {2}", className, property, e.Message));
                return "";
            }
        }

        // kept apart so that a missing System.Management fails inside queryWmi's try
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string queryWmiUnsafe(string className, string property)
        {
            using (ManagementClass mc = new ManagementClass(className))
            using (ManagementObjectCollection moc = mc.GetInstances())
            {
                foreach (ManagementObject mo in moc)
                {
                    object value = mo.Properties[property].Value;
                    string text = value == null ? "" : value.ToString().Trim();
                    if (text.Length > 0)
                    {
                        return text;
                    }
                }
            }
            return "";
        }
    }
}
