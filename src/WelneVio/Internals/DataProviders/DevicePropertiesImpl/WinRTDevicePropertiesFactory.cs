/*
 * Collects device facts for WinRT. Manufacturer and model come from EasClientDeviceInformation,
 * architecture, screen size and DPI from system and display APIs, and the OS version is parsed
 * from a WebView's user agent. FetchDevicePropertiesInternal gathers these once behind a Lazy. The
 * OS version step crosses to the UI thread through OSVersionHelper, which creates a WebView there,
 * runs script that reports navigator.userAgent and completes a task from the ScriptNotify event.
 * Orientation and connectivity are read fresh on each call rather than cached.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Graphics.Display;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace WelneVio.Internals.DataProviders.DevicePropertiesImpl
{
    internal static class OSVersionHelper
    {
        /// <summary>
        /// The lookbehind anchors on "Windows NT " and captures single-digit parts joined by dots,
        /// so a user agent containing "Windows NT 6.3; Win64" yields "6.3".
        /// </summary>
        const string OSVersionRegex = "(?<=Windows NT )([0-9]\\.[0-9]((\\.[0-9])*)?)";
        static readonly Regex OSVersionSearch = new Regex(OSVersionRegex);
        internal static async Task<string> GetOSVersion()
        {
            var coreWindow = CoreApplication.MainView.CoreWindow;
            // Without a main CoreWindow there is no dispatcher to run the WebView on, so the
            // version is reported as null.
            if (coreWindow == null)
                return null;

            string osVersion = null;
            // The dispatched handler is async void: its end, not RunAsync's, tells when the version is read.
            var fetched = new TaskCompletionSource<bool>();
            await coreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                async () =>
                {
                    try
                    {
                        osVersion = await GetOSVersionInternal();
                    }
                    catch (Exception)
                    {
                        // Any failure in the WebView path becomes null, and the finally block
                        // still completes fetched, so the outer await cannot hang on an exception.
                        osVersion = null;
                    }
                    finally
                    {
                        fetched.SetResult(true);
                    }
                });
            await fetched.Task;

            return osVersion;
        }

        static Task<string> GetOSVersionInternal()
        {
            TaskCompletionSource<string> taskCompletionSource = new TaskCompletionSource<string>();
            WebView webView = new WebView();

            webView.AllowedScriptNotifyUris = WebView.AnyScriptNotifyUri;                        

            webView.NavigateToString("<html/>");

            NotifyEventHandler handler = null;
            // handler is declared null first so the delegate can refer to itself and unsubscribe
            // after the first notification.
            handler = new NotifyEventHandler(delegate(object s, NotifyEventArgs e)
            {
                try
                {
                    var match = OSVersionSearch.Match(e.Value);
                    var version = match.Value;
                    taskCompletionSource.SetResult(version);
                }
                catch (Exception exc)
                {
                    taskCompletionSource.SetException(exc);
                }
                finally
                {
                    webView.ScriptNotify -= handler;
                }
            });

            webView.ScriptNotify += handler;

            // execScript evaluates the given script, whose window.external.notify call raises
            // ScriptNotify with the user agent. AnyScriptNotifyUri, set above, lets that
            // notification through.
            webView.InvokeScript("execScript", new string[] { "window.external.notify(navigator.userAgent); " });

            return taskCompletionSource.Task;
        }
    }

    class WinRTDevicePropertiesFactory : DevicePropertiesFactoryBase
    {
        public readonly Lazy<DeviceProperties> DeviceProperties;
        public WinRTDevicePropertiesFactory(ILogger logger)
            : base(logger)
        {
            // The Func-only Lazy constructor is thread-safe, so the device snapshot, including the
            // OS version wait, is built once per factory.
            DeviceProperties = new Lazy<DeviceProperties>(FetchDevicePropertiesInternal);
        }

        public override Models.Common.DeviceProperties GetDeviceProperties()
        {
            return DeviceProperties.Value;
        }

        public override DeviceOrientation GetDeviceOrientation()
        {
            try
            {
                var orientation = DisplayProperties.CurrentOrientation;
                return MapDeviceOrientation(orientation);
            }
            catch (Exception e)
            {
                ErrorLogger.LogError("Error trying to determine device's orientation in WinRT", e);
                // LandscapeRight also serves as the fallback for unmapped values in
                // MapDeviceOrientation.
                return DeviceOrientation.LandscapeRight;
            }
        }

        public override NetworkConnectivity GetNetworkConnectivity()
        {
            return NetworkConnectivityHelper.GetNetworkConnectivity();
        }

        internal DeviceProperties FetchDevicePropertiesInternal()
        {
            string osVersion = null;

            try
            {
                //We start off by fetching the OS version from the Main Dispatcher
                var t = OSVersionHelper.GetOSVersion();
                // Waits at most 200 ms. On timeout osVersion stays null and the default below
                // applies. If this runs on the UI thread, the dispatched work cannot start while
                // that thread is blocked, so the wait times out.
                if (t.Wait(200))
                    osVersion = t.Result;
            }
            catch (Exception e)
            {
                ErrorLogger.LogError("Could not load OS version", e);
            }

            var deviceProperties = new DeviceProperties();
            var easClientDeviceInformation = new EasClientDeviceInformation();

            deviceProperties.DeviceManufacturer = easClientDeviceInformation.SystemManufacturer;
            // Model prefers SystemProductName and falls back to SystemSku when the name is null or
            // empty.
            deviceProperties.DeviceModel = !string.IsNullOrEmpty(easClientDeviceInformation.SystemProductName) ? easClientDeviceInformation.SystemProductName : easClientDeviceInformation.SystemSku;                       
            deviceProperties.OSName = "Windows"; 
            deviceProperties.OSVersion = osVersion ?? "6.3";
            deviceProperties.Architecture = Sys.GetSystemArchitecture();
            deviceProperties.ScreenResolution = GetScreenResolution();
            deviceProperties.DPI = GetDPI();

            return deviceProperties;
        }

        internal string GetDPI()
        {
            try
            {
                // LogicalDpi is formatted with the current culture, giving for example "96".
                return DisplayProperties.LogicalDpi.ToString();
            }
            catch(Exception e)
            {
                ErrorLogger.LogError("Error attempting to DPI for WinRT", e);
                return Constants.UnknownValue;
            }
        }

        internal string GetScreenResolution()
        {
            try
            {
                if (Window.Current == null)
                {
                    return Constants.UnknownValue;
                }
                
                // Window.Current belongs to the calling thread and is null off a UI thread. A
                // window whose bounds are 1366 by 768 yields "1366x768".
                var bounds = Window.Current.Bounds;
                return string.Format("{0}x{1}", bounds.Width, bounds.Height);
            }
            catch(Exception e)
            {
                ErrorLogger.LogError("Error attempting to capture screen resolution for WinRT", e);
                return Constants.UnknownValue;
            }
        }

        internal static DeviceOrientation MapDeviceOrientation(DisplayOrientations displayOrientations)
        {
            // DisplayOrientations is a flags type, and only its five single values are mapped.
            // Anything else, such as a combination of flags, falls to LandscapeRight. Flipped
            // landscape maps to LandscapeLeft and flipped portrait to UpsideDown.
            switch(displayOrientations)
            {
                case DisplayOrientations.None:
                    return DeviceOrientation.None;
                case DisplayOrientations.Landscape:
                    return DeviceOrientation.LandscapeRight;
                case DisplayOrientations.LandscapeFlipped:
                    return DeviceOrientation.LandscapeLeft;
                case DisplayOrientations.Portrait:
                    return DeviceOrientation.Portrait;
                case DisplayOrientations.PortraitFlipped:
                    return DeviceOrientation.UpsideDown;
                default:
                    return DeviceOrientation.LandscapeRight;
            }
        }
    }
}
