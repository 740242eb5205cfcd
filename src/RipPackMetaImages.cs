using System.IO;
using UnityEngine;

public class RipPackMetaImages : MonoBehaviour
{
	public string path;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space) && InputManager.CtrlHeld)
		{
			Debug.Log("Ripping");
			RipImages(path);
			Debug.Log("Complete!");
		}
	}

	public void RipImages(string dir)
	{
		string[] fileArray = Directory.GetFiles(dir, "*.rwmeta");

		if (fileArray.Length == 1)
		{
			DrasavoPackMeta apm = FilesManager.LoadFileDirect(fileArray[0]) as DrasavoPackMeta;

			if (apm.Image != null && apm.Image.GetTexture() != null)
			{
				Texture2D t = apm.Image.GetTexture();

				File.WriteAllBytes(dir + "/" + apm.Name + ".jpg", t.EncodeToJPG());
				Debug.Log("Pack image ripped! " + apm.Name);
			}
		}
		else
		{
			foreach (string d in System.IO.Directory.GetDirectories(dir))
			{
				RipImages(d);
			}
		}
	}


}
