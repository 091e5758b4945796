/*
 * A single shared registry of the six data-provider factories, built once when the class is first
 * used. SetFactories wires up the concrete WinRT and simple implementations. It passes
 * LoggingManager.Instance to the factories that take a logger and gives a Guid file store to the
 * user-properties factory. The static field initializer stores the result for Instance. The
 * properties have private setters, so the set of factories never changes after construction.
 */
using WelneVio.Internals.DataProviders.AppPropertiesImpl;
using WelneVio.Internals.DataProviders.DateTimeImpl;
using WelneVio.Internals.DataProviders.DevicePropertiesImpl;
using WelneVio.Internals.DataProviders.NavigationDataImpl;
using WelneVio.Internals.DataProviders.UserPropertiesImpl;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage;
using WelneVio.Internals.DataProviders.WelneVioPropertiesImpl;

namespace WelneVio.Internals.DataProviders
{
    /// <summary>
    /// Exposes factories that generate various .Common objects containing 
    /// information related to an app's running environment
    /// </summary>
    internal class DataProviders
    {
        /// <summary>
        /// Returns the same object on every call; no lock is needed because static initialization
        /// finishes before any access.
        /// </summary>
        public static DataProviders Instance {
            get
            {
                return _instance;
            } 
        }

        /* STATIC DATAPROVIDER FACTORY */

        private static DataProviders SetFactories()
        {
            // Reading LoggingManager.Instance here runs that class's own static initialization
            // first, so its logger exists before any factory receives it.
            return new DataProviders(new WinRTAppPropertiesFactory(LoggingManager.Instance),
                                     new SimpleDateTimeFactory(),
                                     new WinRTDevicePropertiesFactory(LoggingManager.Instance),
                                     new SimpleNavigationDataFactory(LoggingManager.Instance),
                                     new WinRTUserPropertiesFactory(LoggingManager.Instance, global::WelneVio.Internals.Storage.FileStoreFactory.GetFileStore<System.Guid>(null)),
                                     new WelneVioPropertiesFactory());
        }

        /// <summary>
        /// SetFactories runs during type initialization. An exception from any factory constructor
        /// would surface as a TypeInitializationException on every later use of this type.
        /// </summary>
        private static DataProviders _instance = SetFactories();

        /// <summary>
        /// Protected rather than private, so a subclass can supply its own factories, though
        /// Instance always returns the object built by SetFactories.
        /// </summary>
        protected DataProviders(IAppPropertiesFactory appPropertiesFactory,
                                IDateTimeFactory dateTimeFactory,
                                IDevicePropertiesFactory devicePropertiesFactory,
                                INavigationDataFactory navigationDataFactory,
                                IUserPropertiesFactory userPropertiesFactory,
                                IWelneVioPropertiesFactory welneVioPropertiesFactory)
        {
            AppPropertiesFactory = appPropertiesFactory;
            DateTimeFactory = dateTimeFactory;
            DevicePropertiesFactory = devicePropertiesFactory;
            NavigationDataFactory = navigationDataFactory;
            UserPropertiesFactory = userPropertiesFactory;
            WelneVioPropertiesFactory = welneVioPropertiesFactory;
        }

        public IAppPropertiesFactory AppPropertiesFactory { get; private set; }

        public IDateTimeFactory DateTimeFactory { get; private set; }

        public IDevicePropertiesFactory DevicePropertiesFactory { get; private set; }

        public INavigationDataFactory NavigationDataFactory { get; private set; }

        public IUserPropertiesFactory UserPropertiesFactory { get; private set; }

        public IWelneVioPropertiesFactory WelneVioPropertiesFactory { get; private set; }
    }
}
