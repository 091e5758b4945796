using WelneVio.Models.Enums;
using System.Runtime.Serialization;

namespace WelneVio.Models.Common
{
    /// <summary>
    /// Partial DTO-ish class used to help populate session information and dimensions that we expect to
    /// remain the same throughout the lifetime of a device.
    /// </summary>
    [DataContract]
    internal class DeviceProperties
    {
        [DataMember]
        public string DPI { get; set; }
        [DataMember]
        public PlatformArchitecture Architecture { get; set; }
        [DataMember]
        public string OSName { get; set; }
        [DataMember]
        public string OSVersion { get; set; }
        [DataMember]
        public string DeviceModel { get; set; }
        [DataMember]
        public string DeviceManufacturer { get; set; }
        [DataMember]
        public string CarrierName { get; set; }
        [DataMember]
        public string ScreenResolution { get; set; }
    }
}
