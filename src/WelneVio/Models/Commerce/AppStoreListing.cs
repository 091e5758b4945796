using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelneVio.Models.Commerce
{
    /// <summary>
    /// DTO class used to determine prices and information of in-app purchases. Partially used to serialize
    /// the result from direct-to-store inventory checks.
    /// </summary>
    [DataContract]
    internal class AppStoreListing
    {
        [DataMember]
        public string AgeRating { get; set; }
        [DataMember]
        public string CurrentMarket { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public double Price { get; set; }
        [DataMember]
        public string Currency { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public IDictionary<string, InAppPurchaseListing> ProductListings { get; set; }
    }

    /// <summary>
    /// DTO class used to determine prices and information of in-app purchases. Partially used to serialize
    /// the result from direct-to-store inventory checks.
    /// </summary>
    [DataContract]
    internal class InAppPurchaseListing
    {
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public double Price { get; set; }
        [DataMember]
        public string CurrentMarket { get; set; }
        [DataMember]
        public string Currency { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ProductId { get; set; }
    }
}
