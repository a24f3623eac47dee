/*
 * Converts UNIX seconds to local DateTime.
 */
using System;

namespace V5Lite
{
    /// <summary>
    /// UNIX時間(秒)の変換
    /// </summary>
    public static class UnixTimeHelperStatic
    {
        /// <summary>
        /// UNIX時間(秒)をローカル時刻にする
        /// </summary>
        public static DateTime FromUnixTime(long unixTime)
        {
            // 0 becomes the epoch expressed in local time, with Kind Local; values outside
            // DateTimeOffset's range throw ArgumentOutOfRangeException.
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
        }
    }
}
