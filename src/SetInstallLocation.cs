/*
 * Chooses and confirms install folders. SetInstallPath opens an async folder browser, and Output
 * normalises the chosen path and queues the confirmation on ThreadDispatcher.
 * SetInstallPathDirectly applies the same rules to a given path and confirms at once. Either way,
 * the static OnInstallPathSelected event then reports the software name.
 */
using Crosstales.FB;
using UnityEngine;

public class SetInstallLocation : MonoBehaviour
{
    /// <summary>
    /// Remembers which software the open browser is for, because Output only receives the paths.
    /// </summary>
    string installSoftware;

    public static event StringEvent OnInstallPathSelected;

    public void SetInstallPath(string software)
    {
        installSoftware = software;
        defaultPath = InstallLocationManager.QuavobexDataPath;
        defaultPath = "/Applications";
        OpenFolderBrowser(Output, "Set new data folder location", defaultPath);
    }
    public static void OpenFolderBrowser(System.Action<string[]> method, string title, string defaultLocation)
    {
        Crosstales.Common.Util.Singleton<Crosstales.FB.FileBrowser>.Instance.OpenFoldersAsync(method, title, defaultLocation, false);
    }

    void Output(string[] paths)
    {
        // A cancelled or empty selection returns without changing anything.
        if (paths == null) { return; }
        if (paths.Length == 0) { return; }
        string newPath = paths[0];
        if (newPath.Length == 0) { return; }


        // Adds a trailing separator so file names can be appended; for example, C:/Games becomes
        // C:/Games/.
        if (newPath[newPath.Length - 1] != '/' && newPath[newPath.Length - 1] != '\\')
        {
            newPath = newPath + "/";
        }

        // Very short paths get a software subfolder. For example, C:/ becomes C:/QuavobexDataPath/
        // for the data library.
        if (newPath.Length < 7)
        {
            newPath = newPath + installSoftware + "/";
        }

        // A folder that holds a version file but no <software>.exe also gets a software subfolder.
        if (System.IO.File.Exists(newPath + "version") && !System.IO.File.Exists(newPath + installSoftware + ".exe"))
        {
            newPath = newPath + installSoftware + "/";
        }

        System.Action threadMethod = () =>
           {
               InstallLocationManager.SetProposedInstallPath(newPath);
               InstallLocationManager.ConfirmInstallPath(installSoftware);
               // The event fires only after the path is confirmed, so listeners read the new path.
               if (OnInstallPathSelected != null) { OnInstallPathSelected(installSoftware); }
           };
        ThreadDispatcher.AddTask(threadMethod);
    }

    public void SetInstallPathDirectly(string software, string path)
    {
        string newPath = path;

        // Follows the same normalisation steps as Output, but without the browser or the
        // dispatcher.
        if (newPath[newPath.Length - 1] != '/' && newPath[newPath.Length - 1] != '\\')
        {
            newPath = newPath + "/";
        }

        if (newPath.Length < 7)
        {
            newPath = newPath + software + "/";
        }

        if (System.IO.File.Exists(newPath + "version") && !System.IO.File.Exists(newPath + software + ".exe"))
        {
            newPath = newPath + software + "/";
        }

        InstallLocationManager.SetProposedInstallPath(newPath);
        InstallLocationManager.ConfirmInstallPath(software);
        if (OnInstallPathSelected != null) { OnInstallPathSelected(software); }
    }

    void ClosedWindow()
    {
        Debug.Log("File browser window closed");
    }

    string defaultPath = "/";
    string[] extensions = new string[] { };

}
