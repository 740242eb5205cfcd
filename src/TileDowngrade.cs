/*
 * Moves tile media from each Media/Cartographer folder tree into a flat Tiles folder, covering
 * allowed products, community packs and the user's MyAssets folder, then shows a completion alert.
 * Before anything is moved, each tree drops .rwmeta files that have no matching .rwfile.
 */
using System.IO;
using UnityEngine;

public class TileDowngrade : MonoBehaviour
{
	public void Downgrade()
	{
		foreach (string pack in PackAuthManager.GetAllowedProducts())
		{
			string packsDirect = InstallLocationManager.GetPath(pack) + "Media/Cartographer/";
			if (Directory.Exists(packsDirect))
			{
				ProcessMetaFiles(packsDirect);
				MoveAllFilesForPack(packsDirect, pack);
			}
		}
		foreach (PackInfo communityPack in PackInfoManager.communityPacks)
		{
			string communityPackDirect = InstallLocationManager.GetPath(communityPack.Identifier) + "Media/Cartographer/";
			if (Directory.Exists(communityPackDirect))
			{
				ProcessMetaFiles(communityPackDirect);
				MoveAllFilesForPack(communityPackDirect, communityPack.Identifier);
			}
		}
		// MyAssets is located through the data path key, and its files go into MyAssets/Tiles
		// rather than a pack's Tiles folder.
		string myAssetsDirect = InstallLocationManager.GetPath("QuavobexDataPath") + "MyAssets/Media/Cartographer/";
		if (Directory.Exists(myAssetsDirect))
		{
			ProcessMetaFiles(myAssetsDirect);
			MoveAllMyAssetsFiles(myAssetsDirect);
		}
		PromptManager.AlertPrompt("Downgrade complete!");
	}

	private void MoveAllFilesForPack(string directory, string pack)
	{
		string[] directories = Directory.GetDirectories(directory);
		foreach (string subDirectory in directories)
		{
			MoveAllFilesForPack(subDirectory, pack);
		}
		string[] files = Directory.GetFiles(directory);
		foreach (string file in files)
		{
			// Subfolders are handled before this folder's own files, and everything lands in one
			// Tiles folder, so for duplicate names the first file moved is kept.
			MoveFile(file, InstallLocationManager.GetPath(pack) + "Tiles/" + Path.GetFileName(file));
		}
	}

	private void ProcessMetaFiles(string directory)
	{
		string[] directories = Directory.GetDirectories(directory);
		foreach (string subDirectory in directories)
		{
			ProcessMetaFiles(subDirectory);
		}
		string[] files = Directory.GetFiles(directory);
		foreach (string file in files)
		{
			// For example, a.rwmeta survives only if a.rwfile exists in the same folder.
			if (file.EndsWith(".rwmeta") && !File.Exists(Path.ChangeExtension(file, ".rwfile")))
			{
				File.Delete(file);
			}
		}
	}

	private void MoveAllMyAssetsFiles(string directory)
	{
		string[] directories = Directory.GetDirectories(directory);
		foreach (string subDirectory in directories)
		{
			MoveAllMyAssetsFiles(subDirectory);
		}
		string[] files = Directory.GetFiles(directory);
		foreach (string file in files)
		{
			MoveFile(file, InstallLocationManager.QuavobexDataPath + "MyAssets/Tiles/" + Path.GetFileName(file));
		}
	}

	private void MoveFile(string file, string toFile)
	{
		// Creates the target folder the first time it is needed.
		if (!Directory.Exists(Path.GetDirectoryName(toFile)))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(toFile));
		}
		// An existing target is never overwritten; in that case the source file is deleted
		// instead.
		if (!File.Exists(toFile))
		{
			File.Move(file, toFile);
		}
		else
		{
			File.Delete(file);
		}
	}
}
