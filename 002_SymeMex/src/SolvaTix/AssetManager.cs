using System;
using System.IO;
using System.Linq;

namespace SolvaTix
{
    /// <summary>
    /// The read-only files shipped with the program, in the Assets folder beside it. Paths are
    /// relative to that folder, e.g. "JSInterviewer/0/version.txt".
    /// </summary>
    public static class AssetManager
    {
        public static string GetFolder()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        }

        public static Stream Open(string relativePath)
        {
            return File.OpenRead(Path.Combine(GetFolder(), relativePath));
        }

        /// <summary>
        /// The names of the files and folders in a folder; empty for a file or a missing path.
        /// </summary>
        public static string[] ListFiles(string relativePath)
        {
            string path = Path.Combine(GetFolder(), relativePath);
            return Directory.Exists(path) ? Directory.GetFileSystemEntries(path).Select(Path.GetFileName).ToArray() : new string[0];
        }
    }
}
