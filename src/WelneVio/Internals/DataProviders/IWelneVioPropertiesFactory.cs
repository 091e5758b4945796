namespace WelneVio.Internals.DataProviders
{
    using Models.Common;

    /// <summary>
    /// Collects information about the WelneVio SDK.
    /// </summary>
    internal interface IWelneVioPropertiesFactory
    {
        /// <summary>
        /// Gets the welnevio properties.
        /// </summary>
        WelneVioProperties GetWelneVioProperties();

        /// <summary>
        /// Version and product are also available alone, without building the full
        /// WelneVioProperties.
        /// </summary>
        string GetSdkVersion();

        string GetSdkProduct();
    }
}
