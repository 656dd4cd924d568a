using System;

namespace pelreria.MyCommon
{
    public static class MyTime
    {
        /// <summary>
        /// Converts seconds since 1970-01-01 UTC to local time.
        /// </summary>
        public static DateTime FromUnixTime(long seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        }
    }
}
