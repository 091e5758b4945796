/*
 * Six connectivity states; None has the value 0 and so is the default.
 */
namespace WelneVio.Models.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    internal enum NetworkConnectivity
    {
        None,
        Disconnected,
        Cellular,
        WiFi,
        Ethernet,
        Blocked
}
}
