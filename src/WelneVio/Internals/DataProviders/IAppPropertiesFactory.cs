namespace WelneVio.Internals.DataProviders
{
    using Models.Common;

    /// <summary>
    /// Collects information about the current application
    /// </summary>
    internal interface IAppPropertiesFactory
    {
        AppProperties GetAppProperties();

        /// <summary>
        /// Locale and store id are also exposed on their own, without building the full
        /// AppProperties.
        /// </summary>
        string GetLocale();

        string GetAppStoreId();
    }
}
