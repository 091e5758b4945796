/*
 * Serializable error record attached to a NewLogMessage, carrying every field as text.
 */
using System.Runtime.Serialization;
using WelneVio.Models.Enums;

namespace WelneVio.Models.Common
{
    [DataContract]
    internal class MKException
    {
        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Because this is a string, whatever line text the producer supplies passes through
        /// without parsing.
        /// </summary>
        [DataMember]
        public string LineNumber { get; set; }

        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public string ErrorType { get; set; }
    }
}
