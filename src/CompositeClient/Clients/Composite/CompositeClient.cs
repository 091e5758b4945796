using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelneVio.Internals;

namespace WelneVio.Clients.Composite
{
    sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        #region ILoggingApi methods

        public async void Error(string message, Exception exception)
        {
            await ErrorAsync(message, exception).ConfigureAwait(false);
        }

        public async void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            await ErrorAsync(message, exception, state).ConfigureAwait(false);
        }

        public async void Error(string message)
        {
            await ErrorAsync(message).ConfigureAwait(false);
        }

        public async void Error(string message, IDictionary<string, string> state)
        {
            await ErrorAsync(message, state).ConfigureAwait(false);
        }

        public async void Fatal(string message, Exception exception)
        {
            await FatalAsync(message, exception).ConfigureAwait(false);
        }

        public async void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            await FatalAsync(message, exception, state).ConfigureAwait(false);
        }

        public async void Fatal(string message)
        {
            await FatalAsync(message).ConfigureAwait(false);
        }

        public async void Fatal(string message, IDictionary<string, string> state)
        {
            await FatalAsync(message, state).ConfigureAwait(false);
        }
        #endregion


        #region IAsyncLoggingApi methods

        public async Task ErrorAsync(string message, Exception exception)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Error(message, exception));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("ErrorAsync", e);
            }
        }

        public async Task ErrorAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Error(message, exception, state));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("ErrorAsync", e);
            }
        }

        public async Task ErrorAsync(string message)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Error(message));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("ErrorAsync", e);
            }
        }

        public async Task ErrorAsync(string message, IDictionary<string, string> state)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Error(message, state));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("ErrorAsync", e);
            }
        }

        public async Task FatalAsync(string message, Exception exception)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Fatal(message, exception));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("FatalAsync", e);
            }
        }

        public async Task FatalAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Fatal(message, exception, state));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("FatalAsync", e);
            }
        }

        public async Task FatalAsync(string message)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Fatal(message));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("FatalAsync", e);
            }
        }

        public async Task FatalAsync(string message, IDictionary<string, string> state)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(ins => ins.Fatal(message, state));
            }
            catch (AggregateException e)
            {
                HandleAggregateException("FatalAsync", e);
            }
        }
        #endregion
    }
}
