// Stand-in for MHLab.PATCH (patcher library): the file helpers the patcher and the launcher call.
using System;
using System.Collections.Generic;
using System.IO;

namespace MHLab.PATCH
{
    public static class FileManager
    {
        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>Deletes a folder and everything in it; nothing happens when it is absent.</summary>
        public static void DeleteDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(path, true);
        }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>Deletes a file; nothing happens when it is absent.</summary>
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }

        /// <summary>Deletes every file matching <paramref name="pattern"/> (e.g. "*.delete_me") in the folder and its sub-folders.</summary>
        public static void DeleteFiles(string directory, string pattern)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(directory, pattern, SearchOption.AllDirectories))
            {
                DeleteFile(file);
            }
        }

        /// <summary>Every file under the folder, recursively; each path starts with exactly the string passed.</summary>
        public static IEnumerable<string> GetFiles(string directory)
        {
            var files = new List<string>();
            if (Directory.Exists(directory))
            {
                string prefix = directory.EndsWith("/") || directory.EndsWith("\\") ? directory : directory + Path.DirectorySeparatorChar;
                Collect(prefix, directory, files);
            }
            return files;
        }

        private static void Collect(string prefix, string directory, List<string> files)
        {
            foreach (string file in Directory.GetFiles(directory))
            {
                files.Add(prefix + Path.GetFileName(file));
            }
            foreach (string sub in Directory.GetDirectories(directory))
            {
                Collect(prefix + Path.GetFileName(sub) + Path.DirectorySeparatorChar, sub, files);
            }
        }

        /// <summary>Copies a file, creating the target folder and overwriting the target.</summary>
        public static void FileCopy(string source, string destination)
        {
            CreateParent(destination);
            File.Copy(source, destination, true);
        }

        /// <summary>Moves a file, creating the target folder and replacing the target; nothing happens when the source is absent.</summary>
        public static void FileMove(string source, string destination)
        {
            if (!File.Exists(source))
            {
                return;
            }
            CreateParent(destination);
            DeleteFile(destination);
            File.Move(source, destination);
        }

        public static void FileRename(string path, string newFullPath)
        {
            FileMove(path, newFullPath);
        }

        /// <summary>Creates an empty file (truncating an existing one), creating its folder.</summary>
        public static void CreateFile(string path)
        {
            CreateParent(path);
            File.Create(path).Dispose();
        }

        /// <summary>True when the file exists but cannot be opened for exclusive writing.</summary>
        public static bool IsFileLocked(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public static string PathCombine(string a, string b)
        {
            return Path.Combine(a, b);
        }

        private static void CreateParent(string path)
        {
            string parent = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(parent))
            {
                Directory.CreateDirectory(parent);
            }
        }
    }
}
