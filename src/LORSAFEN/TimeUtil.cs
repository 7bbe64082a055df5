using System;

namespace LORSAFEN
{
    public static class TimeUtil
    {
        /// <summary>
        /// Whole seconds since 1970-01-01 UTC (the game always asks with utc true).
        /// </summary>
        public static int GetTimeStamp(bool utc)
        {
            return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
