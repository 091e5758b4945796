/*
 * Serializable session-end record, identified by API key and session id, with its end time and UTC
 * offset.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models
{
    [DataContract]
    internal class SessionEnd : SerializableModel
    {
        [DataMember]
        public string ApiKey { get; set; }

        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public long End { get; set; }

        [DataMember]
        public long UtcOffset { get; set; }
    }
}
