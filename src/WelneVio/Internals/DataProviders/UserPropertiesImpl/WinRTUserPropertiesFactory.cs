using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Store;
using Windows.Networking.Connectivity;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;

namespace WelneVio.Internals.DataProviders.UserPropertiesImpl
{
    /// <summary>
    /// Collects license, IP address and user id. UserId is static, so once resolved it is shared by
    /// every instance in the process.
    /// </summary>
    class WinRTUserPropertiesFactory : UserPropertiesFactoryBase
    {
        readonly IFileStore<Guid> _legacyUserIdFileStore;
        readonly object _userIdLock = new object();
        internal static string UserId = null;

        readonly ExpiringLazy<UserProperties> _userProperties;

        public WinRTUserPropertiesFactory(ILogger logger, IFileStore<Guid> legacyUserIdFileStore)
            : base(logger)
        {            
            // GetUserProperties and GetAppLicense both read this one ExpiringLazy, which is given
            // a 30-second lifetime.
            _userProperties = new ExpiringLazy<UserProperties>(GetUserPropertiesInternal, TimeSpan.FromSeconds(30));
            _legacyUserIdFileStore = legacyUserIdFileStore;
        }

        public override UserProperties GetUserProperties()
        {
            return _userProperties.Value;
        }

        public override LicenseType GetAppLicense()
        {
            return _userProperties.Value.AppLicense;
        }

        UserProperties GetUserPropertiesInternal()
        {
            var userProperties = new UserProperties();

            MapLicenseInformation(userProperties);                        
            userProperties.IpAddress = GetIpAddress();
            userProperties.UserId = GetUserId();
            return userProperties;
        }

        /// <summary>
        /// Returns the canonical name of the host entry on the adapter behind the internet profile.
        /// It gives Disconnected when there is no profile or no matching entry, and the unknown
        /// value when an error is thrown.
        /// </summary>
        public override string GetIpAddress()
        {
            try
            {
                var networkProfile = NetworkInformation.GetInternetConnectionProfile();
                if (networkProfile != null
                    && networkProfile.NetworkAdapter != null)
                {
                    var hostnames = NetworkInformation.GetHostNames();
                    var firstHostName =
                        hostnames.FirstOrDefault(
                            hn =>
                                hn.IPInformation != null
                                && hn.IPInformation.NetworkAdapter != null
                                && hn.IPInformation.NetworkAdapter.NetworkAdapterId ==
                                networkProfile.NetworkAdapter.NetworkAdapterId);

                    if (firstHostName != null)
                        return firstHostName.CanonicalName;
                }
                              
                return Constants.Disconnected;
            }
            catch (Exception e)
            {
                ErrorLogger.LogError("Encountered error when attempting to resolve IP address", e);
                return Constants.UnknownValue;
            }
        }

        /// <summary>
        /// Returns back the device's unique id.
        /// 
        /// If the UniqueId is located in the apps storage, we return that value.
        /// If it is NOT, we go through the dance of loading the legacy one (from previews builds) and start using that instead.
        ///     If we do find a legacy user id, we migrate to using that instead. (We would love to switch over to an older 
        ///     DeviceId via the clientDeviceInformation, but it is an unstable API and already differs from the pre-existing
        ///     UserId we have out in the field)
        /// </summary>
        /// <returns></returns>
        public override string GetUserId()
        {
            // This check outside the lock skips locking once the id is set. The second check
            // inside the lock stops a thread that waited from resolving the id again.
            if (!string.IsNullOrEmpty(UserId))
                return UserId;

            lock (_userIdLock)
            {
                if (!string.IsNullOrEmpty(UserId))
                    return UserId;

                var legacyFileExistsTask = _legacyUserIdFileStore.FileExists(Constants.MetadataStorageLocation, WinRTConstants.DeviceIdFileName);
                legacyFileExistsTask.Wait();

                //If there is a legacy user Id, we handle that instead. Otherwise load the new one.
                if (legacyFileExistsTask.Result)
                {
                    try
                    {
                        var userIdTask = _legacyUserIdFileStore.ReadFromFile(Constants.MetadataStorageLocation, WinRTConstants.DeviceIdFileName);
                        userIdTask.Wait();

                        // An empty Guid counts as no legacy id. The file is deleted and the device
                        // id is used instead.
                        if (userIdTask.Result != new Guid())
                        {
                            UserId = userIdTask.Result.ToString();
                            return UserId;
                        }

                        // After the legacy file is deleted, later lookups take the
                        // EasClientDeviceInformation id.
                        _legacyUserIdFileStore.DeleteFile(Constants.MetadataStorageLocation, WinRTConstants.DeviceIdFileName);
                    }
                    catch (Exception e)
                    {
                        ErrorLogger.LogError("Found a legacy user id, but was unable to deserialize it. Using DeviceId instead", e);
                        try
                        {
                            _legacyUserIdFileStore.DeleteFile(Constants.MetadataStorageLocation, WinRTConstants.DeviceIdFileName);
                        }
                        catch { }
                    }

                }

                // This is reached when there is no legacy file, when it held an empty Guid, or
                // when reading it failed.
                var info = new EasClientDeviceInformation();
                UserId = info.Id.ToString();
                return UserId;
            }
        }

        /// <summary>
        /// A trial counts as Developer only when it is both inactive and carries the sentinel
        /// expiration described below. Any other trial is Trial, and every non-trial is Purchased.
        /// </summary>
        internal void MapLicenseInformation(UserProperties userProperties)
        {
            var license = GetInternalAppLicense();            

            //We determine the IAP products as well...
            userProperties.InAppPurchaseLicenses = ParseIAPLicenses(license);

            //We determine trial
            if (license.IsTrial)
            {
                //This case specifically covers Test Flight users who haven't activated their Test Flight license yet
                //and fall back to an expiration date of jan 01 1601
                if (!license.IsActive && license.ExpirationDate.UtcTicks == 504911232000000000L)
                {
                    userProperties.AppLicense = LicenseType.Developer;
                }
                else
                {
                    userProperties.AppLicense = LicenseType.Trial;
                }
            }
            else
            {
                userProperties.AppLicense = LicenseType.Purchased;
            }

            // Stored as UTC ticks, in 100 ns units counted from 0001-01-01.
            userProperties.AppLicenseExpires = license.ExpirationDate.UtcTicks;            
        }

        internal LicenseInformation GetInternalAppLicense()
        {
            return CurrentAppProxy.LicenseInformation;
        }

        /// <summary>
        /// Always returns a list, never null, and it is empty when there is no license or no
        /// product licenses. Only the values of the product map are used, not its keys.
        /// </summary>
        internal IList<InAppPurchaseLicense> ParseIAPLicenses(LicenseInformation appLicense)
        {
            var applicationLicenses = new List<InAppPurchaseLicense>();
            if (appLicense != null && appLicense.ProductLicenses != null)
            {
                applicationLicenses = (from x in appLicense.ProductLicenses.Select(x => x.Value)
                                       select new InAppPurchaseLicense()
                                       {
                                           ProductId = x.ProductId,
                                           ExpirationDate = x.ExpirationDate.UtcTicks,
                                           IsActive = x.IsActive
                                       }).ToList();
            }

            return applicationLicenses;
        }
    }
}
