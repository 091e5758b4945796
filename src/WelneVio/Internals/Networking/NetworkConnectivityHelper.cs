/*
 * Classifies the device's current internet connection from the Windows connection profile into the
 * SDK's NetworkConnectivity values, and IsInternetAvailable reduces that to a yes/no answer. Only
 * full internet access leads on to an adapter type. A missing profile, local-only or constrained
 * access, and any exception all yield Disconnected, and exceptions are logged first.
 */
using System;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Enums;
using Windows.Networking.Connectivity;

namespace WelneVio.Internals.Networking
{
    internal static class NetworkConnectivityHelper
    {
        public static bool IsInternetAvailable()
        {
            var connectivity = GetNetworkConnectivity();

            // IdentifyNetworkDevice always returns one of these three values, so this is true
            // exactly when the connectivity level is InternetAccess.
            if (connectivity == NetworkConnectivity.Ethernet
                || connectivity == NetworkConnectivity.WiFi
                || connectivity == NetworkConnectivity.Cellular)
                return true;

            return false;
        }

        public static NetworkConnectivity GetNetworkConnectivity()
        {
            try
            {
                var profile = NetworkInformation.GetInternetConnectionProfile();

                if (profile != null)
                {
                    switch (profile.GetNetworkConnectivityLevel())
                    {
                        case NetworkConnectivityLevel.None:
                            return NetworkConnectivity.None;

                        case NetworkConnectivityLevel.LocalAccess:
                            return NetworkConnectivity.Disconnected;

                        case NetworkConnectivityLevel.ConstrainedInternetAccess:
                            return NetworkConnectivity.Disconnected; //NOTE: This is what we want to report to welnevio, it's much less confusing for us and our users.

                        case NetworkConnectivityLevel.InternetAccess:
                            return IdentifyNetworkDevice(profile.NetworkAdapter.IanaInterfaceType);

                        default:
                            return NetworkConnectivity.None;
                    }
                }
                // A null profile is reported as Disconnected rather than None.
                return NetworkConnectivity.Disconnected;
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Error trying to determine device's network capabilities on Windows 8", ex);
                return NetworkConnectivity.Disconnected;
            }
        }

        /// <summary>
        /// Maps the IANA interface type number 6 to Ethernet and 71 to WiFi. The Cellular fallback
        /// covers every other number, so this never returns None or Disconnected.
        /// </summary>
        internal static NetworkConnectivity IdentifyNetworkDevice(uint ianaInterfaceId)
        {
            switch (ianaInterfaceId)
            {
                case 6:
                    return NetworkConnectivity.Ethernet;

                case 71:
                    return NetworkConnectivity.WiFi;

                default:
                    return NetworkConnectivity.Cellular;
            }
        }
    }
}
