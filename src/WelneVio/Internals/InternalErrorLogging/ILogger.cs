/*
 * Records an error message with its exception and zero or more extra state objects.
 */
namespace WelneVio.Internals.InternalErrorLogging
{
    using System;

    internal interface ILogger
    {
        void LogError(string message, Exception ex, params object[] state);
    }
}
