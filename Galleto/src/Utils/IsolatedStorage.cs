using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;

namespace Galleto.Utils
{
    /// <summary>
    /// Files of the program kept in the user's isolated storage, all under the "Galleto" folder;
    /// folder and file names are given relative to it.
    /// </summary>
    public static class IsolatedStorage
    {
        private const string RootFolder = "Galleto";

        /// <summary>
        /// A new store on each call; the caller disposes it.
        /// </summary>
        public static IsolatedStorageFile GetStore()
        {
            return IsolatedStorageFile.GetUserStoreForAssembly();
        }

        public static void EnsureCreatedFolder(string folder)
        {
            using (var store = GetStore())
            {
                var path = Path.Combine(RootFolder, folder);

                if (!store.DirectoryExists(path))
                {
                    store.CreateDirectory(path);
                }
            }
        }

        /// <summary>
        /// Writes the file (replacing one of the same name) and returns its full path on disk, so
        /// it can be handed to code that opens files by path.
        /// </summary>
        public static string SaveFile(string relativePath, byte[] data)
        {
            using (var store = GetStore())
            {
                var path = Path.Combine(RootFolder, relativePath);

                using (var stream = store.CreateFile(path))
                {
                    stream.Write(data, 0, data.Length);
                }

                // The store does not expose where it lives on disk; its root is an internal
                // property of IsolatedStorageFile.
                var rootDirectory = (string)typeof(IsolatedStorageFile)
                    .GetProperty("RootDirectory", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(store);

                return Path.Combine(rootDirectory, path);
            }
        }

        /// <summary>
        /// Deletes the files of the folder and leaves it empty. A file still open elsewhere is
        /// left for the next reset.
        /// </summary>
        public static void ResetFolder(string folder)
        {
            EnsureCreatedFolder(folder);

            using (var store = GetStore())
            {
                var path = Path.Combine(RootFolder, folder);

                foreach (var fileName in store.GetFileNames(Path.Combine(path, "*")))
                {
                    try
                    {
                        store.DeleteFile(Path.Combine(path, fileName));
                    }
                    catch (IsolatedStorageException e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }
    }
}
