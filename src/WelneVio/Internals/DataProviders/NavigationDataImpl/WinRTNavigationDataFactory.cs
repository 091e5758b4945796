/*
 * Reports the current page as the type name of the page shown in the current window's root Frame.
 * It falls back to BackingStore.CurrentPageName when there is no window, the content is not a
 * Frame, or no page is loaded.
 */
using WelneVio.Internals.InternalErrorLogging;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace WelneVio.Internals.DataProviders.NavigationDataImpl
{
    class WinRTNavigationDataFactory : NavigationDataFactoryBase
    {
        public WinRTNavigationDataFactory(ILogger logger) : base(logger)
        {            
        }

        public override string GetCurrentPageName()
        {
            var window = Window.Current;
            var frame = window != null ? Window.Current.Content as Frame : null;
            var current = frame != null && frame.CurrentSourcePageType != null ? frame.CurrentSourcePageType.Name : null;
            return current ?? BackingStore.CurrentPageName;
        }
    }
}
