/*
 * Supplies the local current time read under a lock, a current time aligned to a whole second, and
 * Unix time in whole seconds.
 */
using System;
namespace EventUploader.Utils
{
#region Singleton Pattern
    public sealed class DateTimeUtil
    {
        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static object dateTimeLock = new object();

        public static DateTime Now
        {
            get
            {
                lock (dateTimeLock)
                {
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// 1秒に調整して現在日時取得
        /// </summary>
        /// <returns></returns>
        public static DateTime CurrentAdjustDateTime()
        {
            var now = Now;
            // Sleeping the rest of the second aligns the result: at 12:00:00.250 it sleeps 750 ms
            // and returns a time just past 12:00:01.
            System.Threading.Thread.Sleep(1000 - (now.Millisecond));
            return Now;
        }

        public static long CurrentUnixTime()
        {
            var span = (DateTime.UtcNow.ToUniversalTime() - UNIX_EPOCH);
            // The cast truncates, so 1.9 seconds after the epoch gives 1.
            return (long)span.TotalSeconds;
        }

        public static string CurrentUnixTimeStr()
        {
            return Convert.ToString(CurrentUnixTime());
        }
    }
#endregion
}
