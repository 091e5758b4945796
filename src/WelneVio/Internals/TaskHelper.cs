using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelneVio.Internals
{
    /// <summary>
    /// Convenience abstractions for tasks
    /// </summary>
    internal static class TaskHelper
    {
        /// <summary>
        /// Runs an Action on the TPL
        /// </summary>
        public static Task Run(Action invoker)
        {
            // StartNew schedules on TaskScheduler.Current, not Default. Called from inside a task
            // on another scheduler, the action runs on that scheduler.
            return Task.Factory.StartNew(invoker);
        }

        public static Task Run(Action invoker, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(invoker, cancellationToken);
        }

        /// <summary>
        /// Runs a Func on the TPL
        /// </summary>
        public static Task<T> Run<T>(Func<T> invoker)
        {
            return Task.Factory.StartNew<T>(invoker);
        }

        public static Task None()
        {
            // Each call allocates a new task that has already completed.
            return new NoTask();
        }

        public static Task<T> Run<T>(Func<T> invoker, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew<T>(invoker, cancellationToken);
        }

        /// <summary>
        /// Operates on an independent scheduler instead of the AsyncContext scheduler attached to the
        /// thread calling win upon receiving a Win_Activation.
        /// </summary>
        public static TaskScheduler IndependentScheduler
        {
            get { return TaskScheduler.Default; }
        }

        public static Task Delay(TimeSpan delay)
        {
            return Delay(delay.TotalMilliseconds);
        }

        public static Task Delay(double milliseconds)
        {
            // The cast truncates toward zero, for example 2.7 ms becomes 2 ms. Task.Delay treats
            // -1 as an infinite wait.
            return Task.Delay((int)milliseconds);
        }
    }

    /// <summary>
    /// Empty object pattern for tasks - does nothing and completes immediately.
    /// </summary>
    internal class NoTask : Task
    {
        /// <summary>
        /// RunSynchronously runs the empty action in the constructor, so the task is complete on
        /// return.
        /// </summary>
        public NoTask(): base(() => { }) { RunSynchronously(); }
    }
}
