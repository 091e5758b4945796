using WelneVio.Clients.Instance;
using WelneVio.Models.Exceptions;
using WelneVio.Internals;
using Windows.Foundation.Collections;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.InternalErrorLogging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace WelneVio.Clients.Composite
{
    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        #region IClient methods

        /// <summary>
        /// Logs a trace message with state on every reporting stream.
        /// </summary>
        /// <param name="message">The trace message to log.</param>
        /// <param name="state">A collection of key-value pairs that will be submitted with this <paramref name="message"/></param>
        public async void Trace(string message, IDictionary<string, string> state)
        {
            // Trace is async void, so a failure not handled inside TraceAsync cannot be observed
            // by the caller.
            await TraceAsync(message, state).ConfigureAwait(false);
        }

        /// <summary>
        /// Reports any saved last chance exceptions on every reporting stream.
        /// </summary>
        public async void ReportLastChanceExceptions()
        {
            await ReportLastChanceExceptionsAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Async version of <see cref="ReportLastChanceExceptions"/>
        /// </summary>
        /// <returns></returns>
        public async Task ReportLastChanceExceptionsAsync() 
        {
            // Streams report in parallel, and all of them are awaited before this method
            // completes.
            try
            {
                await ReportingStreams.AsParallelTasks(x => x.ReportLastChanceExceptions());
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("ReportLastChanceExceptionsAsync", ex);
            }
        }

        /// <summary>
        /// Saves a last chance exception on every reporting stream.
        /// </summary>
        /// <param name="lastChanceException"></param>
        /// <returns></returns>
        public async Task SaveLastChanceExceptionAsync(LastChanceExceptionRecord lastChanceException)
        {
            try
            {
                // Only AggregateException is handled; other exceptions propagate to the awaiting
                // caller.
                await ReportingStreams.AsAwaitable(x => x.SaveLastChanceException(lastChanceException)).ConfigureAwait(false);
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("SaveLastChanceExceptionAsync", ex);
            }
        }

        #endregion

        #region ILoggingApi
        /// <summary>
        /// Changes the opt-out preferences on every reporting stream.
        /// </summary>
        /// <param name="optOut"></param>
        public async void ChangeOptOutPreferences(bool optOut)
        {
            // Every exception is caught here because async void would otherwise let it escape
            // where no caller can observe it.
            try
            {
                await ChangeOptOutPreferencesAsync(optOut).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError(
                    "Error attempting to save opt-out preferences (CompositeClient)", ex);
            }
        }
        #endregion

        #region IAsyncLoggingApi
        /// <summary>
        /// Async method which backs <see cref="ChangeOptOutPreferences"/>
        /// </summary>
        /// <param name="optOut"></param>
        /// <returns></returns>
        public async Task ChangeOptOutPreferencesAsync(bool optOut)
        {
            // The global preference is set first and every stream is told afterwards; both steps
            // use the same optOut value.
            try
            {
                // immediately apply the opt-out setting
                await TaskHelper.Run(() =>
                {
                    try
                    {
                        // This runs before the streams are notified. A failure is logged rather
                        // than thrown, so the streams still receive the new preference.
                        OptOutManager.Instance.SetOptOut(optOut);
                    }
                    catch(Exception ex)
                    {
                        LoggingManager.Instance.LogError(
                            "Error attempting to save opt-out preferences (CompositeClient)",
                            ex);
                    }
                });

                // wait for all of them to activate
                await ReportingStreams.AsParallelTasks(x => x.ChangeOptOutPreferences(optOut));
            }
            catch(AggregateException ex)
            {
                HandleAggregateException("ChangeOptOutPreferencesAsync", ex);
            }
        }
        #endregion

        #region IAsyncSessionApi
        /// <summary>
        /// Backs <see cref="SessionEvent"/>
        /// </summary>
        /// <param name="eventName">The name of the event that occured</param>
        /// <param name="parameters">A collection of key-value pairs that should be associated with this event.</param>
        /// <returns>sessionEventComplete</returns>
        public async Task SessionEventAsync(string eventName, PropertySet parameters)
        {
            // Every stream receives the same PropertySet instance at the same time.
            try
            {
                // wait for all of them to activate
                await ReportingStreams.AsParallelTasks(x => x.SessionEvent(eventName, parameters));
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("SessionEventAsync", ex);
            }
        }
        #endregion

        #region ICommerceApi
        /// <summary>
        /// Reports a completed in-app purchase on every reporting stream.
        /// </summary>
        /// <param name="purchase">The product that was purchaseed.</param>
        public async void InAppPurchaseComplete(InAppPurchase purchase)
        {
            // InAppPurchaseComplete is async void, so the caller cannot await completion; use
            // InAppPurchaseCompleteAsync when it matters.
            await InAppPurchaseCompleteAsync(purchase).ConfigureAwait(false);
        }

        /// <summary>
        /// Reports a completed trial conversion on every reporting stream.
        /// </summary>
        /// <param name="purchase">The product that was purchaseed.</param>
        public async void TrialConversionComplete(TrialConversion purchase)
        {
            await TrialConversionCompleteAsync(purchase).ConfigureAwait(false);
        }
        #endregion

        #region IAsyncCommerceApi
        /// <summary>
        /// Backing method for <see cref="InAppPurchaseComplete"/>
        /// </summary>
        /// <param name="purchase">The product that was purchaseed.</param>
        /// <returns>AsyncTask</returns>
        public async Task InAppPurchaseCompleteAsync(InAppPurchase purchase)
        {
            // All streams receive the same purchase object in parallel, and all are awaited before
            // this method completes.
            try
            {
                // wait for all of them to activate
                await ReportingStreams.AsParallelTasks(x => x.InAppPurchaseComplete(purchase));
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("InAppPurchaseCompleteAsync", ex);
            }
        }

        /// <summary>
        /// Backing method for <see cref="TrialConversionComplete"/>
        /// </summary>
        /// <param name="purchase">The product that was purchaseed.</param>
        /// <returns>AsyncTask</returns>
        public async Task TrialConversionCompleteAsync(TrialConversion purchase)
        {
            try
            {
                // wait for all of them to activate
                await ReportingStreams.AsParallelTasks(x => x.TrialConversionComplete(purchase));
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("TrialConversionCompleteAsync", ex);
            }
        }
        #endregion
    }
}
