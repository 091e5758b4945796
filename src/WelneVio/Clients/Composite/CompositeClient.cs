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

        /// <summary>
        /// Shared by every InstanceClient this composite creates.
        /// </summary>
        internal readonly DataProviders DataProviders;

        /// <summary>
        /// One queue feeds all streams, so messages for every API key end up in the same buffer.
        /// </summary>
        internal readonly ICircularBuffer<OutboundMessage> MessageQueue;

        internal IList<string> ApiKeys;

        internal List<InstanceClient> ReportingStreams;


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
            // The keys are copied into a new list, so later changes to the caller's collection do
            // not add or remove streams. Each key, duplicates included, yields exactly one stream.
            ApiKeys = new List<string>(apiKeys);
            // The capacity equals the key count because each key produces exactly one stream.
            ReportingStreams = new List<InstanceClient>(apiKeys.Count);
            MessageQueue = outboundMessageQueue;
            DataProviders = dataProviders;
            // This must run after MessageQueue and DataProviders are assigned, because each
            // InstanceClient is handed both when it is constructed.
            CreateReportingStreams();
        }

        /// <summary>
        /// Streams are appended and never cleared. Calling this again adds a second stream per key,
        /// and every message would then be sent twice for that key.
        /// </summary>
        internal void CreateReportingStreams()
        {
            foreach (var apiKey in ApiKeys)
            {
                ReportingStreams.Add(new InstanceClient(DataProviders, MessageQueue, apiKey));
            }
        }

        /// <summary>
        /// A null exception is ignored. Flatten merges nested aggregates, so every inner stream
        /// failure is logged in one list.
        /// </summary>
        internal void HandleAggregateException(string methodName, AggregateException ex)
        {
            if (ex != null)
            {
                LoggingManager.Instance.LogError(String.Format("Aggregate exception for {0}", methodName), ex.Flatten());
            }
        }

        internal void HandleGenericException(string methodName, Exception ex)
        {
            LoggingManager.Instance.LogError(String.Format("Exception for {0}", methodName), ex);
        }

        /// <summary>
        /// When true, the log entries this client builds leave out exception stack traces.
        /// </summary>
        internal bool IsSanitized { get; set; }

        /// <summary>
        /// The asynchronous side of this client, which the synchronous members forward to.
        /// </summary>
        internal CompositeClient Client
        {
            // This returns the same instance, so synchronous and asynchronous members share one
            // set of reporting streams.
            get { return this; }
        }
        #endregion

        #region IClient interface

        /// <summary>
        /// Saves a snapshot of the last unhandled exception that occured in the user's app
        /// </summary>
        public void SaveLastChanceException(LastChanceExceptionRecord lastChanceException)
        {
            // This blocks the caller until the save has run. Only an AggregateException is caught
            // and logged here.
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

        #endregion

        #region ILoggingApi

        #region Trace

        /// <summary>
        /// Log a trace message async.
        /// </summary>
        public async void Trace(string message)
        {
            // Streams are called one after another in list order on the calling thread, and every
            // stream is called whether or not it is still subscribed.
            foreach (var stream in ReportingStreams)
            {
                stream.Trace(message);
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

        #endregion

        #region Info

        /// <summary>
        /// Unlike InfoAsync, these overloads send to every stream without checking Subscribed.
        /// </summary>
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

        #endregion

        #region Fatal

        /// <summary>
        /// Fatal is forwarded unchanged; each stream sends it at the Critical level.
        /// </summary>
        public async void Fatal(string message)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Fatal(message);
            }
        }

        public async void Fatal(string message, IDictionary<string, string> state)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Fatal(message, state);
            }
        }

        public async void Fatal(string message, Exception exception)
        {
            foreach (var stream in ReportingStreams)
            {
                stream.Fatal(message, exception);
            }
        }

        #endregion

        #endregion
    }
}
