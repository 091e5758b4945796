/*
 * Serializable block carrying the SDK version string inside session, event, log and transaction
 * models.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Common
{
    [DataContract]
    internal class WelneVioProperties
    {
        [DataMember]
        public string SdkVersion { get; set; }
    }
}
