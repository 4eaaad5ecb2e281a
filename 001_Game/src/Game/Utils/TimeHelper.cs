/*
 * Server time and timestamps. The server's time is learnt when the player state loads (Sync); from
 * then on it advances with the game's own clock (Time.realtimeSinceStartup). Before a sync, and
 * after Reset, it is the device's UTC time.
 */
using System;
using UnityEngine;

namespace Game.Utils
{
    public static class TimeHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static DateTime? syncedServerTime;
        private static float syncedAt;

        public static DateTime ServerTime
        {
            get
            {
                if (!syncedServerTime.HasValue)
                {
                    Sync(GetTimestamp(DateTime.UtcNow));
                }

                return syncedServerTime.Value.AddSeconds(Time.realtimeSinceStartup - syncedAt);
            }
        }

        public static void Sync(long serverMilliseconds)
        {
            syncedServerTime = GetDateTime(serverMilliseconds);
            syncedAt = Time.realtimeSinceStartup;
        }

        public static void Reset()
        {
            syncedServerTime = null;
        }

        public static DateTime GetDateTime(long milliseconds)
        {
            return Epoch.AddMilliseconds(milliseconds);
        }

        public static long GetTimestamp(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// A date as the game sends it: "yyyy-MM-dd HH:mm:ss" in UTC.
        /// </summary>
        public static string ToString(DateTime dateTime)
        {
            return dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A duration as the game shows it: "1h 05m", "4m 09s" or "12s".
        /// </summary>
        public static string ToString(TimeSpan time)
        {
            if (time.TotalHours >= 1)
            {
                return string.Format("{0}h {1:00}m", (int)time.TotalHours, time.Minutes);
            }

            return time.TotalMinutes >= 1 ? string.Format("{0}m {1:00}s", time.Minutes, time.Seconds) : string.Format("{0}s", Math.Max(0, time.Seconds));
        }
    }
}
