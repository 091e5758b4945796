/*
 * Creates the sender for outbound messages. The default is the plain, uncompressed HttpClient
 * sender, not the gzip variant.
 */
using System.Net.Http.Headers;
using WelneVio.Internals.DataProviders;

namespace WelneVio.Internals.Networking.NetworkSenderImpl
{
    static class NetworkSenderFactory
    {
        public static INetworkSender GetNetworkSender()
        {
            return GetHttpClientSender();
        }

        public static INetworkSender GetHttpClientSender()
        {
            var sdkFactory = DataProviders.DataProviders.Instance.WelneVioPropertiesFactory;
            // Each call makes a new HttpClient whose User-Agent carries the SDK product name and
            // version from the properties factory.
            var client = new System.Net.Http.HttpClient();
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(sdkFactory.GetSdkProduct(), sdkFactory.GetSdkVersion()));
            return new HttpClientNetworkSender(client);
        }
    }
}
