/*
 * Builds and caches the app's identity for reporting. Version, name and publisher come from the
 * current package, the store id comes from CurrentAppProxy with a package fallback, and the locale
 * is the user's home geographic region. GetAppProperties hands back one AppProperties object,
 * which GetAppPropertiesImpl builds on first access and every later caller shares.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Common;
using System;
using Windows.ApplicationModel;
using Windows.System.UserProfile;

namespace WelneVio.Internals.DataProviders.AppPropertiesImpl
{
    class WinRTAppPropertiesFactory : AppPropertiesFactoryBase
    {
        readonly Lazy<AppProperties> _appPropertiesCache;              

        public WinRTAppPropertiesFactory(ILogger logger) : base(logger)
        {
            // Thread-safe mode runs GetAppPropertiesImpl once even under concurrent first calls.
            // If it throws, Lazy keeps that exception and rethrows it on every later Value read.
            _appPropertiesCache = new Lazy<AppProperties>(GetAppPropertiesImpl, true);
        }

        public override AppProperties GetAppProperties()
        {
            return _appPropertiesCache.Value;
        }

        public override string GetLocale()
        {
            try
            {
                return GlobalizationPreferences.HomeGeographicRegion;
            }
            catch (Exception e)
            {
                ErrorLogger.LogError("Unable to capture HomeGeographicRegion", e);
                // Returns a marker instead of throwing, so one unreadable setting does not stop
                // the whole snapshot from being built.
                return Constants.UnknownValue;
            }
        }

        public override string GetAppStoreId()
        {
            //First we try to determine the appId when App is in Trial Mode
            //Otherwise, we default back to retrieval via the Package Current

            string possibleAppId;
            
            try
            {                
                possibleAppId = CurrentAppProxy.AppId.ToString();
            }
            catch (Exception)
            {               
                // Any failure of CurrentAppProxy lands here. An exception from Package.Current
                // itself is not caught and reaches the caller.
                possibleAppId = Package.Current.Id.ResourceId;
            }

            return possibleAppId;
        }

        internal AppProperties GetAppPropertiesImpl()
        {
            var appProperties = new AppProperties();

            PopulatePublisherInformation(appProperties);            
                        
            appProperties.AppStoreId = GetAppStoreId();
            appProperties.Localization = GetLocale();            

            return appProperties;
        }
        
        internal void PopulatePublisherInformation(AppProperties appProperties)
        {
            var package = Package.Current;

            appProperties.AppVersion = string.Format("{0}.{1}.{2}.{3}",
                    package.Id.Version.Major,
                    package.Id.Version.Minor,
                    package.Id.Version.Build,
                    package.Id.Version.Revision);

            appProperties.AppName = package.Id.Name;
            appProperties.Publisher = package.Id.Publisher;
            appProperties.PublisherId = package.Id.PublisherId;
        }
    }
}
