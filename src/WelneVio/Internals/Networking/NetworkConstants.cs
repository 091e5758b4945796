/*
 * Endpoint addresses, HTTP methods and timing settings for talking to the analytics API. The base
 * domain comes from the WELNEVIO_API_DOMAIN environment variable when it is set and non-empty;
 * otherwise the built-in production domain is used. Every URI property rebuilds its address from
 * that domain on each read, so a change to the variable affects later reads. Every HTTP method
 * constant is POST.
 */
using System;

namespace WelneVio.Internals.Networking
{
    internal static class NetworkConstants
    {
        const string ProductionDomain = "https://api.analytics.example";

        // Production Information (DEFAULT)
        public static string ApiDomain { get { var d = Environment.GetEnvironmentVariable("WELNEVIO_API_DOMAIN"); return string.IsNullOrEmpty(d) ? ProductionDomain : d.TrimEnd('/'); } }

        /// <summary>
        /// Trailing slashes are trimmed from the variable's value, so a value ending in '/' still
        /// yields a single slash before /api/v2/log.
        /// </summary>
        public static string CreateLogMessageUri { get { return string.Format("{0}/api/v2/log", ApiDomain); } }

        public const string CreateSessionEventHttpMethod = "POST";
        public const string CreateNewSessionHttpMethod = "POST";
        public const string CreateLogMessageHttpMethod = "POST";
        public const string CreateCommercialTransactionHttpMethod = "POST";
        public const string EndOpenSessionHttpMethod = "POST";
        public const string BatchCreateLogMessageHttpMethod = "POST";
        public const string CreateOptOutHttpMethod = "POST";

         public const int OutboundMessageBatchSize = 5;

        public static string BatchCreateLogMessageUri { get { return string.Format("{0}/api/v2/log/batch", ApiDomain); } }

        public static string CreateNewSessionUri { get { return string.Format("{0}/api/v2/session", ApiDomain); } }
        public static string EndOpenSessionUri { get { return string.Format("{0}/api/v2/session/end", ApiDomain); } }
        public static string CreateSessionEventUri { get { return string.Format("{0}/api/v2/session/event", ApiDomain); } }

        public static string CreateCommercialTransactionUri { get { return string.Format("{0}/api/v2/commerce", ApiDomain); } }

        public static string CreateOptOutUri { get { return string.Format("{0}/api/v2/user/optout", ApiDomain); } }

        /// <summary>
        /// Eight escalating waits, from 5 seconds up to 3 days. MaxRetries is taken from the length
        /// of this array, so adding or removing an entry also changes the retry limit.
        /// </summary>
        public static readonly TimeSpan[] BackoffIntervals = new[] { TimeSpan.FromSeconds(5), 
                                                                     TimeSpan.FromSeconds(30), 
                                                                     TimeSpan.FromMinutes(5), 
                                                                     TimeSpan.FromMinutes(15), 
                                                                     TimeSpan.FromHours(1), 
                                                                     TimeSpan.FromHours(6),
                                                                     TimeSpan.FromDays(1),
                                                                     TimeSpan.FromDays(3)};

        public static int MaxRetries { get { return BackoffIntervals.Length;} }

        /// <summary>
        /// A new TimeSpan is created on each read: 1.5 seconds between polls here, and 15 seconds
        /// for TimeoutInterval below.
        /// </summary>
        public static TimeSpan PollingInterval { get { return TimeSpan.FromSeconds(1.5); } }

        public static TimeSpan TimeoutInterval { get { return TimeSpan.FromSeconds(15); } }

        public const string JsonHttpContentType = "application/json";
    }
}
