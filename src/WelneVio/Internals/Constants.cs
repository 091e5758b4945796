/*
 * Library-wide fixed values: placeholder strings, the commerce engine name, timing spans, and the
 * relative folder and file names used for local storage.
 */
using System;
using System.IO;

namespace WelneVio.Internals
{
    internal static class Constants
    {
        /// <summary>
        /// The default value to use when sending data
        /// </summary>
        public const string UnknownValue = "Unknown";

        public const string Disconnected = "Disconnected";

        public const string WindowsStoreCommerceEngine = "Windows Store";

        /// <summary>
        /// This is a property rather than a const, so callers read the text at run time instead of
        /// having it compiled into their own assembly.
        /// </summary>
        public static string DefaultCommerceEngine
        {
            get { return WindowsStoreCommerceEngine; }
        }

        /// <summary>
        /// 2.5 minutes, that is 150 seconds.
        /// </summary>
        public static readonly TimeSpan MaxAppInActiveTime = TimeSpan.FromMinutes(2.5);

        public const string LastChanceExceptionsFolder = "AppCrashes";

        public const string LastChanceExceptionFile = "CrashDump";

        public static readonly TimeSpan DurabilityPollingInterval = TimeSpan.FromSeconds(10);

        public static readonly string StorageBaseFolder = "WelneVio";
        /// <summary>
        /// Path.Combine inserts the platform separator, giving WelneVio\Metadata on Windows. These
        /// paths stay relative, so the code that uses them chooses the root.
        /// </summary>
        public static readonly string MetadataStorageLocation = Path.Combine(StorageBaseFolder, "Metadata");
        public static readonly string OutboundQueueFolder = Path.Combine(StorageBaseFolder, "Deliverables");
        public static readonly string OutboundQueueFile = "msgs";
        public static readonly string RetryQueueFolder = Path.Combine(StorageBaseFolder, "Retries");
        public static readonly string RetryQueueFile = "retry";
    }
}
