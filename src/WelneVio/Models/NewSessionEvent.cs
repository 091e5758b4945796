/*
 * Defines the record for a named event within a session, plus extension methods that fill its two
 * optional maps. MetaData and Parameters stay null until a setter first needs them. Each setter
 * creates the missing map, then writes entries by indexer, so later values replace earlier ones
 * under the same key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Models
{
    [DataContract]
    internal class NewSessionEvent : SerializableModel
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string ApiKey { get; set; }
        [DataMember]
        public string UserId { get; set; }
        [DataMember]
        public string SessionId { get; set; }
        [DataMember]
        public string Event { get; set; }
        [DataMember]
        public SessionEventType EventType { get; set; }
        [DataMember]
        public AppProperties AppProperties { get; set; }
        [DataMember]
        public DeviceProperties DeviceProperties { get; set; }
        [DataMember]
        public WelneVioProperties WelneVioProperties { get; set; }
        /// <summary>
        /// Both maps are skipped during serialization while null, but once created, even an empty
        /// map is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public IDictionary<string, string> MetaData { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public IDictionary<string, string> Parameters { get; set; }
        [DataMember]
        public string PageName { get; set; }
        [DataMember]
        public long Created { get; set; }
        [DataMember]
        public long UtcOffset { get; set; }
    }

    internal static class SessionEventExtensions
    {
        /// <summary>
        /// Example: on an event with no MetaData, calling this with key a and value 1 creates the
        /// map and stores a=1.
        /// </summary>
        internal static void SetMetaDataValue(this NewSessionEvent sessionEvent, string key, string value)
        {
            CreateMetaDataIfDoesNotExist(sessionEvent);
            sessionEvent.MetaData[key] = value;
        }

        /// <summary>
        /// The map is created before the loop, so even an empty values map leaves MetaData
        /// non-null. A null values map throws in the foreach after that.
        /// </summary>
        internal static void SetMetaDataValue(this NewSessionEvent sessionEvent, IDictionary<string, string> values)
        {
            CreateMetaDataIfDoesNotExist(sessionEvent);
            // Indexer assignment overwrites duplicates instead of throwing as Add would: {a=1}
            // merged with {a=2, b=3} gives {a=2, b=3}.
            foreach (var item in values)
            {
                sessionEvent.MetaData[item.Key] = item.Value;
            }
        }

        internal static void SetParameterValue(this NewSessionEvent sessionEvent, string key, string value)
        {
            CreateParametersIfDoesNotExist(sessionEvent);
            sessionEvent.Parameters[key] = value;
        }

        internal static void SetParameterValue(this NewSessionEvent sessionEvent, IDictionary<string, string> values)
        {
            CreateParametersIfDoesNotExist(sessionEvent);
            foreach(var item in values)
            {
                sessionEvent.Parameters[item.Key] = item.Value;
            }
        }

        private static void CreateMetaDataIfDoesNotExist(NewSessionEvent sessionEvent)
        {
            if (sessionEvent.MetaData == null)
            {
                sessionEvent.MetaData = new Dictionary<string, string>();
            }
        }

        private static void CreateParametersIfDoesNotExist(NewSessionEvent sessionEvent)
        {
            if (sessionEvent.Parameters == null)
            {
                sessionEvent.Parameters = new Dictionary<string, string>();
            }
        }
    }
}
