/*
 * An HTTP sender that gzip-compresses each request body. The payload is serialized to JSON in
 * memory, compressed into a second buffer and copied to a final stream. That stream is wrapped as
 * stream content with gzip encoding, the serializer's content type and the exact compressed
 * length, so the server can decode the body and knows its size up front.
 */
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using WelneVio.Internals.Storage.Serialization;

namespace WelneVio.Internals.Networking.NetworkSenderImpl
{
    class GzipHttpClientNetworkSender : HttpClientNetworkSender
    {
        public GzipHttpClientNetworkSender(HttpClient client)
            : base(client)
        { }

        internal override HttpContent PrepareContent<T>(T payload)
        {
            var serializer = FileSerializerFactory.GetJsonSerializer<T>(false);
            // Not disposed here, because the returned StreamContent reads from it after this
            // method returns.
            var outputStream = new MemoryStream();
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, payload);
                stream.Seek(0, SeekOrigin.Begin);

                using (var gZippedData = new MemoryStream())
                {
                    // leaveOpen is true so that disposing the GZipStream, which flushes the gzip
                    // trailer, does not close gZippedData before it is rewound and copied.
                    using (var outputZipStream = new GZipStream(gZippedData, CompressionMode.Compress, true))
                    {
                        stream.CopyTo(outputZipStream);
                    }
                    gZippedData.Seek(0, SeekOrigin.Begin);
                    gZippedData.CopyTo(outputStream);
                }
            }
            outputStream.Seek(0, SeekOrigin.Begin);

            // write compressed version of event data
            var content = new StreamContent(outputStream);
            content.Headers.ContentEncoding.Add(@"gzip");
            content.Headers.ContentType = new MediaTypeHeaderValue(serializer.HttpContentType);
            // The length is the compressed byte count, not the size of the serialized JSON.
            content.Headers.ContentLength = outputStream.Length;
            return content;
        }
    }
}
