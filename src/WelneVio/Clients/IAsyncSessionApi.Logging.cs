using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelneVio.Clients
{
    internal partial interface IAsyncSessionApi
    {
        #region Logging members

        /// <summary>
        /// Asynchronously flush any pending debug data.
        /// </summary>
        /// <returns>A task that represents the operation.</returns>
        Task FlushAsync();

        /// <summary>
        /// Flush any pending debug data.
        /// </summary>
        void Flush();


        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <returns>A task that represents the operation.</returns>
        Task DebugAsync(string message);

        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        Task DebugAsync(string message, IDictionary<string, string> state);

        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <returns>A task that represents the operation.</returns>
        Task DebugAsync(string message, Exception exception);

        /// <summary>
        /// Asynchronously send a debug message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        Task DebugAsync(string message, Exception exception, IDictionary<string, string> state);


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
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <returns>A task that represents the operation.</returns>
        Task ErrorAsync(string message);

        /// <summary>
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        Task ErrorAsync(string message, IDictionary<string, string> state);

        /// <summary>
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <returns>A task that represents the operation.</returns>
        Task ErrorAsync(string message, Exception exception);

        /// <summary>
        /// Asynchronously send an error message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        Task ErrorAsync(string message, Exception exception, IDictionary<string, string> state);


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


        /// <summary>
        /// Asynchronously send an information message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <returns>A task that represents the operation.</returns>
        Task InfoAsync(string message);

        /// <summary>
        /// Asynchronously send an information message to all streams.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="exception">The exception to write.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        Task InfoAsync(string message, Exception exception, IDictionary<string, string> state);

        #endregion
    }
}
