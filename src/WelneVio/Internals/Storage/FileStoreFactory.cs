using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage.Serialization;

namespace WelneVio.Internals.Storage
{
    /// <summary>
    /// Simple abstraction to allow us to quickly determine what our <see cref="IFileStore{T}"/> implementation should be
    /// at runtime.
    /// </summary>
    internal static class FileStoreFactory
    {
        internal static IFileStore<T> GetFileStore<T>(ILogger logger = null)
        {
            return new WinRTFileStore<T>(logger ?? LoggingManager.Instance, 
                FileSerializerFactory.GetSerializer<T>(SerializationStrategy.Json, true));
        }
    }
}
