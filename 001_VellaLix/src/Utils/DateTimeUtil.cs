/*
 * Returns the current time as Unix epoch milliseconds, read in UTC so the local time zone has no
 * effect.
 */
using System;

namespace VellaLix.Utils
{
    public static class DateTimeUtil
    {
        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public static long CurrentTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
