/*
 * Holds shared file names and one fixed expiry value, as constants and static fields that other
 * code in the assembly reads.
 */
namespace WelneVio.Internals
{
    internal static class WinRTConstants
    {
        /// <summary>
        /// Being const, this value is built into each place that uses it when that code compiles.
        /// </summary>
        public const long DeveloperLicenseExpiresDate = 504911232000000000;
        public static readonly string DeviceIdFileName = "DeviceId";
        public static readonly string LegacyLicenseStatusFileName = "LicenseStatus";
        public static readonly string ModernLicenseStatusFileName = "ModernLicenseStatus";
        public static string AppStoreCacheFile = "AppStoreCache";
        public static readonly string OptOutFile = "OptOutPreferences";
    }
}
