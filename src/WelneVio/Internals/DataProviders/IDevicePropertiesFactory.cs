namespace WelneVio.Internals.DataProviders
{
    using Models.Common;
    using Models.Enums;

    /// <summary>
    /// Gathers information about the device on which the application is running.
    /// </summary>
    internal interface IDevicePropertiesFactory
    {
        /// <summary>
        /// Gathers the info and uses it to populate the device properties object.
        /// </summary>
        DeviceProperties GetDeviceProperties();

        /// <summary>
        /// The WinRT implementation reads these on each call, while device properties are cached
        /// once.
        /// </summary>
        DeviceOrientation GetDeviceOrientation();
        NetworkConnectivity GetNetworkConnectivity();
    }
}
