/*
 * Persists values of type T as files under the app's local WinRT folder, using the base class's
 * Serializer to turn streams into values and back. Each operation first resolves its
 * slash-separated folder path through EnsureFolderPathExists, which creates any missing folders,
 * so even reads and existence checks leave the folder chain behind. Failures are logged through
 * the injected logger and swallowed: reads and checks fall back to default(T) or false, and writes
 * and deletes return normally.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage.Serialization;
using Windows.Storage;

namespace WelneVio.Internals.Storage
{
    [SuppressMessage("ReSharper", "SpecifyACultureInStringConversionExplicitly")]
    class WinRTFileStore<T> : FileStoreBase<T>
    {
        /// <summary>
        /// Receives every swallowed exception together with the folder and file involved.
        /// </summary>
        private readonly ILogger _errorLogger;

        /// <summary>
        /// The serializer goes to the base class, which exposes it as Serializer for reading and
        /// writing.
        /// </summary>
        public WinRTFileStore(ILogger logger, ISerializer<T> serializer) : base(serializer)
        {
            _errorLogger = logger;
        }

        public override async Task<bool> FileExists(string folder, string file)
        {
            try
            {
                var parentFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
                // Lists the folder's files and matches names with ==, so the match is ordinal and
                // case-sensitive.
                var files = await parentFolder.GetFilesAsync();

                return files.Any(x => x.Name == file);
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (Exception ex)
            {
                _errorLogger.LogError("Unexpected error when checking for file exists in WinRT", ex, folder, file);
                return false;
            }
        }

        public override async Task<T> ReadFromFile(string folder, string file)
        {
            try
            {
                // If the check says the file is missing, this returns default(T) without opening
                // anything.
                var exists = await FileExists(folder, file);

                if (!exists)
                {
                    return default(T);
                }

                var parentFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
                // If the file disappears after the check, this throws FileNotFoundException, and
                // the handler below turns that into default(T).
                var storageFile = await parentFolder.GetFileAsync(file);

                using (var stream = (await storageFile.OpenStreamForReadAsync().ConfigureAwait(false)))
                {
                    return Serializer.Deserialize(stream);
                }
            }
            catch (FileNotFoundException)
            {
                return default(T);
            }
            catch (Exception ex)
            {
                _errorLogger.LogError("Unexpected error when reading file in WinRT", ex, folder, file);
                return default(T);
            }
        }

        public override async Task WriteToFile(string folder, string file, T data)
        {
            try
            {
                var parentFolder = await EnsureFolderPathExists(folder);

                // ReplaceExisting overwrites any earlier content, so the file holds only the
                // latest value.
                var hostFile = await parentFolder.CreateFileAsync(file, CreationCollisionOption.ReplaceExisting);

                using (var stream = (await hostFile.OpenStreamForWriteAsync()))
                {
                    Serializer.Serialize(stream, data);
                }
            }
            catch (Exception ex)
            {
                // The caller gets no signal that the write failed.
                _errorLogger.LogError("Unexpected error when writing to file in WinRT", ex, folder, file);
            }
        }

        public override async Task DeleteFile(string folder, string file)
        {
            try
            {
                var parentFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
                // A missing file makes this throw, so deleting an absent file ends up logged as an
                // error.
                var storageFile = await parentFolder.GetFileAsync(file);
                await storageFile.DeleteAsync(StorageDeleteOption.PermanentDelete);
            }
            catch (Exception ex)
            {
                _errorLogger.LogError("Unexpected error when deleting file in WinRT", ex, folder, file);
            }

        }

        public override async Task ClearDirectory(string folder)
        {
            try
            {
                var storageFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
                // Deletes the folder itself along with its contents, not just the files in it; a
                // missing folder is created first, so that case does not fail.
                await storageFolder.DeleteAsync(StorageDeleteOption.PermanentDelete);               
            }
            catch (Exception ex)
            {
                // Don't allow exceptions through here.
                _errorLogger.LogError("Unexpected error when deleting folder in .NET 4.5", ex, folder);                
            }
        }

        /// <summary>
        /// Walks the segments starting from LocalFolder, opening or creating each one. For example,
        /// "a/b" yields LocalFolder\a\b. Paths such as "", "a//b" or "a/" contain a blank segment
        /// and throw ArgumentException, which the calling methods catch and log.
        /// </summary>
        internal async Task<StorageFolder> EnsureFolderPathExists(string path)
        {
            var localfolder = ApplicationData.Current.LocalFolder;
            StorageFolder newFolder = null;

            var folders = path.Split(new string[] { "/" }, StringSplitOptions.None);

            foreach (var item in folders)
            {
                if (string.IsNullOrWhiteSpace(item))
                {
                    throw new ArgumentException("The path contains an empty path segment", "path");
                }

                newFolder = await localfolder.CreateFolderAsync(item, CreationCollisionOption.OpenIfExists);
                localfolder = newFolder;
            }

            // Null only if the loop never ran, which the blank-segment check rules out because
            // Split always returns at least one element.
            return newFolder;
        }
    }
}
