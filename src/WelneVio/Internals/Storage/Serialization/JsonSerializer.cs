/*
 * Adapts a supplied DataContractJsonSerializer to the ISerializer interface. Serialize writes an
 * object to a stream as JSON, and Deserialize reads one back and casts it to T. HttpContentType
 * reports the JSON content type taken from NetworkConstants.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;

namespace WelneVio.Internals.Storage.Serialization
{
    internal sealed class JsonSerializer<T> : ISerializer<T>
    {
        private readonly DataContractJsonSerializer _jsonSerializer;

        public JsonSerializer(DataContractJsonSerializer jsonSerializer)
        {
            _jsonSerializer = jsonSerializer;
        }


        public string HttpContentType
        {
            get { return NetworkConstants.JsonHttpContentType; }
        }

        public void Serialize(Stream stream, T obj)
        {
            _jsonSerializer.WriteObject(stream, obj);
        }

        public T Deserialize(Stream stream)
        {
            // The cast throws InvalidCastException when the object read is not a T.
            return (T)_jsonSerializer.ReadObject(stream);
        }
    }
}
