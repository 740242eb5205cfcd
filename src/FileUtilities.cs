/*
 * Deletes a folder tree depth first, skipping any subfolder whose name contains Maps,
 * SoundscapePresets or BACKUP, so those subtrees keep their contents (and a folder that holds one stays).
 */
using UnityEngine;
using System.IO;

public class FileUtilities
{
    public static void RecursiveDelete(string path, bool removeFolder)
    {
        foreach (string folder in Directory.GetDirectories(path))
        {
            DirectoryInfo folderInfo = new DirectoryInfo(folder);

            if (!folderInfo.Name.Contains("Maps") && !folderInfo.Name.Contains("SoundscapePresets") && !folderInfo.Name.Contains("BACKUP"))
                RecursiveDelete(folder, true);
            
        }
        foreach (string file in Directory.GetFiles(path))
        {
            FileInfo f = new FileInfo(file);
            // Clearing the attributes first lets read-only files be deleted, which File.Delete
            // otherwise refuses.
            f.Attributes = FileAttributes.Normal;
            File.Delete(file);
        }
        if (removeFolder && Directory.GetFileSystemEntries(path).Length == 0)
        {
            Directory.Delete(path);
        }
    }
}
