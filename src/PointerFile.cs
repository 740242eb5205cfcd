/*
 * Writes an lfile holding the launcher's own folder path into each installed product's folder,
 * both for products installed now and, through the install event, for ones installed later.
 */
using System.IO;
using UnityEngine;

public class PointerFile : MonoBehaviour
{
	void Start()
	{
		foreach(string software in InstallLocationManager.SoftwareList())
		{
			if (InstallLocationManager.IsInstalled(software))
			{
				CreatePointerFile(software);

			}
		}

		InstallLocationManager.OnSoftwareInstalled += CreatePointerFile;
	}

	void CreatePointerFile(string software)
	{
		// An existing lfile is left unchanged.
		if (!File.Exists(InstallLocationManager.SoftwarePath(software) + "lfile"))
		{
			var sr = new StreamWriter(InstallLocationManager.SoftwarePath(software) + "lfile");
			sr.Write(Directory.GetParent(Application.dataPath) + "/");
			sr.Close();
		}
	}
}
