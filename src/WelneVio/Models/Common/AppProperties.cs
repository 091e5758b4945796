using System.Runtime.Serialization;
using Windows.ApplicationModel;

namespace WelneVio.Models.Common
{
    /// <summary>
    /// Partial DTO-ish class used to help populate session information and dimensions that we expect to
    /// remain the same throughout the lifetime of a device.
    /// </summary>
    [DataContract]
    internal class AppProperties
    {
        [DataMember]
        public string Publisher { get; set; }
        [DataMember]
        public string PublisherId { get; set; }
        [DataMember]
        public string AppVersion { get; set; }
        [DataMember]
        public string AppName { get; set; }
        [DataMember]
        public string AppStoreId { get; set; }
        [DataMember]
        public string Localization { get; set; }
    }
}
