/*
 * Plain file helpers, and deleting installed content on a worker thread; OnContentDeleted is
 * raised on the main thread through ThreadDispatcher once the folder is gone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;

public static class FilesManager
{
    /// <summary>
    /// Raised with the content id on the main thread after each delete attempt, whether it worked
    /// or not.
    /// </summary>
    public static event StringEvent OnContentDeleted;

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static void DeleteFile(string path)
    {
        // A missing file is skipped rather than throwing.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    public static bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    public static IEnumerable<string> GetFiles(string dir)
    {
        return Directory.GetFiles(dir);
    }

    public static void DeleteEmptyFolders(string root)
    {
        // Depth first: children are cleared before their parent is checked, so a chain of empty
        // folders goes in one call. The root itself is never deleted.
        foreach (string dir in Directory.GetDirectories(root))
        {
            DeleteEmptyFolders(dir);
            if (Directory.GetFileSystemEntries(dir).Length == 0)
            {
                Directory.Delete(dir);
            }
        }
    }

    public static void DeleteContentThreaded(string id)
    {
        DeleteContent(id, true);
    }

    public static void DeleteContentThreadedNoPrompt(string id)
    {
        DeleteContent(id, false);
    }

    public static object LoadFileDirect(string path)
    {
        using (FileStream stream = File.OpenRead(path))
        {
            // Returns the deserialized object graph; the caller casts it to the type it expects.
            return new BinaryFormatter().Deserialize(stream);
        }
    }

    static void DeleteContent(string id, bool showMessage)
    {
        // The path is resolved on the calling thread before the worker starts.
        string path = InstallLocationManager.GetPath(id);
        Thread t = new Thread(() =>
        {
            string error = null;
            try
            {
                if (Directory.Exists(path))
                {
                    // Recursive delete; a folder that is already missing counts as success.
                    Directory.Delete(path, true);
                }
            }
            catch (Exception e)
            {
                // The message is kept and handed to the main thread, where the Unity and UI calls
                // below run through ThreadDispatcher.
                error = e.Message;
            }

            // Logging, the optional prompt and the event run later on the main thread, in that
            // order.
            ThreadDispatcher.AddTask(() =>
            {
                if (error != null)
                {
                    Debug.Log("Could not delete " + path + ": " + error);
                }
                if (showMessage)
                {
                    PromptManager.TempPrompt(LocalisationManager.Translation(error == null ? "Content deleted" : "Content could not be deleted"), 3);
                }
                if (OnContentDeleted != null)
                {
                    OnContentDeleted(id);
                }
            });
        });
        t.Start();
    }
}
