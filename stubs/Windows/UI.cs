// Stand-in for the Windows Runtime (Windows.UI.Core, Windows.UI.Xaml, Windows.Graphics.Display): a plain UI host whose host acts raise its events.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }

    public enum CoreWindowActivationState { CodeActivated = 0, Deactivated = 1, PointerActivated = 2 }

    public delegate void DispatchedHandler();

    public sealed class CoreDispatcher
    {
        internal CoreDispatcher()
        {
        }

        /// <summary>Runs the handler now, on the calling thread.</summary>
        public Task RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            // Unlike the Windows Runtime, which queues the callback to the window's UI thread and
            // completes later, this stub calls it at once on the caller's thread, so the returned
            // task is already complete and an exception from the callback is thrown out of
            // RunAsync itself.
            agileCallback();
            return Task.CompletedTask;
        }
    }

    public sealed class WindowActivatedEventArgs
    {
        internal WindowActivatedEventArgs(CoreWindowActivationState state)
        {
            WindowActivationState = state;
        }

        public CoreWindowActivationState WindowActivationState { get; }
    }

    public sealed class CoreWindow
    {
        internal CoreWindow()
        {
        }

        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();

        public event TypedEventHandler<CoreWindow, WindowActivatedEventArgs> Activated;

        /// <summary>Host act: the window is activated or deactivated; raises Activated with that state.</summary>
        public void Activate(CoreWindowActivationState state)
        {
            var handler = Activated;
            if (handler != null)
                handler(this, new WindowActivatedEventArgs(state));
        }
    }
}

namespace Windows.UI.Xaml
{
    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public delegate void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e);

    public sealed class UnhandledExceptionEventArgs
    {
        internal UnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
            Message = exception != null ? exception.Message : string.Empty;
        }

        public Exception Exception { get; }
        public string Message { get; }
    }

    /// <summary>One per process: made on first use of Current, or by the app constructing its own.</summary>
    public class Application
    {
        static readonly object Lock = new object();
        static Application _current;

        public Application()
        {
            lock (Lock)
                _current = this;
        }

        public static Application Current
        {
            get
            {
                lock (Lock)
                    return _current ?? new Application();
            }
        }

        public event SuspendingEventHandler Suspending;
        public event EventHandler<object> Resuming;
        public event UnhandledExceptionEventHandler UnhandledException;

        /// <summary>Host act: an exception nothing caught; raises UnhandledException.</summary>
        public void RaiseUnhandledException(Exception exception)
        {
            var handler = UnhandledException;
            if (handler != null)
                handler(this, new UnhandledExceptionEventArgs(exception));
        }

        internal void RaiseSuspending()
        {
            var args = new SuspendingEventArgs();
            var handler = Suspending;
            if (handler != null)
                handler(this, args);
            args.SuspendingOperation.WaitForDeferrals();
        }

        internal void RaiseResuming()
        {
            var handler = Resuming;
            if (handler != null)
                handler(this, null);
        }
    }

    public sealed class Window
    {
        Window()
        {
        }

        public static Window Current { get; } = new Window();

        public object Content { get; set; }

        /// <summary>The stand-in window's size.</summary>
        public Rect Bounds { get; } = new Rect { Width = 1366, Height = 768 };
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode { New = 0, Back = 1, Forward = 2, Refresh = 3 }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public sealed class NavigationEventArgs
    {
        internal NavigationEventArgs(object content, NavigationMode mode)
        {
            Content = content;
            NavigationMode = mode;
        }

        public object Content { get; }
        public NavigationMode NavigationMode { get; }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Frame
    {
        public object Content { get; set; }
        public Type CurrentSourcePageType { get; set; }

        public event NavigatedEventHandler Navigated;

        /// <summary>Creates the page, shows it and raises Navigated (NavigationMode.New).</summary>
        public bool Navigate(Type sourcePageType)
        {
            Content = Activator.CreateInstance(sourcePageType);
            CurrentSourcePageType = sourcePageType;
            var handler = Navigated;
            if (handler != null)
                handler(this, new NavigationEventArgs(Content, NavigationMode.New));
            return true;
        }
    }

    public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);

    public sealed class NotifyEventArgs
    {
        internal NotifyEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    /// <summary>A web view with no script engine: scripts never run, so ScriptNotify is never raised.</summary>
    public sealed class WebView
    {
        public static IList<Uri> AnyScriptNotifyUri { get; } = new List<Uri>();

        public IList<Uri> AllowedScriptNotifyUris { get; set; } = new List<Uri>();

        public event NotifyEventHandler ScriptNotify
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The text is ignored and nothing is shown, unlike the real WebView, which renders the
        /// given HTML string.
        /// </summary>
        public void NavigateToString(string text)
        {
        }

        public string InvokeScript(string scriptName, string[] arguments)
        {
            throw new NotSupportedException("The stand-in WebView runs no script.");
        }
    }
}

namespace Windows.Graphics.Display
{
    [Flags]
    public enum DisplayOrientations : uint { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public delegate void DisplayPropertiesEventHandler(object sender);

    public static class DisplayProperties
    {
        public static DisplayOrientations CurrentOrientation { get; private set; } = DisplayOrientations.Landscape;

        public static float LogicalDpi
        {
            // Always 96 here, whereas the Windows Runtime reports the display's actual logical
            // DPI, which changes with the display's scaling.
            get { return 96f; }
        }

        public static event DisplayPropertiesEventHandler OrientationChanged;

        /// <summary>Host act: the display turns; sets CurrentOrientation and raises OrientationChanged.</summary>
        public static void Rotate(DisplayOrientations orientation)
        {
            CurrentOrientation = orientation;
            var handler = OrientationChanged;
            if (handler != null)
                handler(null);
        }
    }
}
