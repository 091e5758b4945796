/*
 * Fans each async trace call and the async info call out to the entries of ReportingStreams
 * through AsParallelTasks, then awaits the result. Trace overloads address every stream, while
 * InfoAsync addresses only streams whose Subscribed flag is true. An AggregateException raised
 * while awaiting goes to HandleAggregateException with the calling method's name and does not
 * leave the method; other exception types reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
        #region IAsyncClient members

        #region IAsyncLoggingApi members

        public async Task TraceAsync(string message)
        {
            try
            {
                // Every stream receives the same message; the four overloads differ only in which
                // Trace overload they forward to.
                await this.ReportingStreams.AsParallelTasks(x => x.Trace(message));
            }
            catch (AggregateException ex)
            {
                // All four overloads pass the same name, so HandleAggregateException cannot tell
                // them apart.
                HandleAggregateException("TraceAsync", ex);
            }
        }

        public async Task TraceAsync(string message, IDictionary<string, string> state)
        {
            try
            {
                await this.ReportingStreams.AsParallelTasks(x => x.Trace(message, state));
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
                await this.ReportingStreams.AsParallelTasks(x => x.Trace(message, exception));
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
                await this.ReportingStreams.AsParallelTasks(x => x.Trace(message, exception, state));
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("TraceAsync", ex);
            }
        }

        #endregion

        #region IAsyncSessionApi members

        public async Task InfoAsync(string message, IDictionary<string, string> state)
        {
            try
            {
                // Streams with Subscribed false are filtered out before any Info call starts.
                await this.ReportingStreams.Where(x => x.Subscribed).AsParallelTasks(x => x.Info(message, state));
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
