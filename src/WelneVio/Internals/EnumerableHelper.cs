using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelneVio.Internals
{
    /// <summary>
    /// Provides two alternative ways of "promises"
    /// </summary>
    internal static class EnumerableHelper
    {
        /// <summary>
        /// Async/await implementation for resolving a collection
        /// </summary>
        public static async Task AsAwaitable<T>(this IEnumerable<T> collection, Action<T> invoker)
        {
            // ToList prevents modified closure bug
            var collectionItems = collection as List<T> ?? collection.ToList();
            // Items run one after another on a single pool thread, not in parallel. The first
            // invoker exception stops the loop, and the await rethrows it.
            await Task.Run(() =>
            {
                foreach (var item in collectionItems) { invoker(item); }
            });
        }

        /// <summary>
        /// Task.Run implementation for resolving a collection; a failing item faults the task with an
        /// <see cref="AggregateException"/>, which is what awaiting it then throws.
        /// </summary>
        public static Task AsParallelTasks<T>(this IEnumerable<T> collection, Action<T> invoker)
        {
            // ToList prevents modified closure bug
            var collectionItems = collection as List<T> ?? collection.ToList();

            // As in AsAwaitable, items run in order on one pool thread, and the first failure
            // skips the remaining items.
            return Task.Run(() =>
            {
                try
                {
                    foreach (var item in collectionItems) { invoker(item); }
                }
                catch (Exception ex)
                {
                    throw new AggregateException(ex);
                }
            });
        }
    }
}
