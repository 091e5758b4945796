/*
 * Exercises the SDK end to end through the static AnalyticClient, as an app would, and checks what
 * the fixture's Loopback service receives. Each test notes _service.Count first and matches only
 * messages from that point on. A fresh Guid serves as page, product or marker, so messages from
 * other tests in the shared SDK collection do not match. Every registered key gets its own copy of
 * each message, which is why the expected counts are 2, one per entry of Keys. Some tests reach
 * past the public client to the file stores, queues and CompositeClient to check what is kept on
 * disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.Networking;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Storage;
using WelneVio.Clients.Composite;
using WelneVio.Models;
using WelneVio.Models.Exceptions;
using Windows.ApplicationModel.Core;
using Windows.Graphics.Display;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;
using static WelneVio.Tests.SdkFixture;

namespace WelneVio.Tests
{
    /// <summary>
    /// One test a job, through the public AnalyticClient as an app calls it; each message is expected once per key.
    /// </summary>
    [Collection("SDK")]
    public class JobTests
    {
        private const string Log = "/api/v2/log";
        private const string Event = "/api/v2/session/event";
        private const string Commerce = "/api/v2/commerce";
        private readonly Loopback _service;

        public JobTests(SdkFixture sdk)
        {
            _service = sdk.Service;
        }

        /// <summary>
        /// Matches an event by name, and also by API key when one is given; with no key, the copy
        /// for any key matches.
        /// </summary>
        private static Func<JsonElement, bool> Named(string eventName, string key = null)
        {
            return m => Str(m, "Event") == eventName && (key == null || Str(m, "ApiKey") == key);
        }

        [Fact]
        public void Initialize_DeliversSessionStartAndAppStartForEachKey()
        {
            // The test calls nothing itself. The SDK must already be initialized, and each key
            // must have delivered a session start with a SessionId and an AppStart event.
            Assert.True(AnalyticClient.IsInitialized);
            foreach (var key in Keys)
            {
                Assert.NotEmpty(_service.WaitFor(0, "/api/v2/session", m => Str(m, "ApiKey") == key && Str(m, "SessionId") != null));
                Assert.NotEmpty(_service.WaitFor(0, Event, Named("AppStart", key)));
            }
        }

        /// <summary>
        /// The number each level is sent as: Trace 0, Info 1, Debug 2, Error 3, Fatal 4, so Info
        /// sits below Debug on the wire.
        /// </summary>
        [Theory]
        [InlineData("Trace", 0)]
        [InlineData("Info", 1)]
        [InlineData("Debug", 2)]
        [InlineData("Error", 3)]
        [InlineData("Fatal", 4)]
        public void EachLogLevel_DeliversItsStateAndItsException(string level, int sentLevel)
        {
            var start = _service.Count;
            var marker = Guid.NewGuid().ToString();
            // Reflection picks the level method by its name and parameter types, once with a state
            // dictionary and once with an exception.
            typeof(AnalyticClient).GetMethod(level, new[] { typeof(string), typeof(IDictionary<string, string>) })
                .Invoke(null, new object[] { marker + "-state", new Dictionary<string, string> { { "screen", "home" } } });
            typeof(AnalyticClient).GetMethod(level, new[] { typeof(string), typeof(Exception) })
                .Invoke(null, new object[] { marker + "-exception", new InvalidOperationException("disk full") });

            var withState = _service.WaitFor(start, Log, m => Str(m, "Message") == marker + "-state", 2);
            var withException = _service.WaitFor(start, Log, m => Str(m, "Message") == marker + "-exception", 2);

            Assert.Equal(2, withState.Count);
            Assert.All(withState, m => Assert.Equal("home", Pairs(m, "State")["screen"]));
            Assert.Equal(2, withException.Count);
            // Both logs carry the number given for the level. The exception keeps its message and
            // its type name without the namespace.
            Assert.All(withState.Concat(withException), m => Assert.Equal(sentLevel, m.GetProperty("LogLevel").GetInt32()));
            Assert.All(withException, m =>
            {
                Assert.Equal("disk full", Str(m.GetProperty("Exception"), "ErrorMessage"));
                Assert.Equal("InvalidOperationException", Str(m.GetProperty("Exception"), "ErrorType"));
            });
        }

        [Fact]
        public void SessionEvent_DeliversItsParameters()
        {
            var start = _service.Count;
            var marker = Guid.NewGuid().ToString();
            AnalyticClient.SessionEvent(marker, new Dictionary<string, string> { { "color", "blue" } });

            var events = _service.WaitFor(start, Event, Named(marker), 2);
            // The sorted API keys are compared with Keys in order, so this holds only while Keys
            // is listed in ascending order. It also shows that each key got the event.
            Assert.Equal(Keys, events.Select(m => Str(m, "ApiKey")).OrderBy(x => x));
            Assert.All(events, m => Assert.Equal("blue", Pairs(m, "Parameters")["color"]));
        }

        /// <summary>
        /// Empty types used as frame content; their type names are what the navigation events
        /// report as page names.
        /// </summary>
        private class SettingsPage
        {
        }

        private class StartPage
        {
        }

        [Fact]
        public void Pages_AndANavigationFrame_DeliverPageEnterAndExit_AndANullPageOrEventIsDropped()
        {
            var start = _service.Count;
            var page = Guid.NewGuid().ToString();
            // The null page and the null event name must be dropped. SessionEvent(page) is sent
            // while page is the current page, so it carries that page's name.
            AnalyticClient.EnterPage(page);
            AnalyticClient.EnterPage(null);
            AnalyticClient.SessionEvent(null, new Dictionary<string, string> { { "k", "v" } });
            AnalyticClient.SessionEvent(page);
            Assert.Equal(2, _service.WaitFor(start, Event, m => Str(m, "Event") == page && Str(m, "PageName") == page, 2).Count);
            AnalyticClient.ExitPage(page);
            // Registering a frame whose content is a StartPage is expected to report entering
            // StartPage. Navigating to SettingsPage then reports leaving StartPage and entering
            // SettingsPage.
            var frame = new Frame { Content = new StartPage() };
            AnalyticClient.RegisterNavigationFrame(frame);
            frame.Navigate(typeof(SettingsPage));

            // Two PageEnter messages for the page, one per key, come from the EnterPage(page)
            // call.
            Assert.Equal(2, _service.WaitFor(start, Event, m => Str(m, "Event") == "PageEnter" && Str(m, "PageName") == page, 2).Count);
            Assert.NotEmpty(_service.WaitFor(start, Event, m => Str(m, "Event") == "PageExit" && Str(m, "PageName") == page, 2));
            Assert.Equal(2, _service.WaitFor(start, Event, m => Str(m, "Event") == "PageEnter" && Str(m, "PageName") == "SettingsPage", 2).Count);
            Assert.Equal(2, _service.WaitFor(start, Event, m => Str(m, "Event") == "PageEnter" && Str(m, "PageName") == "StartPage", 2).Count);
            Assert.Equal(2, _service.WaitFor(start, Event, m => Str(m, "Event") == "PageExit" && Str(m, "PageName") == "StartPage", 2).Count);
            // && binds tighter than ||, so this fails on any event without a name, or on any
            // PageEnter without a page name, which the null calls above would have produced.
            Assert.Empty(_service.Since(start, Event, m => Str(m, "Event") == null || Str(m, "Event") == "PageEnter" && Str(m, "PageName") == null));
        }

        [Fact]
        public void OrientationChange_FromTheAppAndFromTheDisplay_IsDelivered()
        {
            var start = _service.Count;
            var page = Guid.NewGuid().ToString();
            AnalyticClient.OrientationChanged(page, DeviceOrientation.LandscapeLeft);
            // The display rotation to PortraitFlipped is expected to be reported as UpsideDown,
            // with the page given to the OrientationChanged call just before.
            DisplayProperties.Rotate(DisplayOrientations.PortraitFlipped);

            Func<string, Func<JsonElement, bool>> turnedTo = orientation => m => Str(m, "Event") == "OrientationChanged" && Str(m, "PageName") == page && Pairs(m, "MetaData")["Orientation"] == orientation;
            Assert.Equal(2, _service.WaitFor(start, Event, turnedTo("LandscapeLeft"), 2).Count);
            Assert.Equal(2, _service.WaitFor(start, Event, turnedTo("UpsideDown"), 2).Count);
        }

        [Fact]
        public void InAppPurchase_IsDelivered_AndOneWithoutProductIdIsLoggedAsAnError()
        {
            var start = _service.Count;
            var product = Guid.NewGuid().ToString();
            var nameless = Guid.NewGuid().ToString();
            // A purchase is expected both as a commerce message with TransactionType 0 and as an
            // InAppPurchaseComplete event whose metadata holds the product id.
            AnalyticClient.InAppPurchaseComplete(new InAppPurchase { ProductId = product, ProductName = "Gold pack", Price = 0.99, Currency = "USD", CurrentMarket = "US" });
            // Without a ProductId nothing reaches the commerce endpoint. An Error log (sent as 3)
            // is expected instead, with a State that names the product and holds "No ProductId
            // provided" in place of the id.
            AnalyticClient.InAppPurchaseComplete(new InAppPurchase { ProductName = nameless, Price = 1.99 });

            var purchases = _service.WaitFor(start, Commerce, m => Str(m, "ProductId") == product, 2);
            Assert.Equal(2, purchases.Count);
            Assert.All(purchases, m =>
            {
                Assert.Equal(0, m.GetProperty("TransactionType").GetInt32());
                Assert.Equal(0.99, m.GetProperty("TransactionAmount").GetProperty("Amount").GetDouble());
                Assert.Equal("USD", Str(m.GetProperty("TransactionAmount"), "Currency"));
            });
            Assert.Equal(2, _service.WaitFor(start, Event, m => Str(m, "Event") == "InAppPurchaseComplete" && Pairs(m, "MetaData")["InAppPurchaseId"] == product, 2).Count);

            // TryGetProperty keeps Pairs from being called on logs that have no State.
            var errors = _service.WaitFor(start, Log, m => m.GetProperty("LogLevel").GetInt32() == 3 && m.TryGetProperty("State", out _) && Pairs(m, "State")["InAppPurchaseName"] == nameless, 2);
            Assert.Equal(2, errors.Count);
            Assert.All(errors, m => Assert.Equal("No ProductId provided", Pairs(m, "State")["InAppPurchaseId"]));
            Assert.Empty(_service.Since(start, Commerce, m => Str(m, "ProductName") == nameless));
        }

        [Fact]
        public void TrialConversion_IsDeliveredAsATrialTransaction()
        {
            var start = _service.Count;
            var product = Guid.NewGuid().ToString();
            AnalyticClient.TrialConversionComplete(new TrialConversion { ProductId = product, ProductName = "Full app", Price = 4.99, Currency = "EUR" });

            var conversions = _service.WaitFor(start, Commerce, m => Str(m, "ProductId") == product, 2);
            Assert.Equal(2, conversions.Count);
            // A trial conversion is TransactionType 1, against 0 for a purchase. Its event
            // metadata holds the price as the text "4.99".
            Assert.All(conversions, m => Assert.Equal(1, m.GetProperty("TransactionType").GetInt32()));
            Assert.Equal(2, _service.WaitFor(start, Event, m => Str(m, "Event") == "TrialConversionComplete" && Pairs(m, "MetaData")["Price"] == "4.99", 2).Count);
        }

        private static bool OptedOutOnDisk()
        {
            // Reads the opt-out preference back from the file store, blocking on the result.
            return new MobileOptOutService(FileStoreFactory.GetFileStore<OptOutPreferences>()).IsOptedOut().Result;
        }

        [Fact]
        public void OptOut_KeepsThePreferenceOnDisk_QueuesNothing_AndOptingBackInReportsAgain()
        {
            var start = _service.Count;
            var marker = Guid.NewGuid().ToString();

            AnalyticClient.OptOut(true);
            // Opting out is itself reported once per key, with DontTrack true, and is written to
            // disk. A log sent while opted out must never reach the service, as checked at the
            // end.
            Assert.Equal(2, _service.WaitFor(start, "/api/v2/user/optout", m => m.GetProperty("DontTrack").GetBoolean(), 2).Count);
            Assert.True(Until(OptedOutOnDisk));
            AnalyticClient.Info(marker + "-while-out");

            // A run that starts opted out has no pipeline: the host's suspend and resume then do nothing.
            var instance = typeof(AnalyticsClient).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            var running = instance.GetValue(null);
            // A new AnalyticsClient, made through its non-public constructor, replaces the running
            // pipeline while the host suspends and resumes, which must not throw. The finally puts
            // the running pipeline back so later tests keep delivering.
            instance.SetValue(null, Activator.CreateInstance(typeof(AnalyticsClient), true));
            try
            {
                CoreApplication.Suspend();
                CoreApplication.Resume();
            }
            finally
            {
                instance.SetValue(null, running);
            }

            // Opting back in is reported with DontTrack false and cleared on disk, after which
            // logs are delivered again.
            AnalyticClient.OptOut(false);
            Assert.Equal(2, _service.WaitFor(start, "/api/v2/user/optout", m => !m.GetProperty("DontTrack").GetBoolean(), 2).Count);
            Assert.True(Until(() => !OptedOutOnDisk()));
            AnalyticClient.Info(marker + "-back-in");

            Assert.Equal(2, _service.WaitFor(start, Log, m => Str(m, "Message") == marker + "-back-in", 2).Count);
            Assert.Empty(_service.Since(start, Log, m => Str(m, "Message") == marker + "-while-out"));
        }

        [Fact]
        public void LastChanceException_IsSaved_AndReportedAsACriticalLogOnTheNextStart()
        {
            var marker = Guid.NewGuid().ToString();
            // The unhandled exception is expected to be saved once per key in the file store,
            // under AppCrashes, in a file named CrashDump- plus the key.
            Application.Current.RaiseUnhandledException(new InvalidOperationException(marker));

            var crashFiles = FileStoreFactory.GetFileStore<LastChanceExceptionRecord>();
            Assert.True(Until(() => Keys.All(key =>
            {
                var record = crashFiles.ReadFromFile("AppCrashes", "CrashDump-" + key).Result;
                return record != null && record.Message == marker;
            })));

            // The next start reports what the last run saved, as AnalyticsClient does when it sets up.
            var queue = QueueFactory.GetBuffer<OutboundMessage>();
            // A private buffer, not the live queue, receives the reports so they can be read back.
            // Two Critical logs are expected, one per key, and the saved file is removed once
            // reported, as checked for key-a.
            new CompositeClient(Keys, queue, DataProviders.Instance).ReportLastChanceExceptions();
            Assert.True(Until(() => queue.Size == 2));
            Assert.All(queue.ToArray().Select(x => (NewLogMessage)x.Payload), log =>
            {
                Assert.Equal(Models.Enums.MKLogLevel.Critical, log.LogLevel);
                Assert.Equal(marker, log.Exception.ErrorMessage);
                Assert.Equal("InvalidOperationException", log.Exception.ErrorType);
            });
            Assert.True(Until(() => !crashFiles.FileExists("AppCrashes", "CrashDump-key-a").Result));
        }

        [Fact]
        public void SuspendAndResume_GiveOneAppSuspendSessionEndAndAppResumePerKey_AndTheQueuesAreOnDiskWhenSuspendReturns()
        {
            var start = _service.Count;
            // A durable buffer with its own folder and name, filled before the suspend, shows
            // whether queued messages are on disk once Suspend returns.
            var queued = QueueFactory.GetDurableBuffer("Tests/Suspend", "msgs", 10);
            queued.Enqueue(OutboundMessageFactory.CreateOutboundMessage(new SessionEnd { ApiKey = "suspend" }, "http://127.0.0.1/suspend", "POST"));
            // CoreApplication.Suspend returns only after the handlers ran and their deferrals
            // completed, or after 5 seconds. So the caretaker's Restore right after it sees what
            // the suspend wrote.
            CoreApplication.Suspend();
            var caretaker = QueueFactory.GetCaretaker<OutboundMessage>("Tests/Suspend", "msgs");
            caretaker.Restore().Wait();
            Assert.Equal(1, caretaker.Pop().Count);
            CoreApplication.Resume();

            foreach (var key in Keys)
            {
                // WaitFor is called here only to wait for each message; the counts are checked
                // after the pause below.
                _service.WaitFor(start, Event, Named("AppSuspend", key));
                _service.WaitFor(start, "/api/v2/session/end", m => Str(m, "ApiKey") == key);
                _service.WaitFor(start, Event, Named("AppResume", key));
            }
            Thread.Sleep(3000); // a second delivery would have arrived by now
            foreach (var key in Keys)
            {
                // Exactly one of each is expected per key, even though the host raises Suspending
                // and Resuming both on CoreApplication and on Application.Current.
                Assert.Single(_service.Since(start, Event, Named("AppSuspend", key)));
                Assert.Single(_service.Since(start, "/api/v2/session/end", m => Str(m, "ApiKey") == key));
                Assert.Single(_service.Since(start, Event, Named("AppResume", key)));
            }
        }
    }
}
