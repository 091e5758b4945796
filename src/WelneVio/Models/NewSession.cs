/*
 * Serializable session-start record: the session id and start time with UTC offset, plus the app,
 * device, SDK, connection, orientation and user blocks. SessionEnd, NewSessionEvent and the other
 * models carry the same SessionId field.
 */
using System.Runtime.Serialization;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Models
{
    [DataContract]
    internal class NewSession : SerializableModel
    {
        [DataMember]
        public string ApiKey { get; set; }

        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public long Start { get; set; }

        [DataMember]
        public long UtcOffset { get; set; }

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
    }
}
