/*
 * Defines the common base for outgoing models and the purchase record. A NewCommercialTransaction
 * carries the same session, app, device, SDK, connection, orientation and user blocks as the other
 * models, plus product, market, amount, transaction type and purchase engine.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Models
{
    /// <summary>
    /// The KnownType list lets a data-contract serializer write and read any of these six
    /// subclasses wherever SerializableModel is the declared type. A new model type that is missing
    /// from this list fails there.
    /// </summary>
    [DataContract]
    [KnownType(typeof(NewSession))]
    [KnownType(typeof(SessionEnd))]
    [KnownType(typeof(NewLogMessage))]
    [KnownType(typeof(NewCommercialTransaction))]
    [KnownType(typeof(NewSessionEvent))]
    [KnownType(typeof(NewOptOut))]
    internal class SerializableModel
    {

    }

    [DataContract]
    internal class NewCommercialTransaction : SerializableModel
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ApiKey { get; set; }

        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public AppProperties AppProperties { get; set; }

        [DataMember]
        public DeviceProperties DeviceProperties { get; set; }

        [DataMember]
        public WelneVioProperties WelneVioProperties { get; set; }

        [DataMember]
        public NetworkConnectivity Connection { get; set; }

        [DataMember]
        public DeviceOrientation Orientation { get; set; }

        [DataMember]
        public UserProperties User { get; set; }

        /// <summary>
        /// Left out of the output when null, rather than written as a null value.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public IDictionary<string, string> Parameters { get; set; }

        [DataMember]
        public string PageName { get; set; }

        [DataMember]
        public long Created { get; set; }

        [DataMember]
        public long UtcOffset { get; set; }

        [DataMember]
        public string ProductId { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string CurrentMarket { get; set; }

        [DataMember]
        public TransactionValue TransactionAmount { get; set; }

        [DataMember]
        public CommerceType TransactionType { get; set; }

        [DataMember]
        public string PurchaseEngine { get; set; }
    }
}
