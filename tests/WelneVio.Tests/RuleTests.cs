/*
 * Tests smaller SDK rules: mapping a store licence and a formatted store price, an expiring lazy
 * value, exception mapping, composite-client delivery to per-key streams, and opt-out preferences
 * read through a stub file store. The licence test resets the simulated store licence in finally,
 * because SDK state is shared across the whole collection.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Clients.Composite;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.DataProviders.WindowsStoreImpl;
using WelneVio.Internals.DataProviders.UserPropertiesImpl;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Queuing;
using WelneVio.Models;
using WelneVio.Internals.Storage;
using WelneVio.Models.Common;
using Windows.ApplicationModel.Store;
using Windows.Foundation.Collections;
using Xunit;

namespace WelneVio.Tests
{
    [Collection("SDK")]
    public class RuleTests
    {
        [Theory]
        [InlineData(true, true, 0L, "Trial")]
        [InlineData(false, true, 504911232000000000L, "Developer")]
        [InlineData(true, false, 0L, "Purchased")]
        public void TheStoreLicence_MapsToTheAppLicence(bool isActive, bool isTrial, long expirationTicks, string expected)
        {
            // 0 stands for no expiry and maps to DateTimeOffset.MaxValue; other rows pass a fixed
            // tick count in UTC.
            var expiration = expirationTicks == 0 ? DateTimeOffset.MaxValue : new DateTimeOffset(expirationTicks, TimeSpan.Zero);
            CurrentApp.SetLicense(isActive, isTrial, expiration);
            try
            {
                var userProperties = new UserProperties();
                new WinRTUserPropertiesFactory(LoggingManager.Instance, FileStoreFactory.GetFileStore<Guid>()).MapLicenseInformation(userProperties);

                Assert.Equal(expected, userProperties.AppLicense.ToString());
                Assert.Equal(expiration.UtcTicks, userProperties.AppLicenseExpires);
            }
            finally
            {
                // Restores an active, trial, never-expiring licence so later tests are not
                // affected by this row.
                CurrentApp.SetLicense(true, true, DateTimeOffset.MaxValue);
            }
        }

        [Fact]
        public void AnExpiringLazy_ComputesItsValueAgainOnceExpired()
        {
            var calls = 0;
            // The value expires 200 ms after it is computed; the 300 ms sleep outlasts that, so
            // the third read runs the factory again and gets 2.
            var lazy = new ExpiringLazy<int>(() => ++calls, TimeSpan.FromMilliseconds(200));

            Assert.Equal(1, lazy.Value);
            Assert.Equal(1, lazy.Value);
            Thread.Sleep(300);
            Assert.Equal(2, lazy.Value);
        }

        [Fact]
        public void ExceptionMapping_KeepsTheOuterException_AndAppendsEachInnerOneInOrder()
        {
            var exception = new InvalidOperationException("outer", new ArgumentException("middle", new FormatException("innermost")));

            // Outer message, type and HResult fill the fields, while inner exceptions are written
            // into StackTrace, the middle one before the innermost.
            var mapped = exception.MapException();

            Assert.Equal("outer", mapped.ErrorMessage);
            Assert.Equal("InvalidOperationException", mapped.ErrorType);
            Assert.Equal(exception.HResult.ToString(), mapped.ErrorCode);
            var middle = mapped.StackTrace.IndexOf("Message: middle", StringComparison.Ordinal);
            Assert.True(middle >= 0);
            Assert.True(mapped.StackTrace.IndexOf("Message: innermost", StringComparison.Ordinal) > middle);
            // A null exception maps to null instead of throwing.
            Assert.Null(((Exception)null).MapException());
        }

        [Fact]
        public async Task AStreamThatFails_ThrowsNeitherFromADebugMessageNorFromAPageView()
        {
            // With a null queue no message can be enqueued; the test passes as long as neither
            // call throws.
            var composite = new CompositeClient(SdkFixture.Keys, null, DataProviders.Instance);

            await composite.DebugAsync("no queue to take it");
            await composite.PageViewAsync("NoQueuePage");
        }

        [Fact]
        public async Task AnInfoMessage_GoesOnlyToSubscribedStreams_AndAPropertySetMayHoldANull()
        {
            var queue = QueueFactory.GetBuffer<OutboundMessage>();
            var composite = new CompositeClient(SdkFixture.Keys, queue, DataProviders.Instance);
            composite.ReportingStreams[0].ChangeOptOutPreferences(true);
            // Clears whatever was queued so far, so only the two calls below are counted.
            queue.DequeueAll();

            await composite.InfoAsync("info", new InvalidOperationException("disk full"));
            await composite.TraceAsync("trace", new PropertySet { { "screen", "home" }, { "note", null } });

            var logs = queue.DequeueAll().Select(x => (NewLogMessage)x.Payload).ToArray();
            // Only key-b is expected, as the stream opted out above is key-a's. Trace still
            // reaches both streams, hence a count of two, each keeping "note" as null.
            Assert.Equal(new[] { "key-b" }, logs.Where(x => x.Message == "info").Select(x => x.ApiKey));
            Assert.All(logs.Where(x => x.Message == "trace"), x => Assert.Null(x.State["note"]));
            Assert.Equal(2, logs.Count(x => x.Message == "trace"));
        }

        /// <summary>
        /// A preferences file whose read finishes only when the test completes Read, and which
        /// records the last written value, so a change can be made while a read is pending.
        /// </summary>
        private sealed class SlowPreferencesFile : IFileStore<OptOutPreferences>
        {
            public readonly TaskCompletionSource<OptOutPreferences> Read = new TaskCompletionSource<OptOutPreferences>();
            public OptOutPreferences Written;

            public Task<bool> FileExists(string folder, string file) { return Task.FromResult(true); }
            public Task<OptOutPreferences> ReadFromFile(string folder, string file) { return Read.Task; }
            public Task WriteToFile(string folder, string file, OptOutPreferences data) { Written = data; return Task.CompletedTask; }
            public Task DeleteFile(string folder, string file) { return Task.CompletedTask; }
            public Task ClearDirectory(string folder) { return Task.CompletedTask; }
        }

        [Fact]
        public async Task AnOptOutSetWhileThePreferencesAreRead_IsKept()
        {
            var file = new SlowPreferencesFile();
            var service = new MobileOptOutService(file);

            var loading = service.IsOptedOut();
            // Set while the read started by IsOptedOut is still pending; the file's Default
            // arrives only afterwards.
            service.SetOptOut(true);
            file.Read.SetResult(OptOutPreferences.Default);

            // The set value must win over the later-read Default, both for the pending call and
            // for new ones, and must be written to the file.
            Assert.True(await loading);
            Assert.True(await service.IsOptedOut());
            Assert.True(file.Written.OptOut);
        }

        [Fact]
        public void TheEmptyTask_IsAlreadyComplete()
        {
            // Wait returns true only if the task completes within 1 s.
            Assert.True(TaskHelper.None().Wait(1000));
        }

        [Theory]
        [InlineData("US", "$0.99", 0.99)]
        [InlineData("DE", "1.234,50 \u20ac", 1234.5)]
        [InlineData("GB", "\u00a31,234.50", 1234.5)]
        public void AStorePrice_IsReadWithItsMarketsSeparators(string market, string formattedPrice, double expected)
        {
            // The DE row uses a comma for decimals and a dot for grouping, so "1.234,50" reads as
            // 1234.5; the GB row uses the reverse.
            Assert.Equal(expected, WindowsStorePriceHelper.ExtractPriceInfo(market, formattedPrice).Price);
        }
    }
}
