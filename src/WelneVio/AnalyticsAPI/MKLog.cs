using System;
using System.Collections.Generic;
using WelneVio.Internals;

namespace WelneVio
{
    /// <summary>
    /// A single log entry sent to the WelneVio catalog.
    /// </summary>
    public sealed partial class MKLog
    {
        private Exception _exception;

        /// <summary>
        /// The severity of this entry.
        /// </summary>
        public LogLevel Level { get; set; }

        /// <summary>
        /// When the entry was written.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// A helpful message. Keep this short, but obvious.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// key-value pairs which further enrich the log message.
        /// </summary>
        public IDictionary<string, string> State { get; set; }

        /// <summary>
        /// The session the entry belongs to; the current session when empty.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// The exception that accompanies the entry. Setting it fills
        /// <see cref="ErrorMessage"/>, <see cref="ErrorStackTrace"/>, <see cref="ExceptionType"/> and <see cref="ErrorCode"/>.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
            set
            {
                _exception = value;
                var mkException = value.MapException();
                if (mkException == null)
                    return;

                ErrorMessage = mkException.ErrorMessage;
                ErrorStackTrace = mkException.StackTrace;
                ExceptionType = mkException.ErrorType;
                ErrorCode = mkException.ErrorCode;
            }
        }

        /// <summary>
        /// The message of the exception that accompanies the entry.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The stack trace of the exception that accompanies the entry.
        /// </summary>
        public string ErrorStackTrace { get; set; }

        /// <summary>
        /// The type name of the exception that accompanies the entry.
        /// </summary>
        public string ExceptionType { get; set; }

        /// <summary>
        /// The code (HResult) of the exception that accompanies the entry.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Creates an entry at the given level; a sanitized entry leaves out the exception's stack trace.
        /// </summary>
        internal static MKLog CreateEntry(LogLevel level, string message, Exception exception, IDictionary<string, string> state, bool isSanitized)
        {
            var log = new MKLog { Level = level, Timestamp = DateTimeOffset.UtcNow, Message = message, Exception = exception, State = state };
            if (isSanitized)
                log.ErrorStackTrace = null;
            return log;
        }
    }
}
