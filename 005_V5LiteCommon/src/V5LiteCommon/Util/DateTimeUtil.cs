/*
 * Converts Unix-epoch seconds to a UTC DateTime. For example, 90 gives one and a half minutes past
 * the epoch.
 */
using System;

namespace V5LiteCommon.Util
{
    public class DateTimeUtil
    {
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime FromUnixTimeSecondsToUtc(long seconds) => UnixEpoch.AddSeconds(seconds);

    }

}
