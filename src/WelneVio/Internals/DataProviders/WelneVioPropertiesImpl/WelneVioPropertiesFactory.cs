/*
 * Reports the SDK's identity: a fixed product name, and a version string read from this assembly's
 * metadata and cached per factory instance. GetWelneVioProperties and GetSdkVersion both return
 * that cached version.
 */
using System;
using System.Reflection;
using WelneVio.Models.Common;

namespace WelneVio.Internals.DataProviders.WelneVioPropertiesImpl
{
    internal class WelneVioPropertiesFactory : IWelneVioPropertiesFactory
    {
        /// <summary>
        /// The reflection in GetVersionNumber runs only on the first Value read, and later calls
        /// reuse the string.
        /// </summary>
        private Lazy<string> _versionNumberCache = new Lazy<string>(GetVersionNumber);

        public WelneVioProperties GetWelneVioProperties()
        {
            return new WelneVioProperties()
            {
                SdkVersion = _versionNumberCache.Value
            };
        }

        public string GetSdkVersion()
        {
            return _versionNumberCache.Value;
        }

        public string GetSdkProduct()
        {
            return "WelneVioAnalyticsWinRT";
        }

        internal static string GetVersionNumber()
        {
            var sdkAssembly = typeof (WelneVioPropertiesFactory).GetTypeInfo().Assembly;

            return sdkAssembly.GetName().Version.ToString(4); // 4 is the max number of values we're going to have in the four places in the SemVer Major.Minor.Build.Revision
        }
    }
}
