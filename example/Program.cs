// An app using WelneVio on the Windows stand-in. Run it with WELNEVIO_API_DOMAIN and WINRT_LOCAL_FOLDER set (see run-example.sh).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Windows.ApplicationModel.Core;
using Windows.Graphics.Display;
using Windows.UI.Xaml.Controls;
using WelneVio;

var started = Stopwatch.StartNew();
AnalyticClient.Initialize("example-api-key");
// Polls IsInitialized every 100 ms and gives up after 15 seconds, so the lines below run even if
// setup never finishes; the next line prints the outcome.
while (!AnalyticClient.IsInitialized && started.Elapsed < TimeSpan.FromSeconds(15))
    Thread.Sleep(100);
Console.WriteLine("IsInitialized: " + AnalyticClient.IsInitialized);

// The app's part.
AnalyticClient.EnterPage("HomePage");
AnalyticClient.SessionEvent("ButtonClicked", new Dictionary<string, string> { { "button", "Buy" }, { "count", "1" } });
AnalyticClient.Info("Loaded settings", new Dictionary<string, string> { { "theme", "dark" } });
AnalyticClient.Error("Could not read file", new InvalidOperationException("file is locked"));
AnalyticClient.InAppPurchaseComplete(new InAppPurchase { ProductId = "gold-pack", ProductName = "Gold pack", Price = 0.99, Currency = "USD", CurrentMarket = "US", CommerceEngine = "WindowsStore" });
// Unlike the purchase above, this one sets no ProductId.
AnalyticClient.InAppPurchaseComplete(new InAppPurchase { ProductName = "No id pack", Price = 1.99, Currency = "USD", CurrentMarket = "US", CommerceEngine = "WindowsStore" });
AnalyticClient.TrialConversionComplete(new TrialConversion { ProductId = "full-app", ProductName = "Full app", Price = 4.99, Currency = "USD", CurrentMarket = "US", CommerceEngine = "WindowsStore" });
AnalyticClient.ExitPage("HomePage");

// The host's part.
var frame = new Frame();
// The frame is registered before Navigate, so it is already known when it moves to MainPage.
AnalyticClient.RegisterNavigationFrame(frame);
frame.Navigate(typeof(MainPage));
DisplayProperties.Rotate(DisplayOrientations.Portrait);
// Returns once the Suspending handlers have run and their deferrals completed, or 5 seconds
// passed; Resume then raises Resuming here and on Application.Current.
CoreApplication.Suspend();
CoreApplication.Resume();

// Opts out, then back in, with a one-second pause after each call.
AnalyticClient.OptOut(true);
Thread.Sleep(1000);
AnalyticClient.OptOut(false);
Thread.Sleep(1000);

// Give the network manager (it polls every 1.5 s) time to deliver.
Thread.Sleep(TimeSpan.FromSeconds(10));
Console.WriteLine("Example done.");

/// <summary>
/// Empty: only its Type is handed to Navigate.
/// </summary>
class MainPage { }
