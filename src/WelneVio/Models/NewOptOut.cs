/*
 * Serializable opt-out record for a user, holding the do-not-track and unsubscribed flags with
 * creation time and UTC offset; both flags default to false.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models
{
    [DataContract]
    internal class NewOptOut : SerializableModel
    {
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string ApiKey { get; set; }

        [DataMember]
        public long Created { get; set; }

        [DataMember]
        public long UtcOffset { get; set; }

        [DataMember]
        public bool DontTrack { get; set; }

        [DataMember]
        public bool Unsubscribed { get; set; }
    }
}
