/*
 * Declares async storage of T values addressed by a folder and a file name, with existence checks,
 * deletion and clearing of a whole folder.
 */
namespace WelneVio.Internals.Storage
{
    using System.Threading.Tasks;

    internal interface IFileStore<T>
    {
        Task<bool> FileExists(string folder, string file);

        Task<T> ReadFromFile(string folder, string file);

        Task WriteToFile(string folder, string file, T data);

        Task DeleteFile(string folder, string file);

        Task ClearDirectory(string folder);
    }
}
