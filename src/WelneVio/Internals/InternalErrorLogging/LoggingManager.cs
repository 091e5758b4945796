/*
 * Exposes one shared internal error logger, created during type initialization as a NoOpLogger
 * that discards everything.
 */
namespace WelneVio.Internals.InternalErrorLogging
{
    internal class LoggingManager
    {
        public static ILogger Instance { get { return _instance; } }

        private static ILogger SetLogger()
        {
            return new NoOp.NoOpLogger();
        }
       
        private static ILogger _instance = SetLogger();
    }
}
