using System;
using System.Collections.Generic;

using WelneVio.Internals;

namespace WelneVio
{
    partial interface IClient
    {
        #region ILoggingApi members

        /// <summary>
        /// Flush any pending debug messages.
        /// </summary>
        void Flush();

        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        void Debug(string message);

        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        void Debug(string message, IDictionary<string, string> state);

        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        void Debug(string message, Exception exception);

        /// <summary>
        /// Send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        void Debug(string message, Exception exception, IDictionary<string, string> state);

        /// <summary>
        /// Send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        void Error(string message);

        /// <summary>
        /// Send an Error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        void Error(string message, IDictionary<string, string> state);

        /// <summary>
        /// Send an Error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        void Error(string message, Exception exception);

        /// <summary>
        /// Send an Error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        void Error(string message, Exception exception, IDictionary<string, string> state);

        #endregion
    }
}
