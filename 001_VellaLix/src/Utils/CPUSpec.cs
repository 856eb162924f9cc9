using System;

namespace VellaLix.Utils
{
    /// <summary>
    /// The processor as WMI (Win32_Processor) reports it; without WMI the counts come from Environment and the
    /// name from PROCESSOR_IDENTIFIER, the clock speed stays 0.
    /// </summary>
    public class CPUSpec
    {
        public string CPU_Name;
        /// <summary>MHz.</summary>
        public int CPU_MaxClockSpeed;
        public int CPU_NumberOfCores;
        public int CPU_NumberOfLogicalProcessors;

        public CPUSpec()
        {
            CPU_Name = SysInfoUtil.queryWmi("Win32_Processor", "Name");
            if (CPU_Name.Length == 0)
            {
                CPU_Name = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "";
            }
            CPU_MaxClockSpeed = toInt(SysInfoUtil.queryWmi("Win32_Processor", "MaxClockSpeed"), 0);
            CPU_NumberOfCores = toInt(SysInfoUtil.queryWmi("Win32_Processor", "NumberOfCores"), Environment.ProcessorCount);
            CPU_NumberOfLogicalProcessors = toInt(SysInfoUtil.queryWmi("Win32_Processor", "NumberOfLogicalProcessors"), Environment.ProcessorCount);
        }

        private static int toInt(string text, int fallback)
        {
            int value;
            return int.TryParse(text, out value) && value > 0 ? value : fallback;
        }
    }
}
