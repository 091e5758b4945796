/*
 * Serializable record of one in-app product license, listed per user in
 * UserProperties.InAppPurchaseLicenses.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Common
{
    [DataContract]
    internal class InAppPurchaseLicense
    {
        [DataMember]
        public string ProductId { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        /// <summary>
        /// Nullable, so an unset expiry is written as null, not zero.
        /// </summary>
        [DataMember]
        public long? ExpirationDate { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
    }
}
