/*
 * Sends an OutboundMessage through HttpClient and reports the outcome as an ApiResponse.
 * PrepareMessage builds the request from the message's method, URI and payload. It gets the body
 * from the virtual PrepareContent, so a subclass can change only the encoding. Each SendMessage
 * overload maps the HTTP response through ProcessHttpResponse, and turns a failed send into a
 * synthetic 500 response that still carries the message.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.Storage.Serialization;
using WelneVio.Models;

namespace WelneVio.Internals.Networking.NetworkSenderImpl
{
    class HttpClientNetworkSender : INetworkSender
    {
        internal readonly HttpClient Client;

        public HttpClientNetworkSender(HttpClient client)
        {
            Client = client;
        }

        /// <summary>
        /// ResponseHeadersRead lets the send complete once headers arrive, since only the status is
        /// used. If the send fails, x.Result throws an AggregateException inside the continuation.
        /// The await rethrows it, and the catch turns it into a 500 failure.
        /// </summary>
        public async Task<ApiResponse> SendMessage(OutboundMessage message)
        {
            try
            {
                var request = PrepareMessage(message);
                return await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead)
                    .ContinueWith(x => ProcessHttpResponse(x.Result, message));
            }
            catch (AggregateException)
            {
              return new ApiResponse()
                    {
                        HttpStatus = (int)HttpStatusCode.InternalServerError,
                        IsSuccess = false,
                        Message = message
                    };
            }
        }

        /// <summary>
        /// Same as the overload above, but the token can cancel the send. A cancelled send also
        /// throws from x.Result, so it comes back as a 500 failure rather than as a cancelled task.
        /// </summary>
        public async Task<ApiResponse> SendMessage(OutboundMessage message, CancellationToken cancellationToken)
        {
            try
            {
                var request = PrepareMessage(message);
                return await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
                    .ContinueWith(x => ProcessHttpResponse(x.Result, message));
            }
            catch (AggregateException)
            {
                return new ApiResponse()
                                           {
                                               HttpStatus = (int) HttpStatusCode.InternalServerError,
                                               IsSuccess = false,
                                               Message = message
                                           };
            }
        }

        /// <summary>
        /// The response is disposed once its status code and success flag are copied.
        /// IsSuccessStatusCode is true only for 2xx codes. The original message travels with the
        /// result so the caller can retry it.
        /// </summary>
        public ApiResponse ProcessHttpResponse(HttpResponseMessage responseMessage, OutboundMessage originalMessage)
        {
            using (responseMessage)
            {
                return new ApiResponse()
                {
                    HttpStatus = (int)responseMessage.StatusCode,
                    Message = originalMessage,
                    IsSuccess = responseMessage.IsSuccessStatusCode
                };
            }
        }

        /// <summary>
        /// The method string is used as given, so any verb the message holds becomes the request
        /// method.
        /// </summary>
        internal HttpRequestMessage PrepareMessage(OutboundMessage message)
        {
            var serializedContent = PrepareContent(message.Payload);
            return new HttpRequestMessage(new HttpMethod(message.HttpMethod), message.DestinationUri) {Content = serializedContent};
        }

        /// <summary>
        /// Serializes into a memory stream, rewinds it and reads it back as text for StringContent.
        /// The content type set afterwards replaces StringContent's default text/plain header with
        /// the serializer's type.
        /// </summary>
        internal virtual HttpContent PrepareContent<T>(T payload)
        {
            var serializer = FileSerializerFactory.GetJsonSerializer<T>(false);
            using (var outStream = new MemoryStream())
            using (var reader = new StreamReader(outStream))
            {
                serializer.Serialize(outStream, payload);
                outStream.Seek(0, SeekOrigin.Begin);
                var dataAsString = reader.ReadToEnd();
                var content = new StringContent(dataAsString);
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(serializer.HttpContentType);
                return content;
            }
        }
    }
}
