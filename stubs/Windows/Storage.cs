// Stand-in for the Windows Runtime (Windows.Storage): real folders and files under WINRT_LOCAL_FOLDER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IOPath = System.IO.Path;

namespace Windows.Storage
{
    public enum CreationCollisionOption { ReplaceExisting = 1, OpenIfExists = 3 }

    public enum StorageDeleteOption { PermanentDelete = 1 }

    public enum ApplicationDataCreateDisposition { Always = 0 }

    public sealed class ApplicationData
    {
        /// <summary>The environment variable that names the LocalFolder's directory.</summary>
        public const string LocalFolderVariable = "WINRT_LOCAL_FOLDER";

        public static ApplicationData Current { get; } = new ApplicationData();

        ApplicationData()
        {
        }

        /// <summary>WINRT_LOCAL_FOLDER (read on every access), else WelneVioLocalState under the local application data folder or the temp folder.</summary>
        public StorageFolder LocalFolder
        {
            get
            {
                // The variable is read on every access, so changing it mid-run moves the folder;
                // in Windows, LocalFolder stays fixed for the app.
                var root = Environment.GetEnvironmentVariable(LocalFolderVariable);
                if (string.IsNullOrEmpty(root))
                {
                    root = IOPath.Combine(UserDataFolder, "WelneVioLocalState");
                }
                return new StorageFolder(Directory.CreateDirectory(root).FullName);
            }
        }

        // The user's local application data folder, or the temp folder if there is none.
        internal static string UserDataFolder
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                return string.IsNullOrEmpty(folder) ? IOPath.GetTempPath() : folder;
            }
        }

        /// <summary>Settings containers are directories under ".LocalSettings" in the LocalFolder.</summary>
        public ApplicationDataContainer LocalSettings
        {
            get { return new ApplicationDataContainer(Directory.CreateDirectory(IOPath.Combine(LocalFolder.Path, ".LocalSettings")).FullName); }
        }
    }

    public sealed class ApplicationDataContainer
    {
        readonly string _path;

        internal ApplicationDataContainer(string path)
        {
            _path = path;
        }

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            var path = IOPath.Combine(_path, name);
            return new ApplicationDataContainer(Directory.CreateDirectory(path).FullName);
        }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string Name
        {
            get { return IOPath.GetFileName(Path); }
        }

        public Task<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
        {
            // The collision option is ignored, and an existing folder is opened as it is. In
            // Windows, ReplaceExisting replaces that folder.
            return Task.Run(() =>
            {
                var path = IOPath.Combine(Path, desiredName);
                return new StorageFolder(Directory.CreateDirectory(path).FullName);
            });
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return Task.Run(() =>
            {
                var path = IOPath.Combine(Path, desiredName);
                // ReplaceExisting truncates an existing file to empty; OpenIfExists keeps its
                // contents.
                using (new FileStream(path, options == CreationCollisionOption.ReplaceExisting ? FileMode.Create : FileMode.OpenOrCreate))
                {
                }
                return new StorageFile(path);
            });
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            return Task.Run(() =>
            {
                var path = IOPath.Combine(Path, name);
                if (!File.Exists(path))
                    throw new FileNotFoundException("The system cannot find the file specified.", path);
                return new StorageFile(path);
            });
        }

        public Task<IReadOnlyList<StorageFile>> GetFilesAsync()
        {
            return Task.Run(() => (IReadOnlyList<StorageFile>)Directory.GetFiles(Path).Select(f => new StorageFile(f)).ToList());
        }

        public Task DeleteAsync(StorageDeleteOption option)
        {
            return Task.Run(() =>
            {
                if (!Directory.Exists(Path))
                    throw new FileNotFoundException("The system cannot find the folder specified.", Path);
                Directory.Delete(Path, true);
            });
        }
    }

    public sealed class StorageFile
    {
        readonly string _path;

        internal StorageFile(string path)
        {
            _path = path;
        }

        public string Name
        {
            get { return IOPath.GetFileName(_path); }
        }

        public Task<Stream> OpenStreamForReadAsync()
        {
            return Task.Run(() => (Stream)new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read));
        }

        public Task<Stream> OpenStreamForWriteAsync()
        {
            return Task.Run(() => (Stream)new FileStream(_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None));
        }

        public Task DeleteAsync(StorageDeleteOption option)
        {
            return Task.Run(() =>
            {
                if (!File.Exists(_path))
                    throw new FileNotFoundException("The system cannot find the file specified.", _path);
                File.Delete(_path);
            });
        }
    }
}
