/*
 * Sends a fatal log message, with or without a state dictionary, to the client's reporting streams
 * through AsParallelTasks, then hands any AggregateException to HandleAggregateException under the
 * label "FatalAsync".
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelneVio.Internals;

namespace WelneVio.Clients.Composite
{
    sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {

        #region IAsyncLoggingApi methods

        public async Task FatalAsync(string message)
        {
            try
            {
                // The lambda calls the synchronous Fatal on each stream instance that
                // AsParallelTasks supplies.
                await ReportingStreams.AsParallelTasks(ins => ins.Fatal(message));
            }
            catch (AggregateException e)
            {
                // Both overloads pass the same label, so the overload that failed can't be told
                // apart here.
                HandleAggregateException("FatalAsync", e);
            }
        }

        public async Task FatalAsync(string message, IDictionary<string, string> state)
        {
            try
            {
                // The same state dictionary is passed to every stream.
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
