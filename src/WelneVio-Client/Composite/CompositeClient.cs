using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing;
using WelneVio.Models.Exceptions;
using Windows.ApplicationModel.Store;
using WelneVio.Clients.Instance;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// A client that can send data to multiple WelneVio Analytics accounts at once. There's zero
    /// reason that it's not backwards compatible with <see cref="InstanceClient"/>, but it's bad
    /// practice to do so; you should only use the <see cref="CompositeClient"/> if you're reporting
    /// data to multiple countries for legal reasons.
    /// 
    /// If you don't have legal reasons to report data to multiple countries, you should only
    /// create <see cref="InstanceClient"/>s.
    /// </summary>
    internal sealed partial class CompositeClient : IClient
    {
        #region Internal members

        internal readonly DataProviders DataProvider;

        internal readonly ICircularBuffer<OutboundMessage> MessageQueue;

        internal IList<string> ApiKeys;

        internal IList<InstanceClient> ReportingStreams;


        #endregion

        #region Public members

        public async void InAppPurchaseComplete(InAppPurchase purchase)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.InAppPurchaseComplete(purchase);
            }
        }

        public async void TrialConversionComplete(TrialConversion purchase)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.TrialConversionComplete(purchase);
            }
        }


        public async Task InAppPurchaseCompleteAsync(InAppPurchase purchase)
        {
            var tasks = ReportingStreams.Select(s => s.InAppPurchaseCompleteAsync(purchase)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("InAppPurchaseCompleteAsync", aggEx);
        }

        public async Task TrialConversionCompleteAsync(TrialConversion purchase)
        {
            var tasks = ReportingStreams.Select(s => s.TrialConversionCompleteAsync(purchase)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("TrialConversionCompleteAsync", aggEx);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a client instance capable of sending data to multiple WelneVio accounts at the same time.
        /// 
        /// Generally, this client is used to report data to multiple WelneVio Analytics accounts located
        /// in different countries in order to meet legal requirements.
        /// </summary>
        /// <param name="apiKey">Your account private key</param>
        /// <param name="outboundMessageQueue">The queue that stores outbound messages until they can be sent</param>
        /// <param name="dataProviders">The data providers used to extract information about the current device and app session</param>
        public CompositeClient(string apiKey, ICircularBuffer<OutboundMessage> outboundMessageQueue, DataProviders dataProviders)
            : this(new[] { apiKey }, outboundMessageQueue, dataProviders)
        {
        }

        /// <summary>
        /// Creates a client instance capable of sending data to multiple WelneVio accounts at the same time.
        /// 
        /// Generally, this client is used to report data to multiple WelneVio Analytics accounts located
        /// in different countries in order to meet legal requirements.
        /// </summary>
        /// <param name="apiKeys">Your account private keys</param>
        /// <param name="outboundMessageQueue">The queue that stores outbound messages until they can be sent</param>
        /// <param name="dataProviders">The data providers used to extract information about the current device and app session</param>
        public CompositeClient(ICollection<string> apiKeys, ICircularBuffer<OutboundMessage> outboundMessageQueue, DataProviders dataProviders)
        {
            ApiKeys = new List<string>(apiKeys);
            ReportingStreams = new List<InstanceClient>(apiKeys.Count);
            MessageQueue = outboundMessageQueue;
            DataProvider = dataProviders;
            CreateReportingStreams();
        }

        internal void CreateReportingStreams()
        {
            foreach (var apiKey in ApiKeys)
            {
                ReportingStreams.Add(new InstanceClient(DataProvider, MessageQueue, apiKey));
            }
        }

        internal void HandleAggregateException(string methodName, AggregateException ex)
        {
            if (ex != null)
            {
                LoggingManager.Instance.LogError(String.Format("Aggregate exception for {0}", methodName), ex.Flatten());
            }
        }
        #endregion

        #region ISessionApi

        public async void ChangeOptOutPreferences(bool optOut)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.ChangeOptOutPreferences(optOut);
            }
        }

        public async Task ChangeOptOutPreferencesAsync(bool optOut)
        {
            var tasks = ReportingStreams.Select(s => s.ChangeOptOutPreferencesAsync(optOut)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("ChangeOptOutPreferencesAsync", aggEx);
        }

        #endregion

        #region IClient interface

        /// <summary>
        /// Saves a snapshot of the last unhandled exception that occured in the user's app
        /// </summary>
        public void SaveLastChanceException(LastChanceExceptionRecord lastChanceException)
        {
            try
            {
                var task = Task.Run(() => SaveLastChanceExceptionAsync(lastChanceException).AsAsyncAction().AsTask().Wait());
                task.Wait();
            }
            catch (AggregateException ex)
            {
                LoggingManager.Instance.LogError("Expected error.", ex);
            }
        }

        public async void ReportLastChanceExceptions()
        {
            foreach (var stream in ReportingStreams)
            {
                stream.ReportLastChanceExceptions();
            }
        }

        /// <summary>
        /// Reads the last unhandled exception that was logged and delivers it to WelneVio for analysis.
        /// This method has no effect if the previous unhandled exception has already been delivered.
        /// </summary>
        public async Task ReportLastChanceExceptionsAsync()
        {
            var tasks = ReportingStreams.Select(s => s.ReportLastChanceExceptionsAsync()).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("ReportLastChanceExceptionsAsync", aggEx);
        }

        /// <summary>
        /// Saves a snapshot of the last unhandled exception that occured in the user's app
        /// </summary>
        public async Task SaveLastChanceExceptionAsync(LastChanceExceptionRecord lastChanceException)
        {
            var tasks = ReportingStreams.Select(s => s.SaveLastChanceExceptionAsync(lastChanceException)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("SaveLastChanceExceptionAsync", aggEx);
        }

        #endregion

        #region ILoggingApi

        #region Trace

        /// <summary>
        /// Log a trace message async.
        /// </summary>
        public async void Trace(string message)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Trace(message);
            }
        }

        public async void Trace(string message, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Trace(message, state);
            }
        }

        public async void Trace(string message, Exception exception)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Trace(message, exception);
            }
        }

        public async void Trace(string message, Exception exception, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Trace(message, exception, state);
            }
        }

        public async Task TraceAsync(string message)
        {
            var tasks = ReportingStreams.Select(s => s.TraceAsync(message)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("TraceAsync", aggEx);
        }

        public async Task TraceAsync(string message, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.TraceAsync(message, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("TraceAsync", aggEx);
        }

        public async Task TraceAsync(string message, Exception exception)
        {
            var tasks = ReportingStreams.Select(s => s.TraceAsync(message, exception)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("TraceAsync", aggEx);
        }

        public async Task TraceAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.TraceAsync(message, exception, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("TraceAsync", aggEx);
        }

        #endregion

        #region Info

        public async void Info(string message)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Info(message);
            }
        }

        public async void Info(string message, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Info(message, state);
            }
        }

        public async void Info(string message, Exception exception)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Info(message, exception);
            }
        }

        public async void Info(string message, Exception exception, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Info(message, exception, state);
            }
        }

        public async Task InfoAsync(string message)
        {
            var tasks = ReportingStreams.Select(s => s.InfoAsync(message)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("InfoAsync", aggEx);
        }

        public async Task InfoAsync(string message, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.InfoAsync(message, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("InfoAsync", aggEx);
        }

        public async Task InfoAsync(string message, Exception exception)
        {
            var tasks = ReportingStreams.Select(s => s.InfoAsync(message, exception)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("InfoAsync", aggEx);
        }

        public async Task InfoAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.InfoAsync(message, exception, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("InfoAsync", aggEx);
        }

        #endregion

        #region Debug

        public async void Debug(string message)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Debug(message);
            }
        }

        public async void Debug(string message, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Debug(message, state);
            }
        }

        public async void Debug(string message, Exception exception)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Debug(message, exception);
            }
        }

        public async void Debug(string message, Exception exception, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Debug(message, exception, state);
            }
        }

        public async Task DebugAsync(string message)
        {
            var tasks = ReportingStreams.Select(s => s.DebugAsync(message)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("DebugAsync", aggEx);
        }

        public async Task DebugAsync(string message, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.DebugAsync(message, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("DebugAsync", aggEx);
        }

        public async Task DebugAsync(string message, Exception exception)
        {
            var tasks = ReportingStreams.Select(s => s.DebugAsync(message, exception)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("DebugAsync", aggEx);
        }

        public async Task DebugAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.DebugAsync(message, exception, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("DebugAsync", aggEx);
        }

        #endregion

        #region Error

        public async void Error(string message)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message);
            }
        }

        public async void Error(string message, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message, state);
            }
        }

        public async void Error(string message, Exception exception)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message, exception);
            }
        }

        public async void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message, exception, state);
            }
        }

        public async Task ErrorAsync(string message)
        {
            var tasks = ReportingStreams.Select(s => s.ErrorAsync(message)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("ErrorAsync", aggEx);
        }

        public async Task ErrorAsync(string message, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.ErrorAsync(message, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("ErrorAsync", aggEx);
        }

        public async Task ErrorAsync(string message, Exception exception)
        {
            var tasks = ReportingStreams.Select(s => s.ErrorAsync(message, exception)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("ErrorAsync", aggEx);
        }

        public async Task ErrorAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            var tasks = ReportingStreams.Select(s => s.ErrorAsync(message, exception, state)).ToArray();
            var aggEx = Task.WhenAll(tasks).Exception;
            HandleAggregateException("ErrorAsync", aggEx);
        }

        #endregion

        #region Fatal

        public async void Fatal(string message)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message);
            }
        }

        public async void Fatal(string message, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message, state);
            }
        }

        public async void Fatal(string message, Exception exception)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message, exception);
            }
        }

        public async void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Error(message, exception, state);
            }
        }

        #endregion

        #endregion
    }
}
