/*
 * On start, deletes each .txt file directly inside the persistent data folder whose path lacks
 * "output_log", ignoring case; subfolders are not searched.
 */
using System.IO;
using UnityEngine;

public class ClearOldLogs : MonoBehaviour
{
    private void Start()
    {
        string[] files = Directory.GetFiles(Application.persistentDataPath, "*.txt");
        foreach (string file in files)
        {
            if (!file.ToLower().Contains("output_log"))
                File.Delete(file);
        }
    }
}
