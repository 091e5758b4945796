/*
 * Implements the synchronous session and logging calls of the composite client by forwarding each
 * one to the matching Async method on the Client property. Every method checks Client for null
 * first, so until a client is assigned each call does nothing and returns. The methods are async
 * void, so the caller gets no task to wait on and nothing here orders one forwarded call after
 * another.
 */
namespace WelneVio.Clients.Composite
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using WelneVio;
    using Windows.ApplicationModel;
    using Windows.Foundation.Collections;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;

    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        // session api

        public async void EnterPage(string page)
        {
            if (this.Client != null)
            {
                // Because the method is async void, an exception from the awaited call cannot
                // reach the caller; it is rethrown on the synchronization context that was current
                // when EnterPage started.
                await this.Client.EnterPageAsync(page);
            }
        }

        /// <summary>
        /// This wrapper does not check that the page was entered before it is exited; it simply
        /// forwards the name.
        /// </summary>
        public async void ExitPage(string page)
        {
            if (this.Client != null)
            {
                await this.Client.ExitPageAsync(page);
            }
        }

        /// <summary>
        /// The orientation is forwarded as given, and repeated identical orientations are not
        /// filtered here.
        /// </summary>
        public async void OrientationChanged(string page, DeviceOrientation orientation)
        {
            if (this.Client != null)
            {
                await this.Client.OrientationChangedAsync(page, orientation);
            }
        }

        public async void SessionEvent(string eventName)
        {
            if (this.Client != null)
            {
                await this.Client.SessionEventAsync(eventName);
            }
        }

        /// <summary>
        /// The string-valued dictionary is forwarded as is. The PropertySet overload at the end of
        /// the file is the variant for values of any type.
        /// </summary>
        public async void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            if (this.Client != null)
            {
                await this.Client.SessionEventAsync(eventName, parameters);
            }
        }

        /// <summary>
        /// StartSession and EndSession are not ordered against each other here. Calling EndSession
        /// right after StartSession starts both forwarded calls without waiting for the first to
        /// finish.
        /// </summary>
        public async void StartSession()
        {
            if (this.Client != null)
            {
                await this.Client.StartSessionAsync();
            }
        }

        public async void EndSession()
        {
            if (this.Client != null)
            {
                await this.Client.EndSessionAsync();
            }
        }

        /// <summary>
        /// The logging overloads that follow all share one pattern. The level comes from the method
        /// name and maps to the Async method of the same level, and each exception overload passes
        /// its exception through unchanged.
        /// </summary>
        public async void Trace(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.TraceAsync(message, state);
            }
        }

        public async void Trace(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.TraceAsync(message, exception, state);
            }
        }

        public async void Info(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.InfoAsync(message, state);
            }
        }

        public async void Info(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.InfoAsync(message, exception, state);
            }
        }

        public async void Debug(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.DebugAsync(message, state);
            }
        }

        public async void Debug(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.DebugAsync(message, exception, state);
            }
        }

        public async void Error(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.ErrorAsync(message, state);
            }
        }

        public async void Error(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.ErrorAsync(message, exception, state);
            }
        }

        public async void Fatal(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.FatalAsync(message, state);
            }
        }

        public async void Fatal(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.FatalAsync(message, exception, state);
            }
        }

        /// <summary>
        /// This does the same forwarding as the dictionary overload, but with a PropertySet, whose
        /// values are typed as object rather than string.
        /// </summary>
        public async void SessionEvent(string eventName, Windows.Foundation.Collections.PropertySet parameters)
        {
            if (this.Client != null)
            {
                await this.Client.SessionEventAsync(eventName, parameters);
            }
        }

    }
}
