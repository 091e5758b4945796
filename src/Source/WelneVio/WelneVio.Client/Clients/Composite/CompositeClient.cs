using System;
using System.Threading.Tasks;
using WelneVio.Clients.Instance;
using WelneVio.Clients.Webservice;
using WelneVio.Communication;
using WelneVio.Communication.Messages;
using WelneVio.Configuration;
using WelneVio.Data;
using WelneVio.Internals;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Composite {
    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi {
        #region Journal API

        public async void SessionEvent(string eventName, PropertySet parameters) {
            await SessionEventAsync(eventName, parameters).ConfigureAwait(false);
        }

        #endregion

        #region Logging API

        public async Task TraceAsync(string message, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Trace(message, state));
            } catch (AggregateException ae) {
                HandleAggregateException("TraceAsync", ae);
            }
        }

        public async Task TraceAsync(string message, Exception exception, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Trace(message, exception, state));
            } catch (AggregateException ae) {
                HandleAggregateException("TraceAsync", ae);
            }
        }

        public async Task InfoAsync(string message, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Info(message, state));
            } catch (AggregateException ae) {
                HandleAggregateException("InfoAsync", ae);
            }
        }

        public async Task InfoAsync(string message, Exception exception, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Info(message, exception, state));
            } catch (AggregateException ae) {
                HandleAggregateException("InfoAsync", ae);
            }
        }

        public async Task DebugAsync(string message, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Debug(message, state));
            } catch (AggregateException ae) {
                HandleAggregateException("DebugAsync", ae);
            }
        }

        public async Task DebugAsync(string message, Exception exception, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Debug(message, exception, state));
            } catch (AggregateException ae) {
                HandleAggregateException("DebugAsync", ae);
            }
        }

        public async Task ErrorAsync(string message, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Error(message, state));
            } catch (AggregateException ae) {
                HandleAggregateException("ErrorAsync", ae);
            }
        }

        public async Task ErrorAsync(string message, Exception exception, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Error(message, exception, state));
            } catch (AggregateException ae) {
                HandleAggregateException("ErrorAsync", ae);
            }
        }

        public async Task FatalAsync(string message, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Fatal(message, state));
            } catch (AggregateException ae) {
                HandleAggregateException("FatalAsync", ae);
            }
        }

        public async Task FatalAsync(string message, Exception exception, PropertySet state) {
            try {
                await ReportingStreams.AsParallelTasks(x => x.Fatal(message, exception, state));
            } catch (AggregateException ae) {
                HandleAggregateException("FatalAsync", ae);
            }
        }

        #endregion
    }
}
