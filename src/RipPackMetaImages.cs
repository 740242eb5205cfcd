/*
 * On Ctrl+Space, searches from path for folders holding exactly one .rwmeta file and saves each
 * such pack's image beside it as <Name>.jpg.
 */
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

		// A folder with exactly one .rwmeta is treated as a pack and is not searched deeper; with
		// zero or several, each subfolder is searched instead.
		if (fileArray.Length == 1)
		{
			DrasavoPackMeta packMeta = FilesManager.LoadFileDirect(fileArray[0]) as DrasavoPackMeta;

			// Packs without an image or texture are skipped silently.
			if (packMeta.Image != null && packMeta.Image.GetTexture() != null)
			{
				Texture2D t = packMeta.Image.GetTexture();

				File.WriteAllBytes(dir + "/" + packMeta.Name + ".jpg", t.EncodeToJPG());
				Debug.Log("Pack image ripped! " + packMeta.Name);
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
