/*
 * Holds one process-wide opt-out service. It is created once during type initialization and backed
 * by a file store of OptOutPreferences.
 */
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Storage;

namespace WelneVio.Internals.OptOut
{
    static class OptOutManager
    {
        static IOptOutService _instance = SetService();

        public static IOptOutService Instance
        {
            get { return _instance; }
        }

        private static IOptOutService SetService()
        {
            return new MobileOptOutService(FileStoreFactory.GetFileStore<OptOutPreferences>());
        }
    }
}
