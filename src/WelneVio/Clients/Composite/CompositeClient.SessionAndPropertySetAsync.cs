using WelneVio.Clients.Instance;
using WelneVio.Internals;
using System;
using System.Threading.Tasks;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// This is a composite client for multiple reporting streams
    /// </summary>
    internal sealed partial class CompositeClient : IClient
    {
        /// <summary>
        /// Starts a session on every stream, subscribed or not. Failures are passed to
        /// HandleAggregateException rather than thrown.
        /// </summary>
        public async Task StartSessionAsync()
        {
            try
            {
                await ReportingStreams.AsParallelTasks(x => x.StartSession());
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("StartSessionAsync", ex);
            }
        }

        /// <summary>
        /// Ends the session on all internal clients
        /// </summary>
        /// <returns>Task</returns>
        public async Task EndSessionAsync()
        {
            try
            {
                // Ends the session on every stream, subscribed or not.
                await ReportingStreams.AsParallelTasks(x => x.EndSession());
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("EndSessionAsync", ex);
            }
        }

        /// <summary>
        /// async void over TrackEventAsync; parameters defaults to null and is forwarded as is.
        /// </summary>
        public async void TrackEvent(string eventName, PropertySet parameters = null)
        {
            await TrackEventAsync(eventName, parameters).ConfigureAwait(false);
        }

        // Tracing
        /// <summary>
        /// Tracks a verbose message across all Application Insights clients currently running,
        /// where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task TraceAsync(string message, PropertySet state = null)
        {
            // There is no await, so this runs synchronously on the caller's thread and returns an
            // already completed task. Streams are called one after another in ReportingStreams
            // order. If one throws, the rest are skipped and the exception is stored in the
            // returned task instead of being thrown.
            foreach (var client in ReportingStreams)
                client.Trace(message, state);
        }

        /// <summary>
        /// Tracks an exception while logging on all Application Insights clients currently running,
        /// where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="exception">The <see cref="System.Exception"/> intercepted by our application that we want to log.</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns></returns>
        public async Task TraceAsync(string message, Exception exception, PropertySet state = null)
        {
            // Same sequential pattern as the other TraceAsync; the exception is forwarded to each
            // stream as given.
            foreach (var client in ReportingStreams)
                client.Trace(message, exception, state);
        }

        /// <summary>
        /// Tracks an informative message across all Application Insights clients,
        /// where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task InfoAsync(string message, PropertySet state = null)
        {
            // Every stream is called, with no Subscribed filter, unlike the IDictionary InfoAsync
            // overloads.
            foreach (var client in ReportingStreams)
                client.Info(message, state);

        }

        /// <summary>
        /// Tracks an exception experienced, such as a non-fatal exception, on all Application Insights client streams
        /// that are current reporting, where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="exception">The <see cref="System.Exception"/> intercepted by our application that we want to log.</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task InfoAsync(string message, Exception exception, PropertySet state = null)
        {
            // Sequential and synchronous, like TraceAsync; a throwing stream stops the loop.
            foreach (var client in ReportingStreams)
                client.Info(message, exception, state);

        }

        /// <summary>
        /// Tracks a debug message logged across all Application Insights client streams
        /// where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task DebugAsync(string message, PropertySet state = null)
        {
            // Every stream is called, like the IDictionary DebugAsync overloads, but here in order
            // and on the caller's thread.
            foreach (var client in ReportingStreams)
                client.Debug(message, state);
        }

        /// <summary>
        /// Tracks an exception during the debugging process locally, across all Application Insights client streams
        /// that are current reporting, where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="exception">The <see cref="System.Exception"/> intercepted by our application that we want to log.</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task DebugAsync(string message, Exception exception, PropertySet state = null)
        {
            // Sequential and synchronous; a throwing stream stops the loop.
            foreach (var client in ReportingStreams)
                client.Debug(message, exception, state);
        }

        /// <summary>
        /// Tracks a recoverable error experienced by this application, across all Application Insights client
        /// streams that are currently reporting, where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task ErrorAsync(string message, PropertySet state = null)
        {
            // No Subscribed filter, unlike the IDictionary ErrorAsync overloads.
            foreach (var client in ReportingStreams)
                client.Error(message, state);
        }

        /// <summary>
        /// Tracks a recoverable error experienced by this application, across all Application Insights client
        /// streams that are currently reporting, where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="exception">The <see cref="System.Exception"/> intercepted by our application that we want to log.</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task ErrorAsync(string message, Exception exception, PropertySet state = null)
        {
            // No Subscribed filter; sequential, so a throwing stream stops the loop.
            foreach (var client in ReportingStreams)
                client.Error(message, exception, state);
        }

        /// <summary>
        /// Tracks a fatal error or crash experienced by this application, across all Application Insights client
        /// streams that are currently reporting, where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task FatalAsync(string message, PropertySet state = null)
        {
            // Sequential and synchronous, unlike the IDictionary FatalAsync, which hands its work
            // to AsParallelTasks.
            foreach (var client in ReportingStreams)
                client.Fatal(message, state);
        }

        /// <summary>
        /// Tracks a fatal error or crash experienced by this application, across all Application Insights client
        /// streams that are currently reporting, where this <see cref="CompositeClient"/> is running.
        /// </summary>
        /// <param name="message">An informative logging message describing what happened</param>
        /// <param name="exception">The <see cref="System.Exception" /> intercepted by our application that we want to log.</param>
        /// <param name="state">Optional - any custom key-value pairs that should accompany this message.</param>
        /// <returns>Task</returns>
        public async Task FatalAsync(string message, Exception exception, PropertySet state = null)
        {
            // Sequential and synchronous; a throwing stream stops the loop.
            foreach (var client in ReportingStreams)
                client.Fatal(message, exception, state);
        }

        /// <summary>
        /// Track a custom event that occured somewhere inside this
        /// Windows 8 application across all of the <see cref="IAsyncClient"/> client
        /// instances where this <see cref="CompositeClient"/> is currently executing.
        /// </summary>
        /// <param name="eventName">The name of the event that took place.</param>
        /// <param name="parameters">Optional - any additional event properties that should be attached to this event.</param>
        /// <returns>Task</returns>
        public async Task TrackEventAsync(string eventName, Windows.Foundation.Collections.PropertySet parameters = null)
        {
            // Each stream gets the event through SessionEvent. There is no Subscribed filter and
            // no null check on eventName, unlike ISessionApi.SessionEvent.
            foreach (var client in ReportingStreams)
                client.SessionEvent(eventName, parameters);
        }

    }
}
