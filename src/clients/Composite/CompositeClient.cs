using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelneVio.AnalyticClient;
using WelneVio.Clients.Instance;
using WelneVio.Internals;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// Class used in case of multiple installed extensions
    /// This class calls each extension of the client installed
    /// </summary>
    internal sealed partial class CompositeClient : IClient, IAsyncClient
    {
        #region IClient members

        #region ILoggingApi members

        public async void Trace(string message, Exception exception)
        {
            await TraceAsync(message, exception).ConfigureAwait(false);
        }

        public async void Trace(string message, Exception exception, IDictionary<string, string> state)
        {
            await TraceAsync(message, exception, state).ConfigureAwait(false);
        }

        #endregion

        #region ISessionApi members

        public async void Info(string message)
        {
            await InfoAsync(message).ConfigureAwait(false);
        }

        public async void Info(string message, IDictionary<string, string> state)
        {
            await InfoAsync(message, state).ConfigureAwait(false);
        }

        public async void Info(string message, Exception exception)
        {
            await InfoAsync(message, exception).ConfigureAwait(false);
        }

        public async void Info(string message, Exception exception, IDictionary<string, string> state)
        {
            await InfoAsync(message, exception, state).ConfigureAwait(false);
        }

        #endregion

        #endregion

        #region IAsyncClient members

        #region IAsyncLoggingApi members

        public async Task TraceAsync(string message)
        {
            try
            {
                var tasks = this.ReportingStreams.AsParallelTasks(x => x.Trace(message));
                await tasks;
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("TraceAsync", ex);
            }
        }

        public async Task TraceAsync(string message, IDictionary<string, string> state)
        {
            try
            {
                var tasks = this.ReportingStreams.AsParallelTasks(x => x.Trace(message, state));
                await tasks;
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("TraceAsync", ex);
            }
        }

        public async Task TraceAsync(string message, Exception exception)
        {
            try
            {
                var tasks = this.ReportingStreams.AsParallelTasks(x => x.Trace(message, exception));
                await tasks;
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("TraceAsync", ex);
            }
        }

        public async Task TraceAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            try
            {
                var tasks = this.ReportingStreams.AsParallelTasks(x => x.Trace(message, exception, state));
                await tasks;
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("TraceAsync", ex);
            }
        }

        #endregion

        #region IAsyncSessionApi members

        public async Task InfoAsync(string message)
        {
            try
            {
                var tasks = this.ReportingStreams.AsParallelTasks(x => x.Info(message));
                await tasks;
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("InfoAsync", ex);
            }
        }

        public async Task InfoAsync(string message, IDictionary<string, string> state)
        {
            try
            {
                var tasks = this.ReportingStreams.AsParallelTasks(x => x.Info(message, state));
                await tasks;
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("InfoAsync", ex);
            }
        }

        public async Task InfoAsync(string message, Exception exception)
        {
            try
            {
                var tasks = this.ReportingStreams.AsParallelTasks(x => x.Info(message, exception));
                await tasks;
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("InfoAsync", ex);
            }
        }

        #endregion

        #endregion
    }
}
