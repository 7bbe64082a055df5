using System;

namespace LORSAFEN
{
    public static class TimeUtil
    {
        /// <summary>
        /// Whole seconds since 1970-01-01. With utc false the local clock is counted as if it were
        /// UTC.
        /// </summary>
        public static int GetTimeStamp(bool utc)
        {
            DateTime now = utc ? DateTime.UtcNow : DateTime.Now;
            TimeSpan span = now - new DateTime(1970, 1, 1, 0, 0, 0, now.Kind);
            return (int)span.TotalSeconds;
        }
    }
}
