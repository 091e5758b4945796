using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Clients.Instance;
using WelneVio.Internals;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    ///     Used to wrap around both the <see cref="InstanceClient" /> and <see cref="NativeClient" />, so you don't have to work with both of them directly.
    /// </summary>
    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        #region App events

        /// <summary>
        ///     Records application startup without waiting for it to complete.
        /// </summary>
        public async void AppStart()
        {
            // AppStart is async void, so callers cannot await it or observe its failures; use
            // AppStartAsync when completion matters. ConfigureAwait(false) keeps the continuation
            // off the caller's synchronization context.
            await AppStartAsync().ConfigureAwait(false);
        }

        /// <summary>
        ///     Records application suspension without waiting for it to complete.
        /// </summary>
        public async void AppSuspend()
        {
            await AppSuspendAsync().ConfigureAwait(false);
        }

        /// <summary>
        ///     Records application exit without waiting for it to complete.
        /// </summary>
        public async void AppExit()
        {
            await AppExitAsync().ConfigureAwait(false);
        }

        /// <summary>
        ///     Records application restarting after suspension without waiting for it to complete.
        /// </summary>
        public async void AppResume()
        {
            await AppResumeAsync().ConfigureAwait(false);
        }

        /// <summary>
        ///     Records up to <c>N</c> instances of application startup.
        /// </summary>
        public async Task AppStartAsync()
        {
            try
            {
                // Only AggregateException is handled here; any other exception type propagates to
                // the awaiting caller, or out of the async void wrapper where no caller can
                // observe it.
                await ReportingStreams.AsParallelTasks(x => x.AppStart()).ConfigureAwait(false);
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("AppStartAsync", agex);
            }
        }

        /// <summary>
        ///     Records up to <c>N</c> instances of application suspension.
        /// </summary>
        public async Task AppSuspendAsync()
        {
            try
            {
                await ReportingStreams.AsParallelTasks(x => x.AppSuspend()).ConfigureAwait(false);
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("AppSuspendAsync", agex);
            }
        }

        /// <summary>
        ///     Records up to <c>N</c> instances of application restarting after suspension.
        /// </summary>
        public async Task AppResumeAsync()
        {
            try
            {
                await ReportingStreams.AsParallelTasks(x => x.AppResume()).ConfigureAwait(false);
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("AppResumeAsync", agex);
            }
        }

        /// <summary>
        ///     Records up to <c>N</c> instances of application exits.
        /// </summary>
        public async Task AppExitAsync()
        {
            try
            {
                await ReportingStreams.AsParallelTasks(x => x.AppExit()).ConfigureAwait(false);
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("AppExitAsync", agex);
            }
        }

        /// <summary>
        ///     Records a single instance of a user viewing a page.
        /// </summary>
        /// <param name="page">The page the user is currently viewing.</param>
        public async void PageView(string page)
        {
            // The caller gets control back at the first incomplete await, before every stream has
            // recorded the page.
            await PageViewAsync(page).ConfigureAwait(false);
        }

        /// <summary>
        ///     Records a single instance of a user viewing a page.
        /// </summary>
        /// <param name="page">The page the user is currently viewing.</param>
        public async Task PageViewAsync(string page)
        {
            // The lambda is typed explicitly as an Action, so any value EnterPage returns is
            // discarded.
            Action<InstanceClient> sendPageView = x =>
            {
                x.EnterPage(page);
                return;
            };

            try
            {
                await ReportingStreams.AsParallelTasks(sendPageView).ConfigureAwait(false);
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("PageViewAsync", agex);
            }
        }
        #endregion

        #region Logging methods

        /// <summary>
        ///     Records a single fatal <see cref="MKLog" />
        /// </summary>
        /// <param name="message">The message we're recording to Jenkins.</param>
        /// <param name="exception">The <see cref="Exception" /> we're associating with this entry, if any.</param>
        /// <param name="state">Additional state data we wish to record along with this entry.</param>
        public void Fatal(string message, Exception exception = null, IDictionary<string, string> state = null)
        {
            try
            {
                // Log(MKLog) is async void, so its failures never reach this catch; only failures
                // from CreateEntry are caught here.
                var log = MKLog.CreateEntry(LogLevel.Fatal, message, exception, state, IsSanitized);
                Log(log);
            }
            catch (Exception ex) //catch any unhandled exceptions
            {
                HandleGenericException("Fatal", ex);
            }
        }

        /// <summary>
        /// <see cref="Fatal" /> entry that writes to Jenkins asynchronously and in parallel.
        /// 
        /// WARNING: This will NOT fail-fast on exceptions. Only use this method when it is absolutely necessary.
        /// </summary>
        /// <param name="message">The message we're recording to Jenkins.</param>
        /// <param name="exception">The <see cref="Exception" /> we're associating with this entry.</param>
        public async Task FatalAsync(string message, Exception exception)
        {
            try
            {
                // A two-argument call binds to this overload rather than the next one, because C#
                // prefers a candidate that needs no default arguments. No state is passed to the
                // streams.
                await ReportingStreams.AsParallelTasks(x => x.Fatal(message, exception));
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("FatalAsync", agex);
            }
        }

        /// <summary>
        /// <see cref="Fatal" /> entry that writes to Jenkins asynchronously and in parallel.
        /// 
        /// WARNING: This will NOT fail-fast on exceptions. Only use this method when it is absolutely necessary.
        /// </summary>
        /// <param name="message">The message we're recording to Jenkins.</param>
        /// <param name="exception">The <see cref="Exception" /> we're associating with this entry, if any.</param>
        /// <param name="state">Additional state data we wish to record along with this entry.</param>
        public async Task FatalAsync(string message, Exception exception = null, IDictionary<string, string> state = null)
        {
            try
            {
                await
                    ReportingStreams.AsParallelTasks(x => x.Fatal(message, exception, state));
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("FatalAsync", agex);
            }
        }

        /// <summary>
        ///     Records a general <see cref="MKLog" /> to Jenkins synchronously.
        /// </summary>
        /// <param name="message">The message we're recording to Jenkins.</param>
        /// <param name="exception">The <see cref="Exception" /> we're associating with this entry, if any.</param>
        /// <param name="state">Additional state data we wish to record along with this entry.</param>
        public void Log(string message, Exception exception = null, IDictionary<string, string> state = null)
        {
            // Unlike Fatal, there is no try here, so a CreateEntry failure propagates to the
            // caller.
            var log = MKLog.CreateEntry(LogLevel.Info, message, exception, state, IsSanitized);
            Log(log);
        }

        /// <summary>
        ///     Records a <see cref="MKLog" /> at a specific
        ///     <see cref="LogLevel" />
        ///     synchronously.
        /// </summary>
        /// <param name="logLevel">The log level.</param>
        /// <param name="message">The message we're recording to Jenkins.</param>
        /// <param name="exception">The <see cref="Exception" /> we're associating with this entry, if any.</param>
        /// <param name="state">Additional state data we wish to record along with this entry.</param>
        public void Log(LogLevel logLevel, string message, Exception exception = null, IDictionary<string, string> state = null)
        {
            var log = MKLog.CreateEntry(logLevel, message, exception, state, IsSanitized);
            Log(log);
        }

        /// <summary>
        ///     Record a <see cref="MKLog" /> asynchronously.
        /// </summary>
        /// <param name="log">The log we want to record.</param>
        public async Task LogAsync(MKLog log)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(x => x.Log(log));
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("LogAsync", agex);
            }
        }

        /// <summary>
        ///     Record a <see cref="MKLog" /> synchronously.
        /// </summary>
        /// <param name="log">The log we want to record</param>
        public async void Log(MKLog log)
        {
            // Control returns to the caller at the first incomplete await, so the entry may not be
            // written yet; await LogAsync when completion is needed.
            await LogAsync(log);
        }

        #endregion

        #region Commerce methods

        /// <summary>
        ///     Called when user starts purchase from the store.
        /// </summary>
        /// <param name="skuId">The id of the product that is being purchased.</param>
        /// <param name="skuType">Type of the sku.</param>
        /// <param name="skuPrice">The price of the SKU (optional).</param>
        public void StartPurchase(string skuId, string skuType, string skuPrice = null)
        {
            // StartPurchaseAsync has no await, so it runs to completion before Wait is reached.
            // Wait rethrows any exception stored in the task as an AggregateException, which this
            // catch handles.
            try { StartPurchaseAsync(skuId, skuType, skuPrice).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("StartPurchase", ax); }
        }

        /// <summary>
        ///     Called when user starts purchase from the store.
        /// </summary>
        /// <param name="skuId">The id of the product that is being purchased.</param>
        /// <param name="skuType">Type of the sku.</param>
        /// <param name="skuPrice">The price of the SKU (optional).</param>
        public async Task StartPurchaseAsync(string skuId, string skuType, string skuPrice = null)
        {
            try
            {
                // The SKU type is converted once, before any stream is called. A conversion
                // failure therefore reaches no stream, and every stream gets the same value.
                var skuTypeEnum = SkuTypeExtensions.FromString(skuType);
                // Exceptions thrown here that are not AggregateException are stored in the
                // returned task rather than thrown to the caller.
                ReportingStreams.ForEach(x => x.StartPurchase(skuId, skuTypeEnum, skuPrice));
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("StartPurchaseAsync", agex);
            }
        }

        /// <summary>
        ///     Called after purchase was successful.
        /// </summary>
        /// <param name="skuId">The id of the product that is being purchased.</param>
        /// <param name="skuType">Type of the sku.</param>
        /// <param name="skuPrice">The price of the SKU (optional).</param>
        public void FinalizePurchase(string skuId, String skuType, string skuPrice = null)
        {
            // Same pattern as StartPurchase: the task is already complete, and Wait surfaces its
            // stored failures as an AggregateException.
            try { FinalizePurchaseAsync(skuId, skuType, skuPrice).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("FinalizePurchase", ax); }
        }

        /// <summary>
        ///     Called when purchase is callceled for what ever reason.
        /// </summary>
        /// <param name="skuId">The id of the product that is being purchased.</param>
        /// <param name="skuType">Type of the sku.</param>
        public void CancelPurchase(string skuId, String skuType)
        {
            try { CancelPurchaseAsync(skuId, skuType).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("CancelPurchase", ax); }
        }

        /// <summary>
        ///     Called after purchase was successful.
        /// </summary>
        /// <param name="skuId">The id of the product that is being purchased.</param>
        /// <param name="skuType">Type of the sku.</param>
        /// <param name="skuPrice">The price of the SKU (optional).</param>
        public async Task FinalizePurchaseAsync(string skuId, String skuType, string skuPrice = null)
        {
            try
            {
                var skuTypeEnum = SkuTypeExtensions.FromString(skuType);
                ReportingStreams.ForEach(x => x.FinalizePurchase(skuId, skuTypeEnum, skuPrice));
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("FinalizePurchaseAsync", agex);
            }
        }

        /// <summary>
        /// This is the counterpart of FinalizePurchaseAsync without a price. The SKU type is
        /// converted once, as in StartPurchaseAsync.
        /// </summary>
        public async Task CancelPurchaseAsync(string skuId, String skuType)
        {
            try
            {
                var skuTypeEnum = SkuTypeExtensions.FromString(skuType);
                ReportingStreams.ForEach(x => x.CancelPurchase(skuId, skuTypeEnum));
            }
            catch (AggregateException agex)
            {
                HandleAggregateException("CancelPurchaseAsync", agex);
            }
        }

        #endregion

      
    }


}
