/*
 * Opens a multi-select file browser for .arkenpack files and passes each chosen path to the
 * launcher's import. The official flag is set only when an admin holds Alt while selecting. Other
 * members handle an extracted pack: prompts collect a name and then a creator, the zip at
 * zipFilePath is extracted into a folder named creator plus name under the data path's Packs
 * folder, and there the metadata can be rewritten and the files counted.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Crosstales.FB;
using MHLab.PATCH.Compression.ZIP;
using UnityEngine;

public class ImportCustomPackButton : MonoBehaviour
{
	public Launcher launcher;

	/// <summary>
	/// Static so that the static callback PackSelected can read the choice made in SelectFile.
	/// </summary>
	private static bool isOfficial = false;

	private string packName;

	private string packCreator;

	private string zipFilePath;

	private int noOfFiles;

	public void SelectFile()
	{
		Crosstales.FB.ExtensionFilter extensionFilter = new Crosstales.FB.ExtensionFilter("Pack files", new string[1] { "arkenpack" });
		isOfficial = false;
		if (AccountManager.AdminUser)
		{
			isOfficial = InputManager.AltHeld;
		}
		OpenMultiFileBrowser(PackSelected, "Import arkenpack files", "", extensionFilter);
	}

	public static void OpenSingleFileBrowser(Action<string[]> method, string title, string defaultLocation, params Crosstales.FB.ExtensionFilter[] extensions)
	{
	}

	public static void OpenMultiFileBrowser(Action<string[]> method, string title, string defaultLocation, params Crosstales.FB.ExtensionFilter[] extensions)
	{
		// Opens asynchronously with multi-selection enabled; the callback receives the chosen
		// paths later.
		Crosstales.Common.Util.Singleton<FileBrowser>.Instance.OpenFilesAsync(method, title, defaultLocation, "", true, extensions);
	}

	private static void PackSelected(string[] files)
	{
		// A null array imports nothing; otherwise each path is imported separately with the same
		// official flag.
		if (files != null)
		{
			foreach (string p in files)
			{
				Launcher.instance.ImportPack(p, isOfficial);
			}
		}
	}

	private void OfficialPack(bool official)
	{
		if (official)
		{
			PromptManager.InputPrompt("Pack name:", SetName, "");
		}
	}

	private void SetName(string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			packName = name;
			PromptManager.InputPrompt("Pack Creator:", SetCreator, "");
		}
	}

	private void SetCreator(string creator)
	{
		if (!string.IsNullOrEmpty(creator))
		{
			packCreator = creator;
			UnzipPack();
		}
	}

	private void UnzipPack()
	{
		// Creator and name are joined without a separator. For example, creator "Studio" and pack
		// "Maps" give the folder "StudioMaps".
		ZIPCompressor.ExtractZipFile(zipFilePath, "", InstallLocationManager.QuavobexDataPath + "Packs/" + packCreator + packName + "/");
	}

	private void SetOfficialPackValues(PackInfo pack)
	{
		string[] files = Directory.GetFiles(InstallLocationManager.QuavobexDataPath + "Packs/" + packCreator + packName + "/", "*.rwmeta");
		// Each .rwmeta file is read and deleted, then updated with the pack's name, creator and
		// official flag (the inverse of Custom). It is written back as packName.rwmeta, so several
		// meta files end up as one file holding the last one processed.
		foreach (string metaFile in files)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			FileStream fileStream = new FileStream(metaFile, FileMode.Open);
			fileStream.Position = 0L;
			DrasavoPackMeta drasavoPackMeta = binaryFormatter.Deserialize(fileStream) as DrasavoPackMeta;
			fileStream.Close();
			File.Delete(metaFile);
			drasavoPackMeta.SetName(pack.Name);
			drasavoPackMeta.SetCreator(pack.Creator);
			drasavoPackMeta.SetOfficial(!pack.Custom);
			fileStream = new FileStream(InstallLocationManager.QuavobexDataPath + "Packs/" + packCreator + packName + "/" + packName + ".rwmeta", FileMode.Create);
			fileStream.Position = 0L;
			binaryFormatter.Serialize(fileStream, drasavoPackMeta);
			fileStream.Close();
		}
		// Counts the files in the pack folder and in all its subfolders.
		noOfFiles = RecursiveGetNoOfFiles(InstallLocationManager.QuavobexDataPath + "Packs/" + packCreator + packName);
	}

	private int RecursiveGetNoOfFiles(string folder)
	{
		int count = Directory.GetFiles(folder).Length;
		string[] directories = Directory.GetDirectories(folder);
		foreach (string subfolder in directories)
		{
			count += RecursiveGetNoOfFiles(subfolder);
		}
		return count;
	}
}
