using System.Collections.Generic;
using System.Runtime.Serialization;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Models
{
    /// <summary>
    /// Must stay in SerializableModel's KnownType list. Exception and State are left out when null.
    /// The tests read LogLevel as a number and expect Trace 0, Info 1, Debug 2, Error 3 and Fatal
    /// 4.
    /// </summary>
    [DataContract]
    internal class NewLogMessage : SerializableModel
    {
        [DataMember]
        public string ApiKey { get; set; }

        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// The LogLevel of the specific message.
        /// </summary>
        [DataMember]
        public MKLogLevel LogLevel { get; set; }

        /// <summary>
        /// Any exceptions that were thrown within the application
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public MKException Exception { get; set; }

        /// <summary>
        /// Custom set message passed by library consumer
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Date this log entry was passed by library consumer
        /// </summary>
        [DataMember]
        public long DateCreated { get; set; }

        /// <summary>
        /// Sent next to DateCreated so the receiver can place the time.
        /// </summary>
        [DataMember]
        public long UtcOffset { get; set; }

        [DataMember]
        public string PageName { get; set; }

        /// <summary>
        /// Log specific metadata
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public IDictionary<string, string> State { get; set; }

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

        [DataMember]
        public string SessionId { get; set; }
    }
}
