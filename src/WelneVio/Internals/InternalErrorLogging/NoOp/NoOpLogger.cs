/*
 * Internal error logger that discards every message and exception; subclasses may override the
 * virtual LogError.
 */
using System;

namespace WelneVio.Internals.InternalErrorLogging.NoOp
{
    internal class NoOpLogger : ILogger
    {
        public virtual void LogError(string message, Exception ex, params object[] state)
        {
            foreach (var o in state)
            {
                // do nothing
            }
        }
    }
}
