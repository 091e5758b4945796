using WelneVio.Models.Common;
using System;
using System.Runtime.Serialization;

namespace WelneVio.Models.Commerce
{
    /// <summary>
    /// Used to determine the current runtime license of an application
    /// </summary>
    [DataContract]
    internal class LicenseStatusRecord
    {
        [DataMember]
        public LicenseType License { get; set; }
        [DataMember]
        public long LastCheck { get; set; }
        [DataMember]
        public bool CanFireUpgradeEvent { get; set; }
    }

    /// <summary>
    /// Used to determine the current runtime license of an application
    /// </summary>
    [DataContract]
    internal class LegacyLicenseStatusRecord
    {
        [DataMember]
        public bool IsTrial { get; set; }
        [DataMember]
        public DateTimeOffset LastCheck { get; set; }

        public LicenseStatusRecord Upgrade(LicenseType license)
        {
            return new LicenseStatusRecord
            {
                CanFireUpgradeEvent = IsTrial,
                LastCheck = LastCheck.UtcTicks,
                License = license,
            };
        }
    }
}
