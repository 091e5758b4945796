/*
 * Serializable record of an exception's type, message and stack trace, tied to a session by its
 * SessionId, with all fields kept as strings.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Exceptions
{
    [DataContract]
    internal class LastChanceExceptionRecord
    {
        [DataMember]
        public string ExceptionType { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public string SessionId { get; set; }
    }
}
