namespace WelneVio.Clients.Composite
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using WelneVio;
    using WelneVio.AnalyticEvents;
    using Windows.ApplicationModel;
    using Windows.Foundation.Collections;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;

    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        // logging api

        public async void Fatal( string message, Exception exception, IDictionary<string, string> state )
        {
            if( Client != null )
            {
                await Client.FatalAsync( message, exception, state );
            }
        }

        public async Task FatalAsync( string message )
        {
            if( Client != null )
            {
                await Client.FatalAsync( message );
            }
        }

        public async Task FatalAsync(string message, IDictionary<string, string> state)
        {
            if( Client != null )
            {
                await Client.FatalAsync( message, state );
            }
        }

        public async Task FatalAsync( string message, Exception exception )
        {
            if( Client != null )
            {
                await Client.FatalAsync( message, exception );
            }
        }

        public async Task FatalAsync( string message, Exception exception, IDictionary<string, string> state )
        {
            if( Client != null )
            {
                await Client.FatalAsync( message, exception, state );
            }
        }

        public async void Log(LogMessage log)
        {
            if (this.Client != null)
            {
                await this.Client.LogAsync(log);
            }
        }

        public async Task LogAsync(LogMessage log)
        {
            if (this.Client != null)
            {
                await this.Client.LogAsync(log);
            }
        }

        // session api

        public async void AppStart()
        {
            if (this.Client != null)
            {
                await this.Client.AppStartAsync();
            }
        }

        public async void AppSuspend()
        {
            if (this.Client != null)
            {
                await this.Client.AppSuspendAsync();
            }
        }

        public async void AppExit()
        {
            if (this.Client != null)
            {
                await this.Client.AppExitAsync();
            }
        }

        public async void AppResume()
        {
            if (this.Client != null)
            {
                await this.Client.AppResumeAsync();
            }
        }

        public async Task AppStartAsync()
        {
            if (this.Client != null)
            {
                await this.Client.AppStartAsync();
            }
        }

        public async Task AppSuspendAsync()
        {
            if (this.Client != null)
            {
                await this.Client.AppSuspendAsync();
            }
        }

        public async Task AppExitAsync()
        {
            if (this.Client != null)
            {
                await this.Client.AppExitAsync();
            }
        }

        public async Task AppResumeAsync()
        {
            if (this.Client != null)
            {
                await this.Client.AppResumeAsync();
            }
        }

        public async void EnterPage(string page)
        {
            if (this.Client != null)
            {
                await this.Client.EnterPageAsync(page);
            }
        }

        public async void ExitPage(string page)
        {
            if (this.Client != null)
            {
                await this.Client.ExitPageAsync(page);
            }
        }

        public async void OrientationChanged(string page, PageOrientation orientation)
        {
            if (this.Client != null)
            {
                await this.Client.OrientationChangedAsync(page, orientation);
            }
        }

        public async Task EnterPageAsync(string page)
        {
            if (this.Client != null)
            {
                await this.Client.EnterPageAsync(page);
            }
        }

        public async Task ExitPageAsync(string page)
        {
            if (this.Client != null)
            {
                await this.Client.ExitPageAsync(page);
            }
        }

        public async Task OrientationChangedAsync(string page, PageOrientation orientation)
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

        public async void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            if (this.Client != null)
            {
                await this.Client.SessionEventAsync(eventName, parameters);
            }
        }

        public async Task SessionEventAsync(string eventName)
        {
            if (this.Client != null)
            {
                await this.Client.SessionEventAsync(eventName);
            }
        }

        public async Task SessionEventAsync(string eventName, IDictionary<string, string> parameters)
        {
            if (this.Client != null)
            {
                await this.Client.SessionEventAsync(eventName, parameters);
            }
        }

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

        public async Task StartSessionAsync()
        {
            if (this.Client != null)
            {
                await this.Client.StartSessionAsync();
            }
        }

        public async Task EndSessionAsync()
        {
            if (this.Client != null)
            {
                await this.Client.EndSessionAsync();
            }
        }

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

        public async void SessionEvent(string eventName, Windows.Foundation.Collections.PropertySet parameters)
        {
            if (this.Client != null)
            {
                await this.Client.SessionEventAsync(eventName, parameters);
            }
        }

        public async Task TraceAsync(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.TraceAsync(message, state);
            }
        }

        public async Task TraceAsync(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.TraceAsync(message, exception, state);
            }
        }

        public async Task InfoAsync(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.InfoAsync(message, state);
            }
        }

        public async Task InfoAsync(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.InfoAsync(message, exception, state);
            }
        }

        public async Task DebugAsync(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.DebugAsync(message, state);
            }
        }

        public async Task DebugAsync(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.DebugAsync(message, exception, state);
            }
        }

        public async Task ErrorAsync(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.ErrorAsync(message, state);
            }
        }

        public async Task ErrorAsync(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.ErrorAsync(message, exception, state);
            }
        }

        public async Task FatalAsync(string message, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.FatalAsync(message, state);
            }
        }

        public async Task FatalAsync(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            if (this.Client != null)
            {
                await this.Client.FatalAsync(message, exception, state);
            }
        }
    }
}
