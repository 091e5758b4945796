/*
 * Abstract asynchronous file store for values of T, addressed by folder and file name; subclasses
 * supply every storage operation.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage.Serialization;
using System.Threading.Tasks;

namespace WelneVio.Internals.Storage
{
    internal abstract class FileStoreBase<T> : IFileStore<T>
    {
        /// <summary>
        /// Assigned by the constructor without a null check; protected so that subclasses can reach
        /// it.
        /// </summary>
        protected ISerializer<T> Serializer;

        public abstract Task<bool> FileExists(string folder, string file);

        public abstract Task<T> ReadFromFile(string folder, string file);

        public abstract Task WriteToFile(string folder, string file, T data);

        public abstract Task DeleteFile(string folder, string file);

        public abstract Task ClearDirectory(string folder);

        protected FileStoreBase(ISerializer<T> serializer)
        {
            Serializer = serializer;
        }
    }
}
