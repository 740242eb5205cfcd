/*
 * Coordinates update checks, installs and updates for the launcher's products through static state
 * shared by all callers. A check pass fills testQueue and asks the Launcher to test one product at
 * a time. Each PatchTestComplete callback records the found version in availableUpdates and starts
 * the next test. Installs wait in installQueue and updates in softwareQueue; while
 * launcher.LauncherBusy is set, new work only queues. InstallComplete and UpdateComplete clear the
 * flag and call ProcessNextInQueue, which takes installs before updates. Awake must run before any
 * static member is used, since it creates the collections, finds the Launcher and subscribes the
 * handlers to their events.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public delegate void StringStringEvent(string arg, string versArg);

public class UpdateManager : MonoBehaviour
{
    /// <summary>
    /// Products queued for an update. An entry stays here while its update runs and is removed in
    /// UpdateCompleteContinue, so the head is either the update in progress or the next one.
    /// </summary>
    public static List<string> softwareQueue;
    /// <summary>
    /// Products queued for a fresh install. InstallComplete removes an entry whether or not the
    /// install succeeded.
    /// </summary>
    public static List<string> installQueue;

    /// <summary>
    /// Products waiting for a patch test; testQueue[0] is tested next.
    /// </summary>
    public static List<string> testQueue;

    /// <summary>
    /// Products already queued during the current pass, so repeated AddProductToPatchQueue calls
    /// skip them until RefreshPatchCheck resets the list.
    /// </summary>
    public static List<string> checkedSoftware;

    public static string currentSoftware;

	/// <summary>
	/// Maps each product to the version of its pending update. An empty string means the product
	/// was tested or installed with no update outstanding.
	/// </summary>
	public static Dictionary<string, string> availableUpdates;

    private static Launcher launcher;

    public static Dictionary<string, bool> autoUpdates;

    /// <summary>
    /// True while one Launcher.CheckForPatch call awaits its PatchTestComplete callback.
    /// CheckProduct ignores new requests until it clears.
    /// </summary>
    private static bool testingPatches;

    private static bool downloadingPatcher;

    /// <summary>
    /// Exists only during a manual RefreshPatchCheck. PatchTestComplete advances it and closes it
    /// with a summary when the queue empties.
    /// </summary>
    private static LoadBar loadBar;

    public static event StringStringEvent OnSoftwareUpdateAvailable;

    public static event StringStringEvent OnSoftwareUpdateQueued;

    public static event StringEvent OnSoftwareUpdateStarted;

    public static event StringEvent OnSoftwareUpdateComplete;

    public static event StringEvent OnSoftwareUpdateCancelled;

    private void Awake()
    {
        softwareQueue = new List<string>();
        installQueue = new List<string>();
        checkedSoftware = new List<string>();
        testQueue = new List<string>();
        availableUpdates = new Dictionary<string, string>();
        autoUpdates = new Dictionary<string, bool>();
        launcher = FindObjectOfType<Launcher>();
        downloadingPatcher = false;
        testingPatches = false;
        launcher.LauncherBusy = false;

        SetInstallLocation.OnInstallPathSelected += AddSoftwareToInstall;
        NetworkTest.OnNetworkConnectivity += ConnectionTested;
        AccountManager.OnValidUserLogin += UserLoggedIn;

        launcher.OnSoftwareTestComplete += PatchTestComplete;
    }

    /// <summary>
    /// Replaces only the test queue and leaves testingPatches as it is, so a test already running
    /// still reports back through PatchTestComplete.
    /// </summary>
    public static void ClearUpdateQueue()
    {
        testQueue = new List<string>();
    }

    static void TestAllInstalledSoftware()
    {
        Debug.Log("Testing All Installed!");
        // Skipped when offline or while the patcher is downloading. The launcher is queued first
        // so it is tested before the other products.
        if(!NetworkTest.connected || downloadingPatcher) return;

        AddProductToPatchQueue("QuavobexLauncher");

        // When none of the three toolkit variants is installed and auto-install is on (the default
        // is true), the leftover folder is cleared, an install starts and the pass ends.
        // InstallComplete for that product runs the pass again.
        if (!InstallLocationManager.IsInstalled("MastersToolkit") && !InstallLocationManager.IsInstalled("MastersToolkitTest") && !InstallLocationManager.IsInstalled("MTTouchClient") && ConfigFileManager.GetVariable("AutoInstallToolkit", true))
		{
            // Safe guard against partally downloaded packs being detected as installed
			DeleteRecursiveFolder(InstallLocationManager.GetPath("MastersToolkit"));
			AddSoftwareToInstall("MastersToolkit");
			return;
		}
        // The same early return applies when this second auto-installed pack is missing. When it
        // is present, it joins the test queue.
        if (ConfigFileManager.GetVariable("AutoInstallArkencore", true))
        {
            if(!InstallLocationManager.PackInstalled("Arkencore", "Arkencore")) { AddSoftwareToInstall("Arkencore"); return; }
            else AddProductToPatchQueue("Arkencore");
        }

        if(InstallLocationManager.IsInstalled("MastersToolkit") && PackAuthManager.ItemIsValid("MastersToolkit"))
            AddProductToPatchQueue("MastersToolkit");
        // The test variant is gated on the main toolkit's authorisation.
        if (InstallLocationManager.IsInstalled("MastersToolkitTest") && PackAuthManager.ItemIsValid("MastersToolkit"))
            AddProductToPatchQueue("MastersToolkitTest");
        if (InstallLocationManager.IsInstalled("MTTouchClient") && PackAuthManager.ItemIsValid("MTTouchClient"))
            AddProductToPatchQueue("MTTouchClient");

        // Allowed products that were already queued above are filtered out by
        // AddProductToPatchQueue.
        foreach(string product in PackAuthManager.GetAllowedProducts())
            AddProductToPatchQueue(product);

        // Only the first product is started here; the rest follow one by one from
        // PatchTestComplete. CheckProduct does nothing if a test is already running.
        if (testQueue.Count > 0)
		{
			CheckProduct(testQueue[0]);
		}
	}

    /// <summary>
    /// Both this handler and UserLoggedIn need connectivity and stored credentials, so the pass
    /// starts from whichever of the two events arrives second.
    /// </summary>
    static void ConnectionTested(bool isConnected)
    {
        if(isConnected && !string.IsNullOrEmpty(AccountManager.currentUser) && !string.IsNullOrEmpty(AccountManager.currentPassword))
            TestAllInstalledSoftware();
    }

    static void UserLoggedIn(string user)
    {
        if (NetworkTest.connected && !string.IsNullOrEmpty(AccountManager.currentUser) && !string.IsNullOrEmpty(AccountManager.currentPassword))
            TestAllInstalledSoftware();
    }

    /// <summary>
    /// Resets the pass state so that every product is tested again.
    /// </summary>
    public static void RefreshPatchCheck()
    {
        testQueue = new List<string>();
        checkedSoftware = new List<string>();

        if (loadBar == null)
        {
            // The bar length counts allowed products that have an install folder and no queued
            // update, plus two. For example, three allowed products with two installed and none
            // queued give a length of 4, and each finished test adds 1.
            loadBar = (Instantiate(Resources.Load("Prefabs/UI/LoadbarPrompt"), GameObject.FindGameObjectWithTag("PopupCanvas").transform) as GameObject).GetComponent<LoadBar>();
            int barLength = 0;

            foreach (string product in PackAuthManager.GetAllowedProducts())
            {
                if (!Directory.Exists(InstallLocationManager.GetPath(product)) || softwareQueue.Contains(product))
                    continue;
                barLength++;
            }

            loadBar.Initialize(barLength + 2, "Checking for updates");
        }

        TestAllInstalledSoftware();
    }

    static void AddProductToPatchQueue(string product)
    {
        // A product is skipped if it was already handled this pass, is not on disk, or is already
        // waiting for an update. It is marked as checked even when it was already in testQueue.
        if(checkedSoftware.Contains(product) || !Directory.Exists(InstallLocationManager.GetPath(product)) || softwareQueue.Contains(product)) return;
        if (!testQueue.Contains(product))
        {
            Debug.Log("Product added to queue: " + product);
            testQueue.Add(product);
		}
        checkedSoftware.Add(product);
    }

    /// <summary>
    /// LauncherBusy is set before the launcher call, so installs or updates queued meanwhile wait.
    /// The product leaves the update queue here, while its install queue entry stays until
    /// InstallComplete.
    /// </summary>
    static void InstallSoftware(string product)
    {
        Debug.Log("Installing software: " + product);
        launcher.LauncherBusy = true;

        launcher.InstallSoftware(product);
        softwareQueue.Remove(product);

        if(OnSoftwareUpdateStarted != null)
            OnSoftwareUpdateStarted(product);
    }

    public static void AddSoftwareToInstall(string software)
    {
        // The data path identifier is never installed. A product already in the queue returns
        // before the event fires, so subscribers are told once per queued product.
        if(software == "QuavobexDataPath") return;

        if (!installQueue.Contains(software))
            installQueue.Add(software);
        else return;

        if (OnSoftwareUpdateQueued != null)
            OnSoftwareUpdateQueued(software, "install");

        // If the launcher is busy, the install waits for ProcessNextInQueue.
        if (!launcher.LauncherBusy)
            InstallSoftware(software);
    }

    public static void AddSoftware(string software)
    {
        // Only products with an availableUpdates entry can be queued. The entry may hold an empty
        // version, which InstallComplete relies on to send a freshly installed product through the
        // updater.
        if(!availableUpdates.ContainsKey(software)) return;

        // The launcher's own update goes through a restart prompt instead of the queue.
        if(software == "QuavobexLauncher")
        {
            PromptManager.YesNoPrompt("This will require restarting the Launcher. Would you like to continue?", LauncherUpdateResponse);
            return;
        }

        if (!softwareQueue.Contains(software))
		{
			softwareQueue.Add(software);
			Debug.Log("Added software to queue: " + software + " - " + availableUpdates[software]);
		}
        else return;

        // The event carries the version string, whereas AddSoftwareToInstall passes "install".
        if(OnSoftwareUpdateQueued != null)
            OnSoftwareUpdateQueued(software, availableUpdates[software]);

        if (!launcher.LauncherBusy)
            UpdateProduct(software);
    }

    public static void UpdateAll()
    {
        // Skips products with no pending version and both launcher identifiers, so the restart
        // prompt is never raised from here.
        foreach(string key in availableUpdates.Keys)
            if (!string.IsNullOrEmpty(availableUpdates[key]) && key != "QuavobexLauncher" && key != "Launcher")
                AddSoftware(key);
    }

    /// <summary>
    /// Removes the product from both queues and notifies subscribers; the busy flag is left as it
    /// is.
    /// </summary>
    public static void RemoveSoftware(string software)
    {
        softwareQueue.Remove(software);
        installQueue.Remove(software);

        if (OnSoftwareUpdateCancelled != null)
            OnSoftwareUpdateCancelled(software);
    }

	public static void CheckProduct(string product)
	{
        Debug.Log("Checking product 1: " + product);
        // A request made while a test runs is dropped here. The product stays in testQueue and is
        // picked up when PatchTestComplete moves on.
        if (!testingPatches)
        {
            Debug.Log("Checking product 2: " + product);
            launcher.CheckForPatch(product);
			testingPatches = true;
		}
	}

    /// <summary>
    /// Unlike an install, the product stays in softwareQueue until UpdateCompleteContinue.
    /// </summary>
    public static void UpdateProduct(string product)
    {
        launcher.LauncherBusy = true;
        if (OnSoftwareUpdateStarted != null)
            OnSoftwareUpdateStarted(product);

        Launcher.instance.SetAnvilAnimation(true);
        PatcherNew.instance.CheckForUpdates(product);
    }

    /// <summary>
    /// False for products never tested and for those whose entry is empty.
    /// </summary>
    public static bool UpdateAvailable(string product)
    {
        return availableUpdates.ContainsKey(product) && !string.IsNullOrEmpty(availableUpdates[product]);
    }

    static void PatchTestComplete(string product, bool result, string version = "")
    {
        Debug.Log("Patch test complete: " + product + " -- " + result);

        // Advances the refresh bar by one for each finished test.
        if (loadBar != null)
        {
            loadBar.AddCurrentValue(1);
            loadBar.SetStatusText(product);
        }
        
        testQueue.Remove(product);

		// Cleared before any CheckProduct call below, so the next test can start.
		testingPatches = false;

        if (product == "QuavobexLauncher" & result) PromptManager.MacUpdatePrompt();

        // For this pack the version is stored even if empty, and the pack may be auto-queued for
        // update. The method returns here, before the general recording, the
        // OnSoftwareUpdateAvailable event and the step to the next test.
        if(product == "Arkencore" & result)
        {
            availableUpdates["Arkencore"] = version;
            if(!string.IsNullOrEmpty(version) && ConfigFileManager.GetVariable("AutoInstallArkencore", true))
                AddSoftware("Arkencore");
            return;
        }

        // A first result adds the version, or "" when there is none. Later results only overwrite
        // on true, so a negative result keeps a version found earlier.
        if(!availableUpdates.ContainsKey(product))
        {
            if(result)
            {
                Debug.Log("Adding available update: " + product);
                availableUpdates.Add(product, version);
            }
            else availableUpdates.Add(product, "");
        }
        else
        {
            if(result) availableUpdates[product] = version;
        }

        if(result && OnSoftwareUpdateAvailable != null) 
			OnSoftwareUpdateAvailable(product, version);

        Debug.Log("Remaining products to test: " + testQueue.Count);
        if (testQueue.Count > 0)
        {
            CheckProduct(testQueue[0]);
        }
        else
        {
            // When the queue is empty and a manual refresh bar exists, the bar is closed and the
            // number of non-empty entries is reported. For example, entries with versions "1.2"
            // and "" give "1 updates found".
            if(loadBar != null)
            {
                loadBar.Abort();
                loadBar = null;

                int updatesFound = 0;
                foreach(string key in availableUpdates.Keys)
                    if(!string.IsNullOrEmpty(availableUpdates[key])) updatesFound++;
                if(updatesFound == 0)
                {
                    PromptManager.AlertPrompt(LocalisationManager.Translation("You're all up to date!"));
                    return;
                }
                PromptManager.AlertPrompt(updatesFound + " " + LocalisationManager.Translation("updates found"));
            }
        }
	}

    public static void LauncherPatchUpdateResponse(bool update)
    {
        if (update)
        {
            launcher.LaunchButton_click("LauncherPatcher");
			Application.Quit();
        }
		else
		{
			// Clearing the flag first lets CheckProduct start the head of testQueue even if a test
			// flag was still set.
			testingPatches = false;
			if (testQueue.Count > 0) CheckProduct(testQueue[0]);
		}
    }

    /// <summary>
    /// Declining the restart prompt raised by AddSoftware moves on to other queued work if nothing
    /// is running.
    /// </summary>
    static void LauncherUpdateResponse(bool update)
    {
        if (update)
        {
            launcher.LaunchButton_click("LauncherPatcher");
            Application.Quit();
        }
        else
        {
            if(!launcher.LauncherBusy)
                ProcessNextInQueue();
        }
    }

    /// <summary>
    /// LauncherBusy is cleared first so follow-up work can start. A failed update deletes the
    /// product's content, and once FilesManager reports that deletion, ContentDeletedForReinstall
    /// reinstalls it.
    /// </summary>
    public static void UpdateComplete(string product, bool success)
    {
        Debug.Log("Update complete: " + product);
        launcher.LauncherBusy = false;
        
        if (success)
        {
            ProgressBarManager.instance.SetMainText(product + " complete!", true);
            ProgressBarManager.instance.SetDetailText("Patch v" + Launcher.instance.GetCurrentVersion(product) + " installed", true);
            ProgressBarManager.instance.BarsComplete();
            UpdateCompleteContinue(product);
        }
        else
        {
            ProgressBarManager.instance.SetMainText(product + " patch failed!", true);
            ProgressBarManager.instance.SetDetailText("Preparing for reinstall!", true);
            ProgressBarManager.instance.BarsComplete();

            FilesManager.OnContentDeleted += ContentDeletedForReinstall;
            proposedDelete = product;
            FilesManager.DeleteContentThreadedNoPrompt(product);
        }
    }

    static void UpdateCompleteContinue(string product)
    {
        // The product leaves the update queue and its entry is emptied. It is then queued for a
        // test again so its new state is checked.
        MHLab.PATCH.Settings.SettingsManager.SELECTED_SOFTWARE = "";
        softwareQueue.Remove(product);
        availableUpdates[product] = "";

        if (OnSoftwareUpdateComplete != null)
            OnSoftwareUpdateComplete(product);

        testQueue.Add(product);

		if (!testingPatches)
			CheckProduct(testQueue[0]);

        // When the patcher has finished and a launcher update is pending, the user is asked and
        // the method returns, so the index file write and ProcessNextInQueue are skipped.
        if (product == "LauncherPatcher" && UpdateAvailable("QuavobexLauncher"))
        {
            PromptManager.YesNoPrompt("There is an update available for the Launcher. Would you like to update?\nYour Launcher will close and open the patching tool.\nIf nothing opens, please contact the developers", LauncherPatchUpdateResponse);
            return;
        }

        Launcher.instance.SetAnvilAnimation(false);

        // For a known pack, a "Name|Creator" line is appended to the ToIndex file under the data
        // path, after the folder and an empty file are created if needed. For example, a pack
        // named "Pack" by "Author" adds "Pack|Author".
        PackInfo pack = PackInfoManager.instance.GetPackForIdentifier(product);
        if (pack != null)
        {
            if (!Directory.Exists(InstallLocationManager.QuavobexDataPath + "MyAssets/Misc/"))
                Directory.CreateDirectory(InstallLocationManager.QuavobexDataPath + "MyAssets/Misc/");

            if (!File.Exists(InstallLocationManager.QuavobexDataPath + "MyAssets/Misc/ToIndex"))
            {
                Stream s = new FileStream(InstallLocationManager.QuavobexDataPath + "MyAssets/Misc/ToIndex", FileMode.CreateNew);
                s.Close(); s.Dispose();
            }
            StreamWriter writer = new StreamWriter(InstallLocationManager.QuavobexDataPath + "MyAssets/Misc/ToIndex", true);
            writer.WriteLine(pack.Name + "|" + pack.Creator);
            writer.Close(); writer.Dispose();
        }

        ProcessNextInQueue();
    }

    /// <summary>
    /// Only one pending reinstall is tracked, and the handler reacts only to the deletion event for
    /// this name.
    /// </summary>
    static string proposedDelete;
    public static void Reinstall(string product)
    {
        FilesManager.OnContentDeleted += ContentDeletedForReinstall;
        proposedDelete = product;
        FilesManager.DeleteContentThreadedNoPrompt(product);
    }

    /// <summary>
    /// Unsubscribes itself after the matching deletion, so later deletions do not trigger installs.
    /// </summary>
    static void ContentDeletedForReinstall(string pack)
    {
        if (pack == proposedDelete)
        {
            AddSoftwareToInstall(pack);
            proposedDelete = null;
            FilesManager.OnContentDeleted -= ContentDeletedForReinstall;
        }
    }

    /// <summary>
    /// Runs for both outcomes, and LauncherBusy is cleared first.
    /// </summary>
    public static void InstallComplete(string product, bool success)
    {
        MHLab.PATCH.Settings.SettingsManager.SELECTED_SOFTWARE = "";
        Debug.Log("Install complete: " + product + " - " + success);
        launcher.LauncherBusy = false;
        if (success)
        {
            installQueue.Remove(product);
            if(OnSoftwareUpdateComplete != null) 
                OnSoftwareUpdateComplete(product);
        }
        if((product == "MastersToolkit" || product == "MastersToolkitTest") && success)
            ConfigFileManager.RewriteConfigFiles();

        // Finishing the patcher lifts the block in TestAllInstalledSoftware and runs the pass
        // again.
        if (product == "LauncherPatcher")
        {
            downloadingPatcher = false;

            // When downloading patcher on fresh install, trigger test again
            TestAllInstalledSoftware();
		}

        // An auto-install of either product ended the pass early, so the pass runs again to pick
        // up the products it skipped.
        if (product == "MastersToolkit" || product == "Arkencore")
            TestAllInstalledSoftware();

        // Also drops failed installs, so they are not retried from the queue.
        installQueue.Remove(product);
        // A successful install gets an availableUpdates entry so that AddSoftware accepts it and
        // queues an update run. That run may start at once, because LauncherBusy is already false.
        if(success)
        {
            if(!availableUpdates.ContainsKey(product))
                availableUpdates.Add(product, "");
            AddSoftware(product);
        }

        ProgressBarManager.instance.SetMainText(product + (success ? " install complete!" : " install failed!"), true);
        ProgressBarManager.instance.SetDetailText(success ? "Installed at v" + Launcher.instance.GetCurrentVersion(product) : "", true);
        ProgressBarManager.instance.BarsComplete();

        // Skipped when an install or update started above has already set LauncherBusy.
        if (!launcher.LauncherBusy)
            ProcessNextInQueue();
    }

    /// <summary>
    /// Installs are taken before updates, and only the head of one queue is started. Each
    /// completion callback calls this again.
    /// </summary>
    static void ProcessNextInQueue()
    {
        Debug.Log("Processing next in queue");
        if(installQueue.Count > 0)
        {
            Debug.Log("Install queue");
            InstallSoftware(installQueue[0]);
            return;
        }

        if(softwareQueue.Count > 0)
        {
            Debug.Log("Update queue");
            UpdateProduct(softwareQueue[0]);
        }
    }

    /// <summary>
    /// Works depth-first: subfolders are emptied and removed first, because Directory.Delete
    /// without the recursive flag needs an empty folder. File attributes are reset to Normal
    /// because read-only files cannot be deleted. A missing folder is left alone.
    /// </summary>
    public static void DeleteRecursiveFolder(string pFolderPath)
    {
        Debug.Log("Deleting folder: " + pFolderPath);
        if (Directory.Exists(pFolderPath))
        {
            foreach (string sSubFolder in Directory.GetDirectories(pFolderPath))
            {
                DeleteRecursiveFolder(sSubFolder);
            }

            string[] sFileList = Directory.GetFiles(pFolderPath);
            for (int i = 0; i < sFileList.Length; i++)
            {
                FileInfo oFileInfo = new FileInfo(Path.Combine(pFolderPath, sFileList[i]));
                File.SetAttributes(oFileInfo.FullName, FileAttributes.Normal);
                File.Delete(oFileInfo.FullName);
            }

            Directory.Delete(pFolderPath);
        }
    }

    /// <summary>
    /// Counts the entries that hold a non-empty version.
    /// </summary>
    public static int NoOfAvailableUpdates()
    {
        int available = 0;

        foreach(string key in availableUpdates.Keys)
            if(!string.IsNullOrEmpty(availableUpdates[key])) available++;

        return available;
    }

    IEnumerator ProcessNextUpdate()
    {
        yield return new WaitForSeconds(1f);
    }
}
