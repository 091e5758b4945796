/*
 * Abstract base classes, one for each data-provider factory interface, that leave every interface
 * member abstract and only store the ILogger given to their constructor. Subclasses reach that
 * logger through the protected ErrorLogger field to report their own failures, and because the
 * field is readonly it is fixed once the base constructor has run. SimpleNavigationDataFactory
 * derives from NavigationDataFactoryBase, whereas SimpleDateTimeFactory implements
 * IDateTimeFactory directly and bypasses this layer.
 */
using System;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Internals.DataProviders
{
    internal abstract class AppPropertiesFactoryBase : IAppPropertiesFactory
    {
        /// <summary>
        /// Assigned only by the constructor; nothing here checks it, so a subclass that passes null
        /// keeps a null logger.
        /// </summary>
        protected readonly ILogger ErrorLogger;

        /// <summary>
        /// The global:: qualified name selects the Models.Common type even if another AppProperties
        /// is visible from this namespace.
        /// </summary>
        public abstract global::WelneVio.Models.Common.AppProperties GetAppProperties();

        public abstract string GetLocale();

        public abstract string GetAppStoreId();

        protected AppPropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }
    }

    internal abstract class DateTimeFactoryBase : IDateTimeFactory
    {
        protected readonly ILogger ErrorLogger;

        /// <summary>
        /// The tuple returns two long values from one call; SimpleDateTimeFactory fills it as
        /// (local ticks, UTC offset ticks).
        /// </summary>
        public abstract System.Tuple<long, long> GetDateTimeAndUtcOffset();

        public abstract long GetDateTime();

        public abstract long GetUtcOffset();

        public abstract long GetUtcDateTime();

        protected DateTimeFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }
    }

    internal abstract class DevicePropertiesFactoryBase : IDevicePropertiesFactory
    {
        protected readonly ILogger ErrorLogger;

        public abstract DeviceProperties GetDeviceProperties();

        public abstract DeviceOrientation GetDeviceOrientation();

        public abstract NetworkConnectivity GetNetworkConnectivity();

        protected DevicePropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }
    }

    internal abstract class WelneVioPropertiesFactoryBase : IWelneVioPropertiesFactory
    {
        protected readonly ILogger ErrorLogger;

        public abstract WelneVioProperties GetWelneVioProperties();

        public abstract string GetSdkVersion();

        public abstract string GetSdkProduct();

        protected WelneVioPropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }
    }

    internal abstract class NavigationDataFactoryBase : INavigationDataFactory
    {
        protected readonly ILogger ErrorLogger;

        public abstract string GetCurrentPageName();

        protected NavigationDataFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }
    }

    internal abstract class UserPropertiesFactoryBase : IUserPropertiesFactory
    {
        protected readonly ILogger ErrorLogger;

        public abstract string GetIpAddress();

        public abstract string GetUserId();

        public abstract UserProperties GetUserProperties();

        public abstract LicenseType GetAppLicense();

        protected UserPropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }
    }
}
