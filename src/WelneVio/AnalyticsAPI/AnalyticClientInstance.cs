/*
 * Keeps one AnalyticClientInstance per API key in a shared dictionary and gives AnalyticClient an
 * object to call through. Every instance member forwards straight to the static AnalyticsClient,
 * so the instance a call goes through does not change where it lands, and instances carry no state
 * of their own. StartSession starts the pipeline once, with the keys registered up to that moment.
 * SessionStop, AppResume and AppDomainUnhandledException have event-handler signatures for the
 * host's suspend, resume and unhandled-exception events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using WelneVio.Models.Exceptions;
using Windows.ApplicationModel;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Controls;

namespace WelneVio
{
    /// <summary>
    /// The per-key bridge between <see cref="AnalyticClient"/> and the pipeline of <see cref="AnalyticsClient"/>,
    /// which reports every call to all registered keys.
    /// </summary>
    internal sealed class AnalyticClientInstance
    {
        /// <summary>
        /// Static and shared by every caller; a ConcurrentDictionary, so keys can be registered
        /// from several threads.
        /// </summary>
        private static readonly ConcurrentDictionary<string, AnalyticClientInstance> Instances = new ConcurrentDictionary<string, AnalyticClientInstance>();
        /// <summary>
        /// Fallback that GetActiveInstance returns while no key is registered, so callers never get
        /// null.
        /// </summary>
        private static readonly AnalyticClientInstance Unregistered = new AnalyticClientInstance();
        private static readonly object StartLock = new object();
        private static bool _isStarted;

        private AnalyticClientInstance()
        {
        }

        /// <summary>
        /// One instance per registered API key.
        /// </summary>
        internal static IDictionary<string, AnalyticClientInstance> InstancesByKey
        {
            get { return Instances; }
        }

        internal static AnalyticClientInstance RegisterKey(string apiKey)
        {
            // Registering a key twice returns the instance stored first; under a race the factory
            // may run twice, but only one instance is kept.
            return Instances.GetOrAdd(apiKey, key => new AnalyticClientInstance());
        }

        /// <summary>
        /// The instance that calls go through: the first registered one, or one that reports nothing before any key is registered.
        /// </summary>
        internal static AnalyticClientInstance GetActiveInstance()
        {
            // ConcurrentDictionary does not promise insertion order, so this is whichever instance
            // enumeration yields first. Every instance forwards to the same static client, so the
            // choice does not affect where calls go.
            return Instances.Values.FirstOrDefault() ?? Unregistered;
        }

        /// <summary>
        /// Records an exception the app did not handle as a last-chance exception, reported on the next start.
        /// </summary>
        internal static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // When mapping yields no record, the null is passed on and the receiving overload
            // drops it.
            var record = LastChanceExceptionLogger.LogLastChanceException("AppDomainUnhandledException", e.ExceptionObject as Exception);
            GetActiveInstance().LogLastChanceException(record);
        }

        /// <summary>
        /// Starts the SDK once for all registered keys.
        /// </summary>
        internal void StartSession()
        {
            // Only the flag is set under the lock and Initialize runs outside it, so a concurrent
            // second call can return before the first call's Initialize has finished. Keys
            // registered after the first call are never passed to Initialize.
            lock (StartLock)
            {
                if (_isStarted)
                    return;
                _isStarted = true;
            }
            AnalyticsClient.Initialize(Instances.Keys.ToList());
        }

        /// <summary>
        /// The deferral keeps the host's suspend waiting until Complete runs after
        /// AnalyticsClient.Suspend finishes; without it, the suspend would count as done at the
        /// first await. The method is async void because it is an event handler.
        /// </summary>
        internal async void SessionStop(object sender, SuspendingEventArgs e)
        {
            var deferral = e.SuspendingOperation.GetDeferral();
            await AnalyticsClient.Suspend();
            deferral.Complete();
        }

        internal void AppResume(object sender, object e)
        {
            AnalyticsClient.Resume();
        }

        internal bool IsInitialized
        {
            get { return AnalyticsClient.IsInitialized; }
        }

        internal void Log(MKLog log)
        {
            AnalyticsClient.Log(log);
        }

        internal void OptOut(bool optOut)
        {
            AnalyticsClient.OptOut(optOut);
        }

        internal void RegisterNavigationFrame(Frame frame)
        {
            AnalyticsClient.RegisterNavigationFrame(frame);
        }

        internal void LogLastChanceException(LastChanceExceptionRecord record)
        {
            if (record == null)
                return;

            // Only the type, message and stack trace of the record are carried into the log.
            LogLastChanceException(new MKLog { ExceptionType = record.ExceptionType, ErrorMessage = record.Message, ErrorStackTrace = record.StackTrace });
        }

        internal void LogLastChanceException(MKLog log)
        {
            AnalyticsClient.LogLastChanceException(log);
        }

        internal void EnterPage(string page)
        {
            AnalyticsClient.EnterPage(page);
        }

        internal void ExitPage(string page)
        {
            AnalyticsClient.ExitPage(page);
        }

        internal void OrientationChanged(string page, DeviceOrientation orientation)
        {
            AnalyticsClient.OrientationChanged(page, orientation);
        }

        internal void SessionEvent(string eventName)
        {
            AnalyticsClient.SessionEvent(eventName);
        }

        internal void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            AnalyticsClient.SessionEvent(eventName, parameters);
        }

        internal void SessionEvent(string eventName, PropertySet parameters)
        {
            AnalyticsClient.SessionEvent(eventName, parameters);
        }

        internal void InAppPurchaseComplete(InAppPurchase purchase)
        {
            AnalyticsClient.InAppPurchaseComplete(purchase);
        }

        internal void TrialConversionComplete(TrialConversion purchase)
        {
            AnalyticsClient.TrialConversionComplete(purchase);
        }
    }
}
