/*
 * Reads the system clock through DateTimeOffset and returns times and offsets as tick counts,
 * where one tick is 100 nanoseconds.
 */
using System;

namespace WelneVio.Internals.DataProviders.DateTimeImpl
{
    internal class SimpleDateTimeFactory : IDateTimeFactory
    {
        public System.Tuple<long, long> GetDateTimeAndUtcOffset()
        {
            return new Tuple<long, long>(GetDateTime(), GetUtcOffset());
        }

        public long GetDateTime()
        {
            return DateTimeOffset.Now.Ticks;
        }

        public long GetUtcOffset()
        {
            // For example, a +02:00 offset is 72,000,000,000 ticks.
            return DateTimeOffset.Now.Offset.Ticks;
        }

        public long GetUtcDateTime()
        {
            return DateTimeOffset.UtcNow.UtcTicks;
        }
    }
}
