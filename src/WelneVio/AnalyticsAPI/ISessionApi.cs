using System.Collections.Generic;
#if NETFX_CORE
using Windows.Foundation.Collections;
#endif

namespace WelneVio
{
    /// <summary>
    /// Internal APIs used for recording session and page visit activities.
    /// </summary>
    internal interface ISessionApi
    {
        void AppStart();

        void AppSuspend();

        void AppExit();
        
        void AppResume();

        void StartSession();

        void EndSession();

        void EnterPage(string page);

        void ExitPage(string page);

        void OrientationChanged(string page, DeviceOrientation orientation);

        [Windows.Foundation.Metadata.DefaultOverload]
        void SessionEvent(string eventName);

        void SessionEvent(string eventName, PropertySet parameters);

        void SessionEvent(string eventName, IDictionary<string, string> parameters);
    }
}
