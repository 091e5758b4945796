using System;
using WelneVio.Internals;
using WelneVio.Models.Exceptions;

namespace WelneVio
{
    /// <summary>
    /// Turns an exception caught by a last-chance handler into a <see cref="LastChanceExceptionRecord"/>.
    /// </summary>
    internal static class LastChanceExceptionLogger
    {
        /// <summary>
        /// The record of the exception (type, message, stack trace), or null when there is none.
        /// </summary>
        /// <param name="source">The handler that caught the exception; stands for the stack trace when the exception has none.</param>
        /// <param name="exception">The exception that was not handled.</param>
        public static LastChanceExceptionRecord LogLastChanceException(string source, Exception exception)
        {
            var mkException = exception.MapException();
            if (mkException == null)
                return null;

            return new LastChanceExceptionRecord
            {
                ExceptionType = mkException.ErrorType,
                Message = mkException.ErrorMessage,
                StackTrace = mkException.StackTrace ?? source
            };
        }
    }
}
