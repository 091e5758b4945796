/*
 * Serializable money value for a transaction: a currency string paired with a double amount, kept
 * as separate fields.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Enums
{
    [DataContract]
    internal class TransactionValue
    {
        [DataMember]
        public string Currency { get; set; }

        [DataMember]
        public double Amount { get; set; }
    }
}
