/*
 * Serializable user block shared by sessions, log messages and transactions: ids, contact email,
 * app license type and expiry, IP address and in-app purchase licenses.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelneVio.Models.Common
{
    [DataContract]
    internal class UserProperties
    {
        /// <summary>
        /// The list starts empty so callers can add to it without a null check. Data-contract
        /// deserialization skips constructors, so this does not apply there.
        /// </summary>
        public UserProperties()
        {
            InAppPurchaseLicenses = new List<InAppPurchaseLicense>();
        }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string DeveloperDefinedId { get; set; }

        [DataMember]
        public string ContactEmail { get; set; }

        [DataMember]
        public LicenseType AppLicense { get; set; }

        [DataMember]
        public long? AppLicenseExpires { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public IList<InAppPurchaseLicense> InAppPurchaseLicenses { get; set; }
    }
}
