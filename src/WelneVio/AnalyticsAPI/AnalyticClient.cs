using WelneVio.Clients;
using WelneVio.Models.Exceptions;
using WelneVio.Internals;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
#if NETFX_CORE
using Windows.UI.Xaml.Controls;
using Windows.Foundation.Collections;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.Storage;
#endif

namespace WelneVio
{
    /// <summary>
    /// Used to log <see cref="MKLog"/> events to the WelneVio catalog.
    /// </summary>
    public sealed partial class AnalyticClient
    {
        /// <summary>
        /// Log a <see cref="LogLevel.Debug"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Debug(string message)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Debug;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Debug"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Debug(string message, Exception exception)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Debug;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Debug"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Debug(string message, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Debug;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Debug"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        public static void Debug(string message, Exception exception, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Debug;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Debug"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        public static void Debug(string message, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Debug;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Debug"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Debug(string message, Exception exception, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Debug;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Activates the WelneVio client is disabled. 
        /// </summary>
        /// <param name="optOut">Determines whether we're opting in or opting out of reporting metrics.</param>
        public static void OptOut(bool optOut)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.OptOut(optOut);
        }
        
        /// <summary>
        /// Registers a <see cref="Frame"/> for capturing navigation events.
        /// </summary>
        /// <param name="frame"></param>
        public static void RegisterNavigationFrame(Frame frame)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.RegisterNavigationFrame(frame);
        }

        /// <summary>
        /// Log an <see cref="Exception"/> using WelneVio in a LastChance exception handler.
        /// </summary>
        /// <param name="ex">The <see cref="Windows.UI.Xaml.UnhandledExceptionEventArgs"/> instance containing the event data.</param>
        public static void LogLastChanceException(Windows.UI.Xaml.UnhandledExceptionEventArgs ex)
        {
            LastChanceExceptionRecord record = LastChanceExceptionLogger.LogLastChanceException("LastChanceExceptionHandler", ex.Exception);

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.LogLastChanceException(record);
        }

        /// <summary>
        /// Log a <see cref="MKLog"/> using WelneVio in a LastChance exception handler.
        /// </summary>
        /// <param name="log">The log entry describing the failure.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void LogLastChanceException(MKLog log)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.LogLastChanceException(log);
        }

        /// <summary>
        /// Push a <see cref="MKLog"/> to the WelneVio catalog for ingestion into the main reporting pipeline.
        /// </summary>
        /// <param name="log"></param>
        public static void Log(MKLog log)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Call this to enter a new page in a page-based application.
        /// 
        /// Must be called whenever a page loads.
        /// </summary>
        /// <param name="page">The name of the page being refreshed</param>
        public static void EnterPage(string page)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.EnterPage(page);
        }

        /// <summary>
        /// Call this whenever a page is unloaded.
        /// </summary>
        /// <param name="page">Name of the page that was exited.</param>
        public static void ExitPage(string page)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.ExitPage(page);
        }

        /// <summary>
        /// Call this whenever a page is in the process of orientation change from one state to another
        /// (either portrait or landscape).
        /// </summary>
        /// <param name="page">name of the page changing</param>
        /// <param name="orientation">The new orientation.</param>
        public static void OrientationChanged(string page, DeviceOrientation orientation)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.OrientationChanged(page, orientation);
        }

        /// <summary>
        /// Records a custom event within the current session.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void SessionEvent(string eventName)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.SessionEvent(eventName);
        }

        /// <summary>
        /// Records a custom event within the current session.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="parameters">key-value pairs which further describe the event.</param>
        public static void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.SessionEvent(eventName, parameters);
        }

        /// <summary>
        /// Records a custom event within the current session.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="parameters">key-value pairs which further describe the event.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void SessionEvent(string eventName, PropertySet parameters)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.SessionEvent(eventName, parameters);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Error"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Error(string message)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Error;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Error"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Error(string message, Exception exception)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Error;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Error"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Error(string message, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Error;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Error"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Error;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Error"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Error(string message, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Error;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Error"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Error(string message, Exception exception, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Error;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Fatal"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Fatal(string message)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Fatal;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Fatal"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Fatal(string message, Exception exception)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Fatal;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Fatal"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Fatal(string message, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Fatal;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Fatal"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Fatal;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Fatal"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Fatal(string message, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Fatal;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="LogLevel.Fatal"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Fatal(string message, Exception exception, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Fatal;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Having a strong understanding of whether or not an app has been properly initialized
        /// </summary>
        public static bool IsInitialized
        {
            get
            {
                var instance = AnalyticClientInstance.GetActiveInstance();
                return instance.IsInitialized;
            }
        }

        /// <summary>
        /// Log an <see cref="LogLevel.Info"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Info(string message)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Info;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log an <see cref="LogLevel.Info"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Info(string message, Exception exception)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Info;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log an <see cref="LogLevel.Info"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Info(string message, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Info;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log an <see cref="LogLevel.Info"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Info(string message, Exception exception, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Info;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log an <see cref="LogLevel.Info"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Info(string message, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Info;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log an <see cref="LogLevel.Info"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Info(string message, Exception exception, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Info;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Initializes the <see cref="AnalyticClient"/> and the underylying WelneVio client with the supplied API keys.
        /// 
        /// </summary>
        /// <param name="apiKeys"></param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Initialize(IEnumerable<string> apiKeys)
        {
            if(!StartWelneVio())
            {
                //we're shutting down. Fine. No more threads to be scheduled.
                return;
            }

            Task.Factory.StartNew(() =>
            {
                //we need to become active, initialize the system, and send the data over to native interfaces
                ApplicationData.Current.LocalSettings.CreateContainer(@"WelneVio/" + WELNEVIO_VERSION, ApplicationDataCreateDisposition.Always);

                foreach (var apiKey in apiKeys)
                {
                    AnalyticClientInstance.RegisterKey(apiKey);
                }

                foreach (var m in AnalyticClientInstance.InstancesByKey)
                {
                    var inst = m.Value;
                    // set up the lifetime events to track session start and stop
                    // http://msdn.microsoft.com/en-us/library/windows/apps/dn565565.aspx
                    Application.Current.Suspending += inst.SessionStop;
                    Application.Current.Resuming += inst.AppResume;
                    // When running on a windows phone, we also need to have the UnhandledException event registered
#if WINDOWS_PHONE_APP
                    Application.Current.UnhandledException += Current_UnhandledException;
#else
                    // handle unobserved application exceptions, log them, and then shut down 
                    currentDomain.UnhandledException += AnalyticClientInstance.AppDomainUnhandledException;
#endif
                    // Now we start the actual session - CAN ONLY DO THIS ONCE THE EVENT LISTENERS ARE REGISTERED
                    inst.StartSession();
                }
            }).ContinueWith(t =>
               {
                   if (t.IsFaulted)
                   {
                       System.Diagnostics.Debug.WriteLine(t.Exception.ToString());
                   }
               }, TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.AttachedToParent | TaskContinuationOptions.NotOnCanceled);
        }

        /// <summary>
        /// Initializes the <see cref="AnalyticClient"/> and the underlying WelneVio client with the supplied API key.
        /// </summary>
        /// <param name="apiKey"></param>
        public static void Initialize(string apiKey)
        {
            Initialize(new[] { apiKey });
        }

        /// <summary>
        /// Log a <see cref="Trace"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Trace(string message)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Trace;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="Trace"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Trace(string message, Exception exception)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Trace;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="Trace"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Trace(string message, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Trace;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="Trace"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Trace(string message, Exception exception, IDictionary<string, string> state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Trace;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state;

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="Trace"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        public static void Trace(string message, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Trace;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Log a <see cref="Trace"/> message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static void Trace(string message, Exception exception, PropertySet state)
        {
            MKLog log = new MKLog();
            log.Level = LogLevel.Trace;
            log.Timestamp = DateTimeOffset.UtcNow;
            log.Message = message;
            log.Exception = exception;
            log.State = state.ToStringDictionary();

            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.Log(log);
        }

        /// <summary>
        /// Records a completed in-app purchase.
        /// </summary>
        /// <param name="purchase"></param>
        public static void InAppPurchaseComplete(InAppPurchase purchase)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.InAppPurchaseComplete(purchase);
        }

        /// <summary>
        /// Records a completed conversion from trial to full version.
        /// </summary>
        /// <param name="purchase"></param>
        public static void TrialConversionComplete(TrialConversion purchase)
        {
            var instance = AnalyticClientInstance.GetActiveInstance();
            instance.TrialConversionComplete(purchase);
        }
    }
}
