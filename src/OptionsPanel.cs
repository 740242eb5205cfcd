/*
 * Repair queues the configured software identifier through UpdateManager.AddSoftware; a private
 * helper renames each subdirectory of a path by appending _BACKUP.
 */
using UnityEngine;
using System.IO;

public class OptionsPanel : MonoBehaviour
{
    public string software;
    public string softwareNiceName;

    // Start is called before the first frame update
    void Start()
    {

    }


    public void Repair()
    {
		UpdateManager.AddSoftware(software);
    }

    void CreateBackups(string path)
    {
        foreach(string s in Directory.GetDirectories(path))
        {
            Directory.Move(s, s + "_BACKUP");
        }
    }
}
