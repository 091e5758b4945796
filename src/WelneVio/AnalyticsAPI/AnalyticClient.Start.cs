using System;
using System.Threading;
using WelneVio.Internals.DataProviders.WelneVioPropertiesImpl;

namespace WelneVio
{
    public sealed partial class AnalyticClient
    {
        private static int _started;

        /// <summary>
        /// The SDK's version.
        /// </summary>
        internal static readonly string WELNEVIO_VERSION = WelneVioPropertiesFactory.GetVersionNumber();

        /// <summary>
        /// The app domain whose unhandled exceptions are recorded as last-chance exceptions.
        /// </summary>
        private static readonly AppDomain currentDomain = AppDomain.CurrentDomain;

        /// <summary>
        /// True the first time only: Initialize's work runs once.
        /// </summary>
        private static bool StartWelneVio()
        {
            return Interlocked.Exchange(ref _started, 1) == 0;
        }
    }
}
