// Stand-in for the Windows Runtime (Windows.System.Threading, Windows.System.UserProfile): a real periodic timer and the current region.
using System;
using System.Globalization;
using System.Threading;

namespace Windows.System.Threading
{
    public delegate void TimerElapsedHandler(ThreadPoolTimer timer);

    /// <summary>A periodic timer on the thread pool (a System.Threading.Timer).</summary>
    public sealed class ThreadPoolTimer
    {
        readonly Timer _timer;

        ThreadPoolTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            _timer = new Timer(state => handler(this), null, period, period);
        }

        public static ThreadPoolTimer CreatePeriodicTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            return new ThreadPoolTimer(handler, period);
        }

        public void Cancel()
        {
            _timer.Dispose();
        }
    }
}

namespace Windows.System.UserProfile
{
    public static class GlobalizationPreferences
    {
        /// <summary>The two-letter code of the current region.</summary>
        public static string HomeGeographicRegion
        {
            get { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
        }
    }
}
