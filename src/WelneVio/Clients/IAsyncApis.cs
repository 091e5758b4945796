/*
 * Declares the awaitable client surface for logging and for session tracking. IAsyncLoggingApi
 * offers five severity levels, each with the same six overloads that pair a message with an
 * optional exception and optional state. IAsyncSessionApi records app lifecycle transitions, page
 * visits, orientation changes and named session events. Each member returns a Task, so callers can
 * await completion.
 */
namespace WelneVio.Clients
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using global::Windows.Foundation.Collections;
    
    using Internals;

    using WelneVio.Models.Enums;
    
    /// <summary>
    /// Within each level, state comes either as a string dictionary or as a Windows Runtime
    /// PropertySet, and the exception, when given, always precedes the state.
    /// </summary>
    internal interface IAsyncLoggingApi
    {
        Task TraceAsync(string message);
        Task TraceAsync(string message, IDictionary<string, string> state);
        Task TraceAsync(string message, System.Exception exception);

        Task TraceAsync(string message, System.Exception exception,
            IDictionary<string, string> state);

        Task TraceAsync(string message, PropertySet state);
        Task TraceAsync(string message, System.Exception exception, PropertySet state);

        Task InfoAsync(string message);
        Task InfoAsync(string message, IDictionary<string, string> state);
        Task InfoAsync(string message, System.Exception exception);

        Task InfoAsync(string message, System.Exception exception, IDictionary<string, string> state);
        Task InfoAsync(string message, PropertySet state);
        Task InfoAsync(string message, System.Exception exception, PropertySet state);

        Task DebugAsync(string message);
        Task DebugAsync(string message, IDictionary<string, string> state);
        Task DebugAsync(string message, System.Exception exception);
        Task DebugAsync(string message, System.Exception exception, IDictionary<string, string> state);
        Task DebugAsync(string message, PropertySet state);
        Task DebugAsync(string message, System.Exception exception, PropertySet state);

        Task ErrorAsync(string message);
        Task ErrorAsync(string message, IDictionary<string, string> state);
        Task ErrorAsync(string message, System.Exception exception);
        Task ErrorAsync(string message, System.Exception exception, IDictionary<string, string> state);
        Task ErrorAsync(string message, PropertySet state);
        Task ErrorAsync(string message, System.Exception exception, PropertySet state);

        Task FatalAsync(string message);
        Task FatalAsync(string message, IDictionary<string, string> state);
        Task FatalAsync(string message, System.Exception exception);
        Task FatalAsync(string message, System.Exception exception, IDictionary<string, string> state);
        Task FatalAsync(string message, PropertySet state);
        Task FatalAsync(string message, System.Exception exception, PropertySet state);

        /// <summary>
        /// Takes a log entry the caller has already built, instead of composing one from a message,
        /// exception and state.
        /// </summary>
        Task LogAsync(MKLog log);
    }

    internal partial interface IAsyncSessionApi
    {
        /// <summary>
        /// The four lifecycle calls take no arguments, while the page and event calls below
        /// identify what happened by string.
        /// </summary>
        Task AppStartAsync();
        Task AppSuspendAsync();
        Task AppExitAsync();
        Task AppResumeAsync();

        Task EnterPageAsync(string page);
        Task ExitPageAsync(string page);
        /// <summary>
        /// The orientation is reported against a page name, in the same form that EnterPageAsync
        /// and ExitPageAsync take.
        /// </summary>
        Task OrientationChangedAsync(string page, DeviceOrientation orientation);

        /// <summary>
        /// Named events come with no parameters, with string pairs or with a PropertySet, matching
        /// the state choices of the logging interface.
        /// </summary>
        Task SessionEventAsync(string eventName);
        Task SessionEventAsync(string eventName, IDictionary<string, string> parameters);
        Task SessionEventAsync(string eventName, PropertySet parameters);
    }
}
