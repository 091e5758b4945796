using System;
using System.Collections.Generic;
#if NETFX_CORE
using Windows.UI.Xaml.Controls;
using Windows.Foundation.Collections;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.Storage;
#endif

namespace WelneVio
{
    /// <summary>
    /// Needed to write to the generated ComponentModel
    /// </summary>
    internal interface ILoggingApi
    {
        /// <summary>
        /// Log a <see cref="MKLog"/> event to the WelneVio service.
        /// </summary>
        /// <param name="log"></param>
        void Log(MKLog log);

        /// <summary>
        /// Log a Trace event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Trace(string message);

        /// <summary>
        /// Log a Trace event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Trace(string message, IDictionary<string, string> state);

        /// <summary>
        /// Log a Trace event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        void Trace(string message, Exception exception);

        /// <summary>
        /// Log a Trace event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Trace(string message, Exception exception, IDictionary<string, string> state);

        /// <summary>
        /// Log a Trace event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Trace(string message, PropertySet state);

        /// <summary>
        /// Log a Trace event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Trace(string message, Exception exception, PropertySet state);

        /// <summary>
        /// Log an Info message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Info(string message);

        /// <summary>
        /// Log an Info message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Info(string message, IDictionary<string, string> state);

        /// <summary>
        /// Log an Info message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        void Info(string message, Exception exception);
        
        /// <summary>
        /// Log an Info message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Info(string message, Exception exception, IDictionary<string, string> state);

        /// <summary>
        /// Log an Info message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Info(string message, PropertySet state);

        /// <summary>
        /// Log an Info message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Info(string message, Exception exception, PropertySet state);

        /// <summary>
        /// Log a debug event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Debug(string message);

        /// <summary>
        /// Log a debug event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Debug(string message, IDictionary<string, string> state);

        /// <summary>
        /// Log a debug event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        void Debug(string message, Exception exception);

        /// <summary>
        /// Log a debug event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Debug(string message, Exception exception, IDictionary<string, string> state);

        /// <summary>
        /// Log a debug event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Debug(string message, PropertySet state);

        /// <summary>
        /// Log a debug event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Debug(string message, Exception exception, PropertySet state);

        /// <summary>
        /// Log an Error message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Error(string message);

        /// <summary>
        /// Log an Error message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Error(string message, IDictionary<string, string> state);

        /// <summary>
        /// Log an Error message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        void Error(string message, Exception exception);

        /// <summary>
        /// Log an Error message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Error(string message, Exception exception, IDictionary<string, string> state);

        /// <summary>
        /// Log an Error message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Error(string message, PropertySet state);

        /// <summary>
        /// Log an Error message to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Error(string message, Exception exception, PropertySet state);

        /// <summary>
        /// Log a fatal event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Fatal(string message);

        /// <summary>
        /// Log a fatal event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Fatal(string message, IDictionary<string, string> state);

        /// <summary>
        /// Log a fatal event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        void Fatal(string message, Exception exception);

        /// <summary>
        /// Log a fatal event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Fatal(string message, Exception exception, IDictionary<string, string> state);

        /// <summary>
        /// Log a fatal event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        void Fatal(string message, PropertySet state);

        /// <summary>
        /// Log a fatal event to the WelneVio catalog.
        /// </summary>
        /// <param name="message">A helpful message. Keep this short, but obvious.</param>
        /// <param name="exception">An exception object associated with an untoward event</param>
        /// <param name="state">key-value pairs which further enrich the log message.</param>
        void Fatal(string message, Exception exception, PropertySet state);
    }
}
