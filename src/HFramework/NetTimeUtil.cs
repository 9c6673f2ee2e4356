using System;

namespace HFramework
{
    // The server sends times as unix timestamps in seconds; the game shows them in local time.
    public static class NetTimeUtil
    {
        private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime Now { get { return NetDateTime.Now; } }

        public static long NowTimeStamp { get { return TimestampFromDateTime(Now); } }

        public static DateTime TimeFromTimestamp(long _timestamp)
        {
            return s_epoch.AddSeconds(_timestamp).ToLocalTime();
        }

        public static long TimestampFromDateTime(DateTime _date)
        {
            return (long)(_date.ToUniversalTime() - s_epoch).TotalSeconds;
        }
    }

    // The clock of the server: local time moved by the gap measured at login.
    public static class NetDateTime
    {
        private static TimeSpan s_gap = TimeSpan.Zero;

        public static DateTime Now { get { return DateTime.Now + s_gap; } }

        public static void SetNetworkTime(DateTime _serverNow)
        {
            s_gap = _serverNow - DateTime.Now;
        }

        // A game day starts at _initHour o'clock.
        private static DateTime DayStart(int _initHour)
        {
            DateTime now = Now;
            DateTime start = now.Date.AddHours(_initHour);
            return now < start ? start.AddDays(-1) : start;
        }

        public static bool IsTodayDate(int _initHour, DateTime _target)
        {
            DateTime start = DayStart(_initHour);
            return _target >= start && _target < start.AddDays(1);
        }

        public static TimeSpan GetNextDateGap(int _initHour)
        {
            return DayStart(_initHour).AddDays(1) - Now;
        }
    }
}
