/*
 * Resolves and saves the install folders of several tools, plus a shared data folder, a packs
 * folder and a temp folder. Awake sets a default for each tool under the persistent data path and
 * replaces it with any saved PlayerPrefs entry keyed as the tool name plus "Path". It removes
 * saved entries for tools whose bundle is not found and writes the data folder into both toolkit
 * configs. The static setters add a trailing slash and save the value, and the data, packs and
 * temp getters create their folder when read. To move an install, call SetProposedInstallPath and
 * then ConfirmInstallPath with the tool's name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using UnityEngine.Networking;
using System;

public class InstallLocationManager : MonoBehaviour
{

    /// <summary>
    /// After Awake this holds the parent of Application.dataPath, and LauncherPath goes one level
    /// higher again.
    /// </summary>
    static string dataPath = "";
    /// <summary>
    /// Maps each tool key to its install folder. It is static and null until Awake runs, so any
    /// member that reads it fails if called earlier.
    /// </summary>
    static Dictionary<string, string> _softwarePaths;
    static string _packsBasePath;
    static string _quavobexDataPath;
    static string _launcherPatcherExePath;
    static string _tempPath;

    List<string> installedItems;

    /// <summary>
    /// Raised from Awake once for each tool found installed, so only handlers attached before Awake
    /// runs receive it.
    /// </summary>
    public static StringEvent OnSoftwareInstalled;
    
 	void Awake()
    {
        try
        {
            dataPath = Application.dataPath;
            // Default target, so ConfirmInstallPath called without SetProposedInstallPath uses
            // "/Applications".
            proposedPath = "/Applications";

            dataPath = Directory.GetParent(Application.dataPath).FullName;
            _softwarePaths = new Dictionary<string, string>();
            _softwarePaths.Add("MastersToolkit", Application.persistentDataPath + "/MastersToolkit/");
            _softwarePaths.Add("MastersToolkitTest", Application.persistentDataPath + "/MastersToolkitTest/");
            _softwarePaths.Add("MTTouchClient", Application.persistentDataPath + "/MTTouchClient/");

            // The keys are copied first because the loop assigns through the dictionary indexer,
            // and changing a Dictionary while enumerating its Keys may throw
            // InvalidOperationException.
            List<string> keys = new List<string>();
            foreach (string s in _softwarePaths.Keys)
            {
                keys.Add(s);
            }

            foreach (string s in keys)
            {
                // A saved entry such as "MastersToolkitPath" replaces the default folder.
                if (PlayerPrefs.HasKey(s + "Path"))
                {
                    _softwarePaths[s] = PlayerPrefs.GetString(s + "Path");
                }

                // If the bundle is missing, only the saved key is deleted and the in-memory entry
                // keeps the saved value for this session; on the next start the default folder
                // applies.
                if (IsInstalled(s))
                {
                    if (OnSoftwareInstalled != null)
                    {
                        OnSoftwareInstalled(s);
                    }
                }
                else
                {
                    PlayerPrefs.DeleteKey(s + "Path");
                    PlayerPrefs.Save();
                }
            }

            _quavobexDataPath = Application.persistentDataPath + "/QuavobexData/";
            if (PlayerPrefs.HasKey("QuavobexDataPath"))
            {
                _quavobexDataPath = PlayerPrefs.GetString("QuavobexDataPath");
            }

            if (PlayerPrefs.HasKey("PacksPath"))
            {
                _packsBasePath = PlayerPrefs.GetString("PacksPath");
            }

            // This reads the QuavobexDataPath getter, which creates the data folder or resets it
            // to the default, so it must follow the assignments above.
            if (String.IsNullOrEmpty(_packsBasePath))
            {
                _packsBasePath = QuavobexDataPath + "/Packs/";
            }

            // No saved key feeds _tempPath, so after Awake it is always the persistent data path
            // plus "/Temp/".
            if (String.IsNullOrEmpty(_tempPath))
            {
                _tempPath = Application.persistentDataPath + "/Temp/";
            }

            // Writing the value back means the key exists even on the first run.
            PlayerPrefs.SetString("QuavobexDataPath", _quavobexDataPath);


            PlayerPrefs.Save();

            // Both toolkit configs receive the current data folder on every start.
            ConfigFileManager.SetConfigVariable("MastersToolkit", "datapath", _quavobexDataPath);
            ConfigFileManager.SetConfigVariable("MastersToolkitTest", "datapath", _quavobexDataPath);
        }
        catch (System.Exception e)
        {
            throw e;
        }
    }

    public static List<string> SoftwareList()
    {
        List<string> softwareList = new List<string>();
        foreach (string s in _softwarePaths.Keys)
        {
            softwareList.Add(s);
        }

        return softwareList;
    }

    /// <summary>
    /// The getter returns "" when the key is absent. The setter needs a non-empty value, since
    /// s[s.Length - 1] throws on an empty string, and it adds '/' unless the value already ends in
    /// '/' or '\', so "D:\Tools" becomes "D:\Tools/". The result is saved under
    /// "MastersToolkitPath", the key Awake reads.
    /// </summary>
    public static string MastersToolkitPath
    {
        get
        {
            if (_softwarePaths.ContainsKey("MastersToolkit"))
            {
                return _softwarePaths["MastersToolkit"];
            }

            return "";
        }

        set
        {
            string s = value;
            if (s[s.Length - 1] != '/' && s[s.Length - 1] != '\\')
            {
                s += "/";
            }

            if (_softwarePaths.ContainsKey("MastersToolkit"))
            {
                _softwarePaths["MastersToolkit"] = s;
            }
            else
            {
                _softwarePaths.Add("MastersToolkit", s);
            }

            PlayerPrefs.SetString("MastersToolkitPath", s);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Same pattern as MastersToolkitPath, saved under "MastersToolkitTestPath".
    /// </summary>
    public static string MastersToolkitTestPath
    {
        get
        {
            if (_softwarePaths.ContainsKey("MastersToolkitTest"))
            {
                return _softwarePaths["MastersToolkitTest"];
            }

            return "";
        }

        set
        {
            string s = value;
            if (s[s.Length - 1] != '/' && s[s.Length - 1] != '\\')
            {
                s += "/";
            }

            if (_softwarePaths.ContainsKey("MastersToolkitTest"))
            {
                _softwarePaths["MastersToolkitTest"] = s;
            }
            else
            {
                _softwarePaths.Add("MastersToolkitTest", s);
            }

            PlayerPrefs.SetString("MastersToolkitTestPath", s);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Same pattern as MastersToolkitPath, saved under "MTTouchClientPath".
    /// </summary>
    public static string MTTouchClientPath
    {
        get
        {
            if (_softwarePaths.ContainsKey("MTTouchClient"))
            {
                return _softwarePaths["MTTouchClient"];
            }

            return "";
        }

        set
        {
            string s = value;

            if (s[s.Length - 1] != '/' && s[s.Length - 1] != '\\')
            {
                s += "/";
            }

            if (_softwarePaths.ContainsKey("MTTouchClient"))
            {
                _softwarePaths["MTTouchClient"] = s;
            }
            else
            {
                _softwarePaths.Add("MTTouchClient", s);
            }

            PlayerPrefs.SetString("MTTouchClientPath", s);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Reading creates the folder if it is missing. The setter writes "PacksPath" without calling
    /// PlayerPrefs.Save, so the value reaches disk at the next Save made elsewhere.
    /// </summary>
    public static string PacksBasePath
    {
        get
        {
            if (!Directory.Exists(_packsBasePath))
            {
                Directory.CreateDirectory(_packsBasePath);
            }

            return _packsBasePath;
        }

        set
        {
            string s = value;
            if (s[s.Length - 1] != '/' && s[s.Length - 1] != '\\')
            {
                s += "/";
            }

            _packsBasePath = s;
            PlayerPrefs.SetString("PacksPath", _packsBasePath);
        }
    }

    /// <summary>
    /// If the folder cannot be created, the getter falls back to the default under the persistent
    /// data path, turns backslashes into '/', collapses "//" and saves the result. The setter
    /// normalises the same way, so "C:\Data" becomes "C:/Data/", and then updates both toolkit
    /// configs.
    /// </summary>
    public static string QuavobexDataPath
    {
        get
        {
            try
            {
                if (!Directory.Exists(_quavobexDataPath))
                {
                    Directory.CreateDirectory(_quavobexDataPath);
                }
            }
            catch
            {
                _quavobexDataPath = Application.persistentDataPath + "/QuavobexData/";
                _quavobexDataPath = _quavobexDataPath.Replace('\\', '/');
                _quavobexDataPath = _quavobexDataPath.Replace("//", "/");

                PlayerPrefs.SetString("QuavobexDataPath", _quavobexDataPath);
            }
            return _quavobexDataPath;
        }
        set
        {
            string s = value;
            if (s[s.Length - 1] != '/' && s[s.Length - 1] != '\\')
            {
                s += "/";
            }

            _quavobexDataPath = s.Replace('\\', '/');
            _quavobexDataPath = _quavobexDataPath.Replace("//", "/");
            PlayerPrefs.SetString("QuavobexDataPath", _quavobexDataPath);
            ConfigFileManager.SetConfigVariable("MastersToolkit", "datapath", _quavobexDataPath);
            ConfigFileManager.SetConfigVariable("MastersToolkitTest", "datapath", _quavobexDataPath);
        }
    }

    /// <summary>
    /// Creates the temp folder on every read where it is missing.
    /// </summary>
    public static string TempPath
    {
        get
        {
            if (!Directory.Exists(_tempPath))
            {
                Directory.CreateDirectory(_tempPath);
            }

            return _tempPath;
        }
    }

    /// <summary>
    /// Uses the indexer directly, so a name that is not a key throws KeyNotFoundException, unlike
    /// GetPath.
    /// </summary>
    public static string SoftwarePath(string software)
    {
        return _softwarePaths[software];
    }

    /// <summary>
    /// Two levels above Application.dataPath. For example, "/X/Launcher.app/Contents" gives "/X/".
    /// </summary>
    public static string LauncherPath
    {
        get
        {
            return Directory.GetParent(dataPath).FullName + "/";
        }
    }

    /// <summary>
    /// Built from the data folder, not from PacksBasePath, so changing PacksBasePath does not move
    /// these paths.
    /// </summary>
    public static string PackPath(string pack)
    {
        return _quavobexDataPath + "/Packs/" + pack + "/";
    }

    public static string LauncherPatcherPath
    {
        get
        {
            return Application.dataPath + "/LauncherPatcher/";
        }
    }

    /// <summary>
    /// Any subfolder counts as a pack. It reads the field without creating the folder, so a missing
    /// folder makes Directory.GetDirectories throw.
    /// </summary>
    public static bool PacksExist()
    {
        if (Directory.GetDirectories(_packsBasePath).Length == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Any name not listed here is treated as a pack identifier.
    /// </summary>
    public static string GetPath(string software)
    {
        switch (software)
        {
            case "QuavobexLauncher":
            case "Launcher":
                return LauncherPath;
            case "MastersToolkit":
                return MastersToolkitPath;
            case "MastersToolkitTest":
                return MastersToolkitTestPath;
            case "MTTouchClient":
                return MTTouchClientPath;
            case "LauncherPatcher":
                return LauncherPatcherPath;
            case "QuavobexDataPath":
                return QuavobexDataPath;
            default:
                return PackPath(software);
        }
    }

    /// <summary>
    /// A pack counts as installed when its .rwmeta file exists. For example, ("abc", "x") checks
    /// PackPath("abc") + "x.rwmeta".
    /// </summary>
    public static bool PackInstalled(string identifier, string packName)
    {
        return File.Exists(PackPath(identifier) + packName + ".rwmeta");
    }

    public static bool IsInstalled(string software)
    {
        if (software == "QuavobexLauncher")
        {
            return true; // we're in it, so it's installed!
        }
        if (software == "LauncherPatcher")
        {
            return File.Exists(LauncherPatcherPath + "LauncherPatcher.app/version");
        }

        if (!_softwarePaths.ContainsKey(software))
        {
            return false;
        }

        if (String.IsNullOrEmpty(_softwarePaths[software]))
        {
            return false;
        }

        // The test variant's bundle is named MastersToolkit.app, so "MastersToolkitTest" checks
        // its folder + "MastersToolkit.app".
        return Directory.Exists(_softwarePaths[software] + (software == "MastersToolkitTest" ? "MastersToolkit" : software) + ".app");
    }

    public static string OldToolkitPath
    {
        get
        {
            return LauncherPath + "/MastersToolkit/";
        }
    }

    public static string OldToolkitPathOSX
    {
        get
        {
            return "/Applications/MastersToolkit/";
        }
    }

    /// <summary>
    /// Checks for the executable in a MastersToolkit folder beside the launcher, while the OSX
    /// variant checks a fixed Applications folder.
    /// </summary>
    public static bool OldToolkitInstalled
    {
        get
        {
            return File.Exists(LauncherPath + "/MastersToolkit/MastersToolkit.exe");
        }
    }

    public static bool OldToolkitInstalledOSX
    {
        get
        {
            return Directory.Exists("/Applications/MastersToolkit");
        }
    }

    /// <summary>
    /// Shared state between SetProposedInstallPath and ConfirmInstallPath.
    /// </summary>
    static string proposedPath;
    public static void SetProposedInstallPath(string path)
    {
        Debug.Log("Setting proposed path: " + path);
        proposedPath = path;
    }

    /// <summary>
    /// Creates the proposed folder, then passes it to the setter that matches the name. The packs
    /// folder is named "QuavobexPacks" here, unlike GetPath, and any other name only creates the
    /// folder and logs.
    /// </summary>
    public static void ConfirmInstallPath(string software)
    {
        if (!Directory.Exists(proposedPath))
        {
            Directory.CreateDirectory(proposedPath);
        }

        if (software == "MastersToolkit")
        {
            MastersToolkitPath = proposedPath;
        }

        if (software == "MastersToolkitTest")
        {
            MastersToolkitTestPath = proposedPath;
        }

        if (software == "QuavobexPacks")
        {
            PacksBasePath = proposedPath;
        }

        if(software == "QuavobexDataPath")
        {
            QuavobexDataPath = proposedPath;
        }

        if (software == "MTTouchClient")
        {
            MTTouchClientPath = proposedPath;
        }

        Debug.Log("Install path for " + software + " confirmed: " + proposedPath);
    }

    public static void ThreadedDelete(string path)
    {
    }

    static void DeleteFolders(string path)
    {
    }
}
