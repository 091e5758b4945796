using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WelneVio.Clients.Instance;
using WelneVio.Internals;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// Implementation of the <see cref="IClient"/> interface that composes
    /// many different <see cref="InstanceClient"/> into a single abstraction.
    /// </summary>
    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        #region ILoggingApi members

        /// <summary>
        /// Flush any pending debug messages.
        /// </summary>
        public async Task FlushAsync()
        {
            // Only subscribed streams are flushed. There is no catch here, so a failure reaches
            // whoever awaits this task; Flush is the wrapper that handles it.
            // ConfigureAwait(false) lets the continuation run without the caller's context, which
            // matters because Flush blocks on this task.
            await ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Flush()).ConfigureAwait(false);
        }

        /// <summary>
        /// Flush any pending debug messages.
        /// </summary>
        public void Flush()
        {
            // Wait blocks the calling thread until every flush ends. It wraps any failure in an
            // AggregateException, which goes to HandleAggregateException instead of the caller.
            try { FlushAsync().Wait(); }
            catch (AggregateException ax) { HandleAggregateException("Flush", ax); }
            
        }        

        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task DebugAsync(string message)
        {
            // Unlike Error, Info and Purchase, debug messages go to every stream whether or not it
            // is subscribed. The tasks are created before the try, so anything thrown while
            // creating them is outside the catch below.
            var tasks = ReportingStreams
                .AsParallelTasks(x => x.Debug(message));

            // All four DebugAsync overloads report failures under the same name, so the label does
            // not tell the overloads apart.
            try { await tasks; }
            catch (AggregateException ax) { HandleAggregateException("DebugAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task DebugAsync(string message, IDictionary<string, string> state)
        {
            // Same as the message-only overload, with state handed to each stream as given; it may
            // be null.
            var tasks = ReportingStreams
                .AsParallelTasks(x => x.Debug(message, state));

            try { await tasks; }
            catch (AggregateException ax) { HandleAggregateException("DebugAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task DebugAsync(string message, Exception exception)
        {
            // Same as the message-only overload, with the exception handed to each stream as
            // given.
            var tasks = ReportingStreams
                .AsParallelTasks(x => x.Debug(message, exception));

            try { await tasks; }
            catch (AggregateException ax) { HandleAggregateException("DebugAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task DebugAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            // Same as the message-only overload, with both exception and state handed through
            // unchanged.
            var tasks = ReportingStreams
                .AsParallelTasks(x => x.Debug(message, exception, state));

            try { await tasks; }
            catch (AggregateException ax) { HandleAggregateException("DebugAsync", ax); }
        }


        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public async void Debug(string message)
        {
            // async void, so the caller gets control back at the first incomplete await and cannot
            // wait for the send or see its result. Anything DebugAsync lets through is raised on
            // the context captured when this method started, not returned to the caller.
            await DebugAsync(message).ConfigureAwait(false);
        }

        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        public async void Debug(string message, IDictionary<string, string> state)
        {
            // Fire-and-forget, like Debug(string).
            await DebugAsync(message, state).ConfigureAwait(false);
        }

        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        public async void Debug(string message, Exception exception)
        {
            // Fire-and-forget, like Debug(string).
            await DebugAsync(message, exception).ConfigureAwait(false);
        }

        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        public async void Debug(string message, Exception exception, IDictionary<string, string> state)
        {
            // Fire-and-forget, like Debug(string).
            await DebugAsync(message, exception, state).ConfigureAwait(false);
        }

        /// <summary>
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task ErrorAsync(string message)
        {
            // Only streams with Subscribed set receive the error. When none are subscribed,
            // nothing is sent and the task still completes.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Error(message));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("ErrorAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task ErrorAsync(string message, IDictionary<string, string> state)
        {
            // Subscribed streams only; state is passed through as given.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Error(message, state));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("ErrorAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task ErrorAsync(string message, Exception exception)
        {
            // Subscribed streams only; the exception is passed through as given.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Error(message, exception));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("ErrorAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task ErrorAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            // Subscribed streams only. The blocking Error overload with the same arguments waits
            // on this method.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Error(message, exception, state));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("ErrorAsync", ax); }
        }


        /// <summary>
        /// Send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public async void Error(string message)
        {
            // async void: returns before the streams finish, and the caller cannot observe
            // failures.
            await ErrorAsync(message).ConfigureAwait(false);
        }

        /// <summary>
        /// Send an Error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        public async void Error(string message, IDictionary<string, string> state)
        {
            // Fire-and-forget, like Error(string).
            await ErrorAsync(message, state).ConfigureAwait(false);
        }

        /// <summary>
        /// Send an Error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        public async void Error(string message, Exception exception)
        {
            // Fire-and-forget, like Error(string).
            await ErrorAsync(message, exception).ConfigureAwait(false);
        }

        /// <summary>
        /// Send an Error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        public void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            // Unlike the other Error overloads, this one blocks until every subscribed stream has
            // finished. Wait wraps failures in an AggregateException, which is handled under the
            // ErrorAsync name.
            try { ErrorAsync(message, exception, state).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("ErrorAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send an information message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task InfoAsync(string message)
        {
            // Only subscribed streams receive the message.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Info(message));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("InfoAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send an information message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task InfoAsync(string message, Exception exception)
        {
            // Subscribed streams only; the exception is passed through as given.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Info(message, exception));

            try { await tasks; }
            catch (AggregateException ax) { HandleAggregateException("InfoAsync", ax); }
        }

        /// <summary>
        /// Asynchronously send an information message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task InfoAsync(string message, Exception exception, IDictionary<string, string> state)
        {            
            // Subscribed streams only; both exception and state are passed through unchanged.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Info(message, exception, state));

            try { await tasks; }
            catch (AggregateException ax) { HandleAggregateException("InfoAsync", ax); }
        }

        #endregion        

        #region ICommerceApi members

        /// <summary>
        /// Track a single item associated with a transaction.
        /// </summary>
        /// <param name="orderId">Transaction ID associated with item.</param>
        /// <param name="itemCode">Item SKU.</param>
        /// <param name="category">Category (or type) of the item.</param>
        /// <param name="totalCharged">Currency amount for this item.</param>
        /// <param name="quantity">Item quantity.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task PurchaseAsync(string orderId, string itemCode, string category, decimal totalCharged, int quantity)
        {
            // Only subscribed streams record the item. Values are not checked here, so a zero or
            // negative amount or quantity reaches the streams as given.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Purchase(orderId, itemCode, category, totalCharged, quantity));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }

        /// <summary>
        /// Track a single item associated with a transaction.
        /// </summary>
        /// <param name="orderId">Transaction ID associated with item.</param>
        /// <param name="itemCode">Item SKU.</param>
        /// <param name="category">Category (or type) of the item.</param>
        /// <param name="totalCharged">Currency amount for this item.</param>
        /// <param name="quantity">Item quantity.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task PurchaseAsync(string orderId, string itemCode, string category, decimal totalCharged, int quantity, IDictionary<string, string> state)
        {
            // Same as the overload without state; the dictionary is forwarded unchanged.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Purchase(orderId, itemCode, category, totalCharged, quantity, state));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }

        /// <summary>
        /// Track an entire transaction with no associated list of items.
        /// </summary>
        /// <param name="orderId">Transaction ID.</param>
        /// <param name="affiliation">Sometimes this is a store ID.</param>
        /// <param name="totalCharged">Currency amount for transaction.</param>
        /// <param name="tax">Currency amount for taxes.</param>
        /// <param name="shipping">Currency amount for sales.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task PurchaseAsync(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping)
        {
            // Whole-transaction form: affiliation takes the place of item code and category, and
            // tax and shipping are forwarded as separate amounts without any check.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Purchase(orderId, affiliation, totalCharged, tax, shipping));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }

        /// <summary>
        /// Track an entire transaction with no associated list of items.
        /// </summary>
        /// <param name="orderId">Transaction ID.</param>
        /// <param name="affiliation">Sometimes this is a store ID.</param>
        /// <param name="totalCharged">Currency amount for transaction.</param>
        /// <param name="tax">Currency amount for taxes.</param>
        /// <param name="shipping">Currency amount for sales.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task PurchaseAsync(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping, IDictionary<string, string> state)
        {
            // Same as the overload without state; the dictionary is forwarded unchanged.
            var tasks = ReportingStreams.Where(x => x.Subscribed)
                .AsParallelTasks(x => x.Purchase(orderId, affiliation, totalCharged, tax, shipping, state));

            try { await tasks.ConfigureAwait(false); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }


        /// <summary>
        /// Track a single item associated with a transaction.
        /// </summary>
        /// <param name="orderId">Transaction ID associated with item.</param>
        /// <param name="itemCode">Item SKU.</param>
        /// <param name="category">Category (or type) of the item.</param>
        /// <param name="totalCharged">Currency amount for this item.</param>
        /// <param name="quantity">Item quantity.</param>
        public void Purchase(string orderId, string itemCode, string category, decimal totalCharged, int quantity)
        {
            // Blocks until every subscribed stream has recorded the item. Wait wraps failures in
            // an AggregateException, which goes to HandleAggregateException under the
            // PurchaseAsync name.
            try { PurchaseAsync(orderId, itemCode, category, totalCharged, quantity).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }

        /// <summary>
        /// Track a single item associated with a transaction.
        /// </summary>
        /// <param name="orderId">Transaction ID associated with item.</param>
        /// <param name="itemCode">Item SKU.</param>
        /// <param name="category">Category (or type) of the item.</param>
        /// <param name="totalCharged">Currency amount for this item.</param>
        /// <param name="quantity">Item quantity.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        public void Purchase(string orderId, string itemCode, string category, decimal totalCharged, int quantity, IDictionary<string, string> state)
        {
            // Blocking form of the state overload; failures are handled the same way.
            try { PurchaseAsync(orderId, itemCode, category, totalCharged, quantity, state).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }

        /// <summary>
        /// Track an entire transaction with no associated list of items.
        /// </summary>
        /// <param name="orderId">Transaction ID.</param>
        /// <param name="affiliation">Sometimes this is a store ID.</param>
        /// <param name="totalCharged">Currency amount for transaction.</param>
        /// <param name="tax">Currency amount for taxes.</param>
        /// <param name="shipping">Currency amount for sales.</param>
        public void Purchase(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping)
        {
            // Blocking form of the whole-transaction overload; failures are handled the same way.
            try { PurchaseAsync(orderId, affiliation, totalCharged, tax, shipping).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }

        /// <summary>
        /// Track an entire transaction with no associated list of items.
        /// </summary>
        /// <param name="orderId">Transaction ID.</param>
        /// <param name="affiliation">Sometimes this is a store ID.</param>
        /// <param name="totalCharged">Currency amount for transaction.</param>
        /// <param name="tax">Currency amount for taxes.</param>
        /// <param name="shipping">Currency amount for sales.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        public void Purchase(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping, IDictionary<string, string> state)
        {
            // Blocking form of the whole-transaction overload with state; failures are handled the
            // same way.
            try { PurchaseAsync(orderId, affiliation, totalCharged, tax, shipping, state).Wait(); }
            catch (AggregateException ax) { HandleAggregateException("PurchaseAsync", ax); }
        }

        #endregion
    }
}
