using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelneVio.Tests
{
    /// <summary>
    /// The SDK's singletons are process-wide: every test runs in this one collection, after the SDK
    /// was initialized with two keys against a temporary local folder and a loopback service.
    /// </summary>
    public sealed class SdkFixture : IDisposable
    {
        /// <summary>
        /// Order matters: ReportingStreams[0] is expected to be "key-a" in RuleTests.
        /// </summary>
        public static readonly string[] Keys = { "key-a", "key-b" };

        public SdkFixture()
        {
            LocalFolder = Directory.CreateTempSubdirectory("welnevio-tests").FullName;
            // These variables must be set before Initialize so that the SDK picks them up. Service
            // is created by its initializer before this body runs, so its Url is already set.
            Environment.SetEnvironmentVariable("WINRT_LOCAL_FOLDER", LocalFolder);
            Environment.SetEnvironmentVariable("WELNEVIO_API_DOMAIN", Service.Url);

            AnalyticClient.Initialize(Keys);
            // Initialization finishes asynchronously. Until returns false after 15 s instead of
            // throwing, and that result is ignored here.
            Until(() => AnalyticClient.IsInitialized);
        }

        public Loopback Service { get; } = new Loopback();

        public string LocalFolder { get; }

        /// <summary>Waits (at most 15 s) until the condition holds.</summary>
        public static bool Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (!condition() && DateTime.UtcNow < deadline)
                Thread.Sleep(100);
            // Checks once more so that a condition which became true at the deadline still counts.
            return condition();
        }

        public static string Str(JsonElement message, string name)
        {
            JsonElement value;
            // Returns null when the member is missing or is not a string.
            return message.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        /// <summary>A dictionary member, sent as a list of Key/Value pairs.</summary>
        public static Dictionary<string, string> Pairs(JsonElement message, string name)
        {
            return message.GetProperty(name).EnumerateArray().ToDictionary(x => x.GetProperty("Key").GetString(), x => x.GetProperty("Value").GetString());
        }

        public void Dispose()
        {
            Service.Dispose();
        }
    }

    [CollectionDefinition("SDK")]
    public class SdkCollection : ICollectionFixture<SdkFixture>
    {
    }
}
