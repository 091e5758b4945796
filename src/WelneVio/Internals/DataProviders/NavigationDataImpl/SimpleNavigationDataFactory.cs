using WelneVio.Internals.InternalErrorLogging;

namespace WelneVio.Internals.DataProviders.NavigationDataImpl
{
    /// <summary>
    /// Returns the name of the current page
    /// </summary>
    internal class SimpleNavigationDataFactory : NavigationDataFactoryBase
    {
        public SimpleNavigationDataFactory(ILogger logger) : base(logger) { }

        public override string GetCurrentPageName()
        {
            return BackingStore.CurrentPageName;
        }
    }
}
