// Stand-in for the Windows Runtime (Windows.Storage): real folders and files under WINRT_LOCAL_FOLDER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IOPath = System.IO.Path;

namespace Windows.Storage
{
    public enum CreationCollisionOption { GenerateUniqueName = 0, ReplaceExisting = 1, FailIfExists = 2, OpenIfExists = 3 }

    public enum StorageDeleteOption { Default = 0, PermanentDelete = 1 }

    public enum ApplicationDataCreateDisposition { Always = 0, Existing = 1 }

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
            get { return new ApplicationDataContainer(Directory.CreateDirectory(IOPath.Combine(LocalFolder.Path, ".LocalSettings")).FullName, string.Empty); }
        }
    }

    public sealed class ApplicationDataContainer
    {
        readonly string _path;

        internal ApplicationDataContainer(string path, string name)
        {
            _path = path;
            Name = name;
        }

        public string Name { get; }

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            var path = IOPath.Combine(_path, name);
            if (disposition == ApplicationDataCreateDisposition.Existing && !Directory.Exists(path))
                throw new KeyNotFoundException("No settings container named " + name);
            return new ApplicationDataContainer(Directory.CreateDirectory(path).FullName, name);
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
            return Task.Run(() =>
            {
                var path = Target(desiredName, options);
                if (options == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
                    Directory.Delete(path, true);
                return new StorageFolder(Directory.CreateDirectory(path).FullName);
            });
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return Task.Run(() =>
            {
                var path = Target(desiredName, options);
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
                if (option == StorageDeleteOption.PermanentDelete)
                    Directory.Delete(Path, true);
                else
                    Trash.Move(Path, Directory.Move);
            });
        }

        // The path to create desiredName at, as the collision option asks.
        string Target(string desiredName, CreationCollisionOption options)
        {
            var path = IOPath.Combine(Path, desiredName);
            var exists = File.Exists(path) || Directory.Exists(path);
            if (exists && options == CreationCollisionOption.FailIfExists)
                throw new IOException("Cannot create a file when that file already exists: " + path);
            for (int n = 2; exists && options == CreationCollisionOption.GenerateUniqueName; n++)
            {
                path = IOPath.Combine(Path, IOPath.GetFileNameWithoutExtension(desiredName) + " (" + n + ")" + IOPath.GetExtension(desiredName));
                exists = File.Exists(path) || Directory.Exists(path);
            }
            return path;
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string Name
        {
            get { return IOPath.GetFileName(Path); }
        }

        public Task<Stream> OpenStreamForReadAsync()
        {
            return Task.Run(() => (Stream)new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
        }

        public Task<Stream> OpenStreamForWriteAsync()
        {
            return Task.Run(() => (Stream)new FileStream(Path, FileMode.Open, FileAccess.ReadWrite, FileShare.None));
        }

        public Task DeleteAsync(StorageDeleteOption option)
        {
            return Task.Run(() =>
            {
                if (!File.Exists(Path))
                    throw new FileNotFoundException("The system cannot find the file specified.", Path);
                if (option == StorageDeleteOption.PermanentDelete)
                    File.Delete(Path);
                else
                    Trash.Move(Path, (from, to) => File.Move(from, to));
            });
        }
    }

    // StorageDeleteOption.Default: the user's trash (freedesktop.org layout), as Windows uses its Recycle Bin.
    static class Trash
    {
        internal static void Move(string path, Action<string, string> move)
        {
            var trash = IOPath.Combine(ApplicationData.UserDataFolder, "Trash");
            var files = Directory.CreateDirectory(IOPath.Combine(trash, "files")).FullName;
            var info = Directory.CreateDirectory(IOPath.Combine(trash, "info")).FullName;
            var name = IOPath.GetFileName(path);
            for (int n = 2; File.Exists(IOPath.Combine(info, name + ".trashinfo")) || IOPath.Exists(IOPath.Combine(files, name)); n++)
                name = IOPath.GetFileName(path) + "." + n;
            move(path, IOPath.Combine(files, name));
            File.WriteAllText(IOPath.Combine(info, name + ".trashinfo"),
                "[Trash Info]\nPath=" + new Uri(path).AbsolutePath + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
        }
    }
}
