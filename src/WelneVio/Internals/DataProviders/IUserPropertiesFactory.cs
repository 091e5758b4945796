namespace WelneVio.Internals.DataProviders
{
    using System.Net.NetworkInformation;
    using global::Windows.Networking;
    using global::Windows.Security.ExchangeActiveSyncProvisioning;

    using Models.Common;

    using LicenseType = Models.Common.LicenseType;

    /// <summary>
    /// Small class that can gather user specific information.
    /// </summary>
    internal interface IUserPropertiesFactory
    {
        /// <summary>
        /// Gets the IP Address of the device the user is using
        /// </summary>
        string GetIpAddress();

        /// <summary>
        /// Gets the device id as the user id
        /// </summary>
        string GetUserId();

        /// <summary>
        /// Gets the user properties.
        /// </summary>
        UserProperties GetUserProperties();
        /// <summary>
        /// The alias above pins LicenseType to Models.Common, so no other imported type of that
        /// name is picked. Result is Trial, Purchased or Developer.
        /// </summary>
        LicenseType GetAppLicense();
    }
}
