using WelneVio.Internals.InternalErrorLogging;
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
            get { return "application/json"; }
        }

        public void Serialize(Stream stream, T obj)
        {
            _jsonSerializer.WriteObject(stream, obj);
        }

        public T Deserialize(Stream stream)
        {
            var obj = (T)_jsonSerializer.ReadObject(stream);
            return obj;
        }
    }
}
