/*
 * Installs, patches, repairs and launches several macOS app bundles. It also moves the content
 * data folder and imports content packs into it. Every operation passes its state through the
 * static SettingsManager fields. So each entry point first sets SELECTED_SOFTWARE or
 * PATCH_SOFTWARE, then calls OverrideSettings (and usually RegeneratePaths) before starting a
 * worker thread. The launcher and installer managers report back through callbacks that post work
 * to the Unity main thread with UnityThreadHelper. Pack imports form a queue: each finished import
 * starts the next one from its completion callback, and a failure clears the queue.
 */
using MHLab.PATCH.Compression.ZIP;
using MHLab.PATCH.Install;
using MHLab.PATCH.Settings;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityThreading;
using MHLab.PATCH;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MHLab.PATCH.Debugging;
using MHLab.PATCH.Downloader;
using MHLab.PATCH.Downloader.FTPCredentials;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using Debug = UnityEngine.Debug;

/// <summary>
/// Main class that allow you to install/repair/patch your software both as a dedicated patcher and as an integrated one in your existing build.
/// 
/// <para>This class implement a basic Singleton pattern, rember to attach it on a DontDestroyOnLoad GameObject if you want to use it his implementation.</para>
/// </summary>
public class Launcher : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever Launcher component woke most recently.
    /// </summary>
    public static Launcher instance;
    /// <summary>
    /// Version files and repair index files are fetched from DIRECT_S3, while patches, builds and
    /// repair folders come from CONTENT_SERVER; every URL table below follows that split.
    /// </summary>
    const string CONTENT_SERVER = "http://content.example/";
    const string DIRECT_S3 = "http://storage.example/contentserver/";
    /// <summary>
    /// Arguments are product key, whether a patch is available, and version; CheckForPatch raises
    /// it with false and an empty version when the product folder does not exist.
    /// </summary>
    public StringBoolStringEvent OnSoftwareTestComplete;
    public StringEvent OnSoftwareComplete;
    public StringBoolEvent OnSoftwareInstallComplete;
    /// <summary>
    /// Raised at the end of SetProductPatchLocations, after the URL entries for newly authorized
    /// products have been added.
    /// </summary>
    public VoidEvent OnProductLocationsSet;
    #region Private members

    private LauncherManager m_launcher;
    private MHLab.PATCH.Install.InstallManager m_installer;
    /// <summary>
    /// Exposed through LauncherBusy; set busy when a patch or install starts and back to idle by
    /// repair completion or a fatal error.
    /// </summary>
    private LauncherStatus m_launcherStatus;
    #endregion
    #region Public inspector properties
    /// <summary>
    /// The five URL dictionaries are keyed by software key and are replaced with new instances in
    /// Awake, so any earlier contents are lost; OverrideSettings reads them by the selected key.
    /// </summary>
    [Space(10f)]
    [Header("Patcher & Patches")]
    [Tooltip("Your versions.txt file remote URL")]
    public Dictionary<string, string> VersionsFileDownloadURL;
    [Tooltip("Your patches directory remote URL")]
    public Dictionary<string, string> PatchesDirectoryURL;
    [Tooltip("If enabled your patcher can be included in your Unity game build")]
    public bool IsIntegrated;
    [Tooltip("If enabled your launcher will provide to check and apply patches to your current build.")]
    public bool ActivatePatcher = true;
    [Tooltip("Your game name! This string will be attached to app root path to launch your game when patching process will end!")]
    public string AppToLaunch = "Build.exe";
    [Tooltip("If enabled your argument will be sent as raw text, if not your argument will be sent as \"YourGame.exe --LaunchArgs=YourArgument\"")]
    public bool UseRawArgument;
    [Tooltip("Determines if your launcher will be closed after your game starts!")]
    public bool CloseLauncherOnStart = true;
    [Tooltip("This argument will be attached to your game running command!")]
    public string Argument = "default";
    [Tooltip("If IsIntegrated is true, your patcher will load this scene after patch process")]
    public int SceneToLoad = 1;
    [Space(10f)]
    [Header("Installer & Repairer")]
    [Tooltip("Your builds directory remote URL")]
    public Dictionary<string, string> BuildsDirectoryURL;
    [Tooltip("If enabled your launcher will install your build files before patches checking.")]
    public bool ActivateInstaller = true;
    [Tooltip("If enabled your launcher will start to check files integrity before patches checking. It is useful to fix files corruption of your users' builds!")]
    public bool ActivateRepairer = true;
    [Tooltip("Your launcher name!")]
    public string LauncherName = "PATCH.exe";
    [Tooltip("If enabled your installer will create a shortcut to your patcher on desktop")]
    public bool CreateDesktopShortcut = true;
    [Space(10f)]
    [Header("Common settings")]
    [Tooltip("How many times downloader can retry to download a file, if an error occurs?")]
    public ushort DownloadRetryAttempts = 16;
    [Tooltip("Enables WebRequests or FTPRequests with credentials. Generally, you need this when your remote directories are proteted by login or your remote URLs are FTP ones!")]
    public bool EnableCredentials;
    [Tooltip("Username for your requests")]
    public string Username = "YourUsernameHere";
    [Tooltip("Password for your requests")]
    public string Password = "YourPasswordHere";
    [Space(10f)]
    [Header("GUI Components")]
    public GameObject anvilAnim;
    public LoadBar loadBar;

    /// <summary>
    /// Worker threads from UnityThreadHelper; m_launcherCheckingThread is reused for patch checks
    /// and updates and is aborted by the error callbacks, and m_importPackThread being null means
    /// no pack import is running.
    /// </summary>
    private ActionThread m_patchTestThread = null;
    private ActionThread m_launcherCheckingThread = null;
    private ActionThread m_moveFilesThread = null;
    private ActionThread m_importPackThread = null;

    [Header("Other stuff")]
    private string launcherVersion;
    public GameObject restartCanvas;
    private bool testBuild;
    public Dictionary<string, string> RepairDirectoryURL;
    public Dictionary<string, string> RepairIndexFileLocation;
    public static long patchURLAddition;
    /// <summary>
    /// Byte count and timestamp of the last speed sample taken in OnDownloadProgress.
    /// </summary>
    private long _lastSize;
    private int _downloadSpeed;
    private DateTime _lastTime = DateTime.UtcNow;
    #endregion

    /// <summary>
    /// Only two states, so LauncherBusy can map a bool onto it both ways.
    /// </summary>
    private enum LauncherStatus
    {
        IDLE,
        IS_BUSY
    }

    #region Standard Unity methods



    /// <summary>
    /// The order matters: SetToolkitPatchLocations indexes into dictionaries created by
    /// SetLauncherPatchLocations, OverrideSettings reads those dictionaries, and GetCurrentVersion
    /// needs m_launcher from SetManagers.
    /// </summary>
    void Awake()
    {
        instance = this;
        EnsureLauncherExecutePrivileges();
        SetLauncherPatchLocations();
        SetToolkitPatchLocations();
        OverrideSettings();
        UnityEngine.Debug.Log("Log path set: " + SettingsManager.LOGS_ERROR_PATH);

        SetManagers();

        m_launcherStatus = LauncherStatus.IDLE;

        // Products granted later by PackAuthManager get their URL entries added through this
        // static event; OnDestroy removes the handler again.
        PackAuthManager.OnPacksAuthorized += this.SetProductPatchLocations;

        AccountManager.Initialize();

        launcherVersion = GetCurrentVersion("QuavobexLauncher");
    }

    /// <summary>
    /// Removing the handler from the static event keeps it from calling into this destroyed
    /// instance; the selected software is reset to the launcher's own key.
    /// </summary>
    void OnDestroy()
    {
        m_launcher = null;
        m_installer = null;
        SettingsManager.SELECTED_SOFTWARE = "QuavobexLauncher";
        PackAuthManager.OnPacksAuthorized -= this.SetProductPatchLocations;
    }

    #endregion

    /// <summary>
    /// Sets up PATCH_SOFTWARE and its folder, then runs LauncherManager.CheckForPatch on a worker
    /// thread; the result comes back through OnPatchCheckComplete as OnSoftwareTestComplete.
    /// </summary>
    public void CheckForPatch(string software)
    {
        Debug.Log("Checking software patch for: " + software);
        MHLab.PATCH.Settings.SettingsManager.PATCH_SOFTWARE = software;
        MHLab.PATCH.Settings.SettingsManager.PATCH_SOFTWARE_DIRECTORY = InstallLocationManager.GetPath(SettingsManager.PATCH_SOFTWARE);
        // The test toolkit key shares the bundle name of the non-test toolkit, so both check for
        // the same "<name>.app" folder.
        Debug.Log("Checking for patch at: " + SettingsManager.PATCH_SOFTWARE_DIRECTORY + Path.DirectorySeparatorChar + ((software == "MastersToolkitTest") ? "MastersToolkit" : software) + ".app" + Path.DirectorySeparatorChar);
        // If the install folder holds the product's .app bundle, the patch directory is moved
        // inside the bundle, with a trailing separator.
        if(Directory.Exists(SettingsManager.PATCH_SOFTWARE_DIRECTORY + Path.DirectorySeparatorChar + ((software == "MastersToolkitTest") ? "MastersToolkit" : software) + ".app"))
        {
            MHLab.PATCH.Settings.SettingsManager.PATCH_SOFTWARE_DIRECTORY += Path.DirectorySeparatorChar + ((software == "MastersToolkitTest") ? "MastersToolkit" : software) + ".app" + Path.DirectorySeparatorChar;
        }
        // PATCH_SOFTWARE must be a key of VersionsFileDownloadURL here, because OverrideSettings
        // looks it up outside its try block.
        if (Directory.Exists(MHLab.PATCH.Settings.SettingsManager.PATCH_SOFTWARE_DIRECTORY))
        {
            OverrideSettings();
            MHLab.PATCH.Settings.SettingsManager.RegeneratePaths();
            m_launcherCheckingThread = UnityThreadHelper.CreateThread(() =>
            {
                CheckForPatch();
            });
        }
        else
        {
            Debug.Log("Patch path doesn't exist!");
            // A missing folder is reported as "no patch" with an empty version instead of starting
            // a thread.
            if(OnSoftwareTestComplete != null)
            {
                OnSoftwareTestComplete.Invoke(SettingsManager.PATCH_SOFTWARE,false,"");
            }
        }
    }
    /// <summary>
    /// Runs ApplyPatch on a worker thread for an installed product; if its install folder is
    /// missing, it reports completion at once without doing anything.
    /// </summary>
    public void UpdateSoftware(string software)
    {
        Debug.Log("Updating " + software);
        SettingsManager.SELECTED_SOFTWARE = software;
        SettingsManager.DIRECTORY_TO_INSTALL = InstallLocationManager.GetPath(SettingsManager.SELECTED_SOFTWARE);
        if (Directory.Exists(MHLab.PATCH.Settings.SettingsManager.DIRECTORY_TO_INSTALL))
        {
            anvilAnim.SetActive(true);
            OverrideSettings();
            MHLab.PATCH.Settings.SettingsManager.RegeneratePaths();
            Debug.Log("Starting thread for: " + SettingsManager.SELECTED_SOFTWARE);
            m_launcherCheckingThread = UnityThreadHelper.CreateThread(() =>
            {
                ApplyPatch();
            });
            // Set after the thread is created; OnRepairComplete or OnFatalError sets it back to
            // idle.
            m_launcherStatus = LauncherStatus.IS_BUSY;
        }
        else
        {
            if (OnSoftwareComplete != null)
            {
                OnSoftwareComplete.Invoke(software);
            }
        }
    }
    /// <summary>
    /// Builds fresh URL tables for the fixed products; each key gets a versions file, a patches
    /// folder, a builds location, a repair folder and a repair index.
    /// </summary>
    private void SetLauncherPatchLocations()
    {
        VersionsFileDownloadURL = new Dictionary<string, string>();
        PatchesDirectoryURL = new Dictionary<string, string>();
        BuildsDirectoryURL = new Dictionary<string, string>();
        RepairDirectoryURL = new Dictionary<string, string>();
        RepairIndexFileLocation = new Dictionary<string, string>();
        // While testBuild is false, the launcher's own entries use the plain platform folder; when
        // true, "Test" is appended to that folder name.
        VersionsFileDownloadURL.Add("QuavobexLauncher", DIRECT_S3 + "LauncherOSX" +( (testBuild)? "Test":"")+"/patches/versions.txt");
        PatchesDirectoryURL.Add("QuavobexLauncher", CONTENT_SERVER + "LauncherOSX" + ((testBuild) ? "Test" : "") + "/patches/");
        BuildsDirectoryURL.Add("QuavobexLauncher", CONTENT_SERVER + "LauncherOSX" + ((testBuild) ? "Test" : "") + "/builds/");
        RepairDirectoryURL.Add("QuavobexLauncher",CONTENT_SERVER + "LauncherOSX" + ((testBuild) ? "Test" : "") + "/builds/");
        RepairIndexFileLocation.Add("QuavobexLauncher", DIRECT_S3 + "LauncherOSX" + ((testBuild) ? "Test" : "") + "/builds/index");

        VersionsFileDownloadURL.Add("LauncherPatcher", DIRECT_S3 + "LPOSXTest/patches/versions.txt");
        PatchesDirectoryURL.Add("LauncherPatcher", CONTENT_SERVER + "LPOSXTest/patches/");
        // Unlike the launcher entry, this builds URL points straight at a zip named after the key,
        // not at a folder.
        BuildsDirectoryURL.Add("LauncherPatcher", CONTENT_SERVER + "LPOSXTest/builds/LauncherPatcher.zip");
        RepairDirectoryURL.Add("LauncherPatcher", CONTENT_SERVER + "LPOSXTest/builds/");
        RepairIndexFileLocation.Add("LauncherPatcher", DIRECT_S3 + "LPOSXTest/builds/index");

        VersionsFileDownloadURL.Add("MastersToolkit", DIRECT_S3 + "MastersToolkitOSX/patches/versions.txt");
        PatchesDirectoryURL.Add("MastersToolkit", CONTENT_SERVER + "MastersToolkitOSX/patches/");
        BuildsDirectoryURL.Add("MastersToolkit", CONTENT_SERVER + "MastersToolkitOSX/builds/MastersToolkit.zip");
        RepairDirectoryURL.Add("MastersToolkit", CONTENT_SERVER + "MastersToolkitOSX/builds/");
        RepairIndexFileLocation.Add("MastersToolkit", DIRECT_S3 + "MastersToolkitOSX/builds/index");
        
        VersionsFileDownloadURL.Add("MastersToolkitTest", DIRECT_S3 + "MastersToolkitOSXTest/patches/versions.txt");
        PatchesDirectoryURL.Add("MastersToolkitTest", CONTENT_SERVER + "MastersToolkitOSXTest/patches/");
        BuildsDirectoryURL.Add("MastersToolkitTest", CONTENT_SERVER + "MastersToolkitOSXTest/builds/MastersToolkitTest.zip");
        RepairDirectoryURL.Add("MastersToolkitTest", CONTENT_SERVER + "MastersToolkitOSXTest/builds/");
        RepairIndexFileLocation.Add("MastersToolkitTest", DIRECT_S3 + "MastersToolkitOSXTest/builds/index");

        VersionsFileDownloadURL.Add("Arkencore", DIRECT_S3 + "Arkencore/patches/versions.txt");
        PatchesDirectoryURL.Add("Arkencore", CONTENT_SERVER + "Arkencore/patches/");
        BuildsDirectoryURL.Add("Arkencore", CONTENT_SERVER + "Arkencore/builds/Arkencore.zip");
        RepairDirectoryURL.Add("Arkencore", CONTENT_SERVER + "Arkencore/builds/");
        RepairIndexFileLocation.Add("Arkencore", DIRECT_S3 + "Arkencore/builds/index");
    }

    /// <summary>
    /// Handler for PackAuthManager.OnPacksAuthorized; adds URL entries for each allowed product,
    /// using the product name as both key and remote folder.
    /// </summary>
    private void SetProductPatchLocations()
    {
        foreach(var key in PackAuthManager.GetAllowedProducts())
        {
            var prod = key;
            // This product is skipped and gets no URL entries.
            if(prod == "EssentialsPack")
            {
                continue;
            }
            // Keys already present are left alone, so hard-coded entries win and a repeated
            // authorization doesn't throw on a duplicate Add.
            if(!VersionsFileDownloadURL.ContainsKey(prod) && !VersionsFileDownloadURL.ContainsKey(key))
            {
                VersionsFileDownloadURL.Add(key, DIRECT_S3 + prod + "/patches/versions.txt");
                PatchesDirectoryURL.Add(key, CONTENT_SERVER + prod + "/patches/");
                // The zip is named after the key, e.g. a product P gets CONTENT_SERVER +
                // "P/builds/P.zip".
                BuildsDirectoryURL.Add(key, CONTENT_SERVER + prod + "/builds/" + key + ".zip");
                RepairDirectoryURL.Add(key, CONTENT_SERVER + prod + "/builds/");
                RepairIndexFileLocation.Add(key, DIRECT_S3 + prod + "/builds/index");
            }
        }
        if(OnProductLocationsSet != null)
        {
            OnProductLocationsSet.Invoke();
        }
    }

    /// <summary>
    /// Overwrites or adds the toolkit entries with the indexer; the remote folder name carries the
    /// platform suffix while the key keeps the plain name.
    /// </summary>
    public void SetToolkitPatchLocations()
    {
        string key = "MastersToolkit";
        string prod = "MastersToolkit";
        if(prod == "MastersToolkit")
        {
            prod += "OSX";
        }
        // These assignments replace the toolkit values written by SetLauncherPatchLocations; only
        // the builds URL changes, because it is built from the key here.
        VersionsFileDownloadURL[key] = DIRECT_S3 + prod + "/patches/versions.txt";
        PatchesDirectoryURL[key] = CONTENT_SERVER + prod + "/patches/";
        BuildsDirectoryURL[key] = CONTENT_SERVER + prod + "/builds/" + key + ".zip";
        RepairDirectoryURL[key] = CONTENT_SERVER + prod + "/builds/";
        RepairIndexFileLocation[key] = DIRECT_S3 + prod + "/builds/index";

        key = "MastersToolkitTest";
        prod = "MastersToolkitTest";
        if (prod == "MastersToolkitTest")
        {
            prod = "MastersToolkitOSXTest";
        }
        VersionsFileDownloadURL[key] = DIRECT_S3 + prod + "/patches/versions.txt";
        PatchesDirectoryURL[key] = CONTENT_SERVER + prod + "/patches/";
        BuildsDirectoryURL[key] = CONTENT_SERVER + prod + "/builds/" + key + ".zip";
        RepairDirectoryURL[key] = CONTENT_SERVER + prod + "/builds/";
        RepairIndexFileLocation[key] = DIRECT_S3 + prod + "/builds/index";

        // This key has no platform suffix, so its remote folder equals the key.
        key = "MTTouchClient";
        prod = "MTTouchClient";
        VersionsFileDownloadURL[key] = DIRECT_S3 + prod + "/patches/versions.txt";
        PatchesDirectoryURL[key] = CONTENT_SERVER + prod + "/patches/";
        BuildsDirectoryURL[key] = CONTENT_SERVER + prod + "/builds/" + key + ".zip";
        RepairDirectoryURL[key] = CONTENT_SERVER + prod + "/builds/";
        RepairIndexFileLocation[key] = DIRECT_S3 + prod + "/builds/index";
    }
    /// <summary>
    /// Creates the launcher and installer managers and registers their log/progressbar callbacks.
    /// </summary>
    private void SetManagers()
    {
        m_launcher = new LauncherManager();
        m_launcher.SetOnSetMainProgressBarAction(OnSetMainProgressBar);
        m_launcher.SetOnSetDetailProgressBarAction(OnSetDetailProgressBar);
        m_launcher.SetOnIncreaseMainProgressBarAction(OnIncreaseMainProgressBar);
        m_launcher.SetOnIncreaseDetailProgressBarAction(OnIncreaseDetailProgressBar);
        m_launcher.SetOnLogAction(OnLog);
        m_launcher.SetOnErrorAction(OnError);
        m_launcher.SetOnFatalErrorAction(OnFatalError);
        m_launcher.SetOnTaskStartedAction(OnTaskStarted);
        m_launcher.SetOnTaskCompletedAction(OnTaskCompleted);
        m_launcher.SetOnDownloadProgressAction(OnDownloadProgress);
        m_launcher.SetOnDownloadCompletedAction(OnDownloadCompleted);
        // A failed patch calls OnFailedPatch, which falls back to a full repair.
        m_launcher.SetOnPatchCheckCompleteAction(OnPatchCheckComplete);
        m_launcher.SetOnPatchFailed(OnFailedPatch);
        m_installer = new MHLab.PATCH.Install.InstallManager();
        m_installer.SetOnSetMainProgressBarAction(OnSetMainProgressBar);
        m_installer.SetOnSetDetailProgressBarAction(OnSetDetailProgressBar);
        m_installer.SetOnIncreaseMainProgressBarAction(OnIncreaseMainProgressBar);
        m_installer.SetOnIncreaseDetailProgressBarAction(OnIncreaseDetailProgressBar);
        m_installer.SetOnLogAction(OnLog);
        m_installer.SetOnErrorAction(OnError);
        m_installer.SetOnFatalErrorAction(OnFatalError);
        m_installer.SetOnTaskStartedAction(OnTaskStarted);
        m_installer.SetOnTaskCompletedAction(OnTaskCompleted);
        m_installer.SetOnDownloadProgressAction(OnDownloadProgress);
        m_installer.SetOnDownloadCompletedAction(OnDownloadCompleted);
        // The install-complete callback is empty, so only repair completion clears the busy state
        // and hides the animation.
        m_installer.SetOnInstallCompleteAction(OnInstallComplete);
        m_installer.SetOnRepairCompleteAction(OnRepairComplete);
    }

    public void InstallSoftware(string software)
    {
        StartCoroutine(StartSoftwareInstall(software));
    }

    /// <summary>
    /// Points the settings at the product's install location and marks the launcher busy. The
    /// actual install is handed to InstallerNew, not to m_installer.
    /// </summary>
    IEnumerator StartSoftwareInstall(string software)
    {
        SettingsManager.SELECTED_SOFTWARE = software;
        SettingsManager.DIRECTORY_TO_INSTALL = InstallLocationManager.GetPath(software);
        OverrideSettings();
        m_launcherStatus = LauncherStatus.IS_BUSY;
        Debug.Log("Installing " + software + " to " + SettingsManager.DIRECTORY_TO_INSTALL);
        anvilAnim.SetActive(true);
        // Waiting 0.1 s after enabling the animation makes the install call run on a later frame.
        yield return new WaitForSeconds(.1f);
        InstallerNew.instance.InstallLatestBuild(SettingsManager.DIRECTORY_TO_INSTALL);
    }

    /// <summary>
    /// Asks LauncherManager for the version stored at the product's install location, so m_launcher
    /// must already exist.
    /// </summary>
    public string GetCurrentVersion(string software)
    {
        return m_launcher.GetCurrentVersion(InstallLocationManager.GetPath(software), software);
    }

    public bool LauncherBusy { get { return (m_launcherStatus == LauncherStatus.IS_BUSY); }
        set
        {
            if (value)
                m_launcherStatus = LauncherStatus.IS_BUSY;
            else
                m_launcherStatus = LauncherStatus.IDLE;
        }
    }

    /// <summary>
    /// Returns the selected software key, which OnRepairComplete and LaunchButton_click reset to an
    /// empty string.
    /// </summary>
    public string CurrentSoftwareThread { get { return SettingsManager.SELECTED_SOFTWARE; } }

    public void SetAnvilAnimation(bool val)
    {
        anvilAnim.SetActive(val);
    }

    /// <summary>
    /// This and the next three progress callbacks only post an empty action; their arguments are
    /// not used.
    /// </summary>
    private void OnSetMainProgressBar(int min, int max)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        });
    }

    private void OnSetDetailProgressBar(int min, int max)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        });
    }

    private void OnIncreaseMainProgressBar()
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        });
    }

    private void OnIncreaseDetailProgressBar()
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        });
    }

    /// <summary>
    /// May be called from worker threads; the load bar is touched only inside the dispatched
    /// action. The count is added to the bar's value, so 0 changes only the text.
    /// </summary>
    public void OnLoadbarUpdate(int count, string detailText)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            loadBar.AddCurrentValue(count);
            loadBar.SetStatusText(detailText);
        });
    }

    /// <summary>
    /// The Unity log goes through the main-thread dispatcher, while Debugger.Log runs right away on
    /// the calling thread.
    /// </summary>
    public void OnLog(string main, string detail)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            UnityEngine.Debug.Log(main + " , " + detail);
        });
        Debugger.Log(main + " - " + detail);
    }

    /// <summary>
    /// Logs the exception message and aborts the patch worker thread; the launcher status is left
    /// unchanged.
    /// </summary>
    private void OnError(string main, string detail, Exception e)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        });
        Debugger.Log(e.Message);
        m_launcherCheckingThread.Abort();
    }

    /// <summary>
    /// Unlike OnError, this also clears the update queue on the main thread and returns the
    /// launcher to idle before aborting the worker.
    /// </summary>
    private void OnFatalError(string main, string detail, Exception e)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            UpdateManager.ClearUpdateQueue();
        });
        Debugger.Log(e.Message);
        m_launcherStatus = LauncherStatus.IDLE;
        m_launcherCheckingThread.Abort();
    }

    private void OnTaskStarted(string message)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        });
        Debugger.Log(message);
    }

    /// <summary>
    /// After each finished task, the launched app's executable gets chmod +x again on the main
    /// thread, since patched files may lose that bit.
    /// </summary>
    private void OnTaskCompleted(string message)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            EnsureExecutePrivileges();
        });
        Debugger.Log(message);
    }

    /// <summary>
    /// The speed is resampled at most once a second. For example, 1,000,000 bytes at the last
    /// sample and 4,000,000 now, 1.5 s later, gives (4,000,000 − 1,000,000) / 1.5 = 2,000,000 bytes
    /// per second.
    /// </summary>
    public void OnDownloadProgress(long currentFileSize, long totalFileSize, int percentageCompleted)
    {
        if (_lastTime.AddSeconds(1) <= DateTime.UtcNow)
        {
            // The cast to int truncates the fraction of bytes per second.
            _downloadSpeed = (int)((currentFileSize - _lastSize) / (DateTime.UtcNow - _lastTime).TotalSeconds);
            _lastSize = currentFileSize;
            _lastTime = DateTime.UtcNow;
        }
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
        });
    }

    public void OnDownloadCompleted()
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            UnityEngine.Debug.Log("Download complete called!");
        });
    }

    /// <summary>
    /// The patch-check result arrives on the worker thread and is sent on to OnSoftwareTestComplete
    /// on the main thread.
    /// </summary>
    private void OnPatchCheckComplete(string product, bool isPatch, string version)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            if(OnSoftwareTestComplete != null)
            {
                OnSoftwareTestComplete.Invoke(product,isPatch,version);
            }
        });
    }

    /// <summary>
    /// Runs on whatever thread reported the failure and starts a repair there.
    /// </summary>
    private void OnFailedPatch()
    {
        Repair();

    }

    /// <summary>
    /// Ends an update: clears the busy flag and the selected software at once, and hides the
    /// animation and raises OnSoftwareComplete on the main thread.
    /// </summary>
    private void OnRepairComplete(string product)
    {
        UnityEngine.Debug.Log("Repair Complete");
        m_launcherStatus = LauncherStatus.IDLE;
        MHLab.PATCH.Settings.SettingsManager.SELECTED_SOFTWARE = "";
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            anvilAnim.SetActive(false);

            if(OnSoftwareComplete != null)
            {
                OnSoftwareComplete.Invoke(product);
            }
        });
    }

    public void OnInstallComplete(string product, int success)
    {
    }

    /// <summary>
    /// Runs on the main thread once a zip pack has been moved into place: closes the load bar,
    /// registers the pack with PackInfoManager, then starts the next queued import or shows a
    /// success prompt.
    /// </summary>
    public void OnPackImportComplete(DrasavoPackMeta meta)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            UnityEngine.Debug.Log("Pack import complete: " + ((meta != null) ? meta.ToString():""));
            loadBar.Abort();
            loadBar = null;
            // The pack's key is creator plus name, joined without a separator.
            var pInfo = new PackInfo(meta.Name, meta.Creator, meta.Creator + meta.Name, true, meta.Image.GetTexture());
            PackInfoManager.instance.CustomPackAdded(pInfo);
            // Pushes made while this import ran are picked up here, so queued packs run one after
            // another without overlapping.
            if(packQueue.Count > 0)
            {
                StartImportPackThread();
            }else
            {
                m_importPackThread = null;
                PromptManager.AlertPrompt("Packs imported successfully!");
            }
        });
    }

    /// <summary>
    /// Same hand-off as OnPackImportComplete for raw asset packs, except that no pack is
    /// registered.
    /// </summary>
    public void OnDrasavoPackImportComplete(string path)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            UnityEngine.Debug.Log("Pack import complete: " + path);
            loadBar.Abort();
            loadBar = null;
            
            if (packQueue.Count > 0)
            {
                StartImportPackThread();
            }
            else
            {
                m_importPackThread = null;
                PromptManager.AlertPrompt("Packs imported successfully!");
            }
        });
    }
    // A pack that did not import keeps its message on the load bar; the packs still queued are dropped, the names an
    // official import asked for are forgotten, and the next import starts afresh.
    private void OnPackImportFailed()
    {
        packName = null;
        packCreator = null;
        backupName = null;
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            packQueue.Clear();
            m_importPackThread = null;
        });
    }
    #region Private methods

    /// <summary>
    /// Only raises OnSoftwareComplete for the selected software; no update check is made.
    /// </summary>
    private void CheckForUpdates()
    {
        if(OnSoftwareComplete != null)
        {
            OnSoftwareComplete.Invoke(SettingsManager.SELECTED_SOFTWARE);
        }
    }

    private void CheckForPatch()
    {
        m_launcher.CheckForPatch();
    }

    /// <summary>
    /// Runs on the worker thread: the update check finishes first, then the repair always follows,
    /// and its completion reaches OnRepairComplete.
    /// </summary>
    private void ApplyPatch()
    {
        m_launcher.CheckForUpdates();
        Repair();
    }

    private void Repair()
    {
        m_installer.Repair();
    }

    private void InstallSoftware()
    {
        m_installer.Install();
    }

    /// <summary>
    /// Counts files at every depth. For example, a folder with 2 files and one subfolder with 3
    /// files gives 5; directories are not counted themselves.
    /// </summary>
    private int GetFileCountRecursive(string directory)
    {
        int count = 0;
        foreach (string d in Directory.GetDirectories(directory))
        {
            count += GetFileCountRecursive(d);
        }
        string[] files = Directory.GetFiles(directory);
        count += files.Length;

        UnityEngine.Debug.Log("Calculating file count: " + directory + " --- " + count);
        return count;
    }

    /// <summary>
    /// Moves the tree under path into the data folder, keeping the layout relative to basePath
    /// under subPath. Subfolders are emptied and deleted before the parent, so the non-recursive
    /// Directory.Delete can succeed.
    /// </summary>
    private void RecursiveMove(string path, string basePath, string subPath)
    {
        // For example, basePath "/old/" and path "/old/a/b" give keyPath "a/b" and a target of
        // data path + subPath + "a/b/"; for the root call keyPath is empty.
        string keyPath = path.Substring(basePath.Length);
        string newDataPath = InstallLocationManager.QuavobexDataPath + subPath +(keyPath + "/");
        UnityEngine.Debug.Log("Recursive move!\n"+path+"\n"+basePath+"\n"+subPath+"\n"+keyPath+"\n"+newDataPath);
        if (!Directory.Exists(newDataPath))
        {
            UnityEngine.Debug.Log("Attempting to create new directory: " + newDataPath);
            Directory.CreateDirectory(newDataPath);
        }
        string[] files = Directory.GetFiles(path);
        foreach (string f in files)
        {
            string fileName = Path.GetFileName(f);
            // An existing file at the target is deleted first, so File.Move does not fail on it;
            // the incoming file replaces it.
            if (File.Exists(newDataPath+fileName))
            {
                File.Delete(newDataPath + fileName);
            }
            File.Move(f, newDataPath + fileName);
            // Each moved file advances the bar by one, which is what MoveDataPath and the pack
            // imports count on.
            OnLoadbarUpdate(1,f);
        }
        foreach (string d in Directory.GetDirectories(path))
        {
            RecursiveMove(d, basePath, subPath);
        }

        OnLoadbarUpdate(0,"Deleting directory: ");
        // A folder that still holds something, such as a failed move, stays in place; the error
        // appears on the load bar and is not rethrown.
        try
        {
            Directory.Delete(path);
        }catch(Exception e)
        {
            OnLoadbarUpdate(0,"Deleting directory failed!" + e.Message + " - " + e.InnerException);
        }
    }

    public event VoidEvent OnDatapathChanged;
    /// <summary>
    /// Called after the data path setting has already changed; it moves everything from oldPath
    /// into the current data path on a worker thread.
    /// </summary>
    public void ChangeDataFolderPath(string oldPath)
    {
        if (loadBar == null)
        {
            // Reuses a load bar left open by another task; otherwise it creates one from the
            // prefab under the object tagged PopupCanvas.
            GameObject tempLoadBar = Instantiate(Resources.Load("Prefabs/UI/LoadbarPrompt"), GameObject.FindGameObjectWithTag("PopupCanvas").transform) as GameObject;
            loadBar = tempLoadBar.GetComponent<LoadBar>();
        }
        loadBar.Initialize(1, LocalisationManager.Translation("Moving content folder"));
        m_moveFilesThread = UnityThreadHelper.CreateThread(() =>
        {
            MoveDataPath(oldPath);
        });
    }

    private void MoveDataPath(string oldPath)
    {
        int count = GetFileCountRecursive(oldPath);
        // Together with the 1 passed to Initialize, this gives one step per file; ten files add 9.
        loadBar.AddToMaxValue(count-1);
        RecursiveMove(oldPath, oldPath, "");
        OnLog("", "Moving complete");
        OnDatapathCopyComplete();
    }

    /// <summary>
    /// Raises OnDatapathChanged on the main thread, then closes the load bar and drops it so the
    /// next task creates a new one.
    /// </summary>
    void OnDatapathCopyComplete()
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            if(OnDatapathChanged != null)
            {
                OnDatapathChanged();
            }
            loadBar.Abort();
            loadBar = null;
        });
    }

    #endregion

    #region UI callbacks
    public void CloseButton_click()
    {
        Application.Quit();
    }

    /// <summary>
    /// Points the settings at the product, makes its executable runnable and starts the .app
    /// through the macOS open command.
    /// </summary>
    public void LaunchButton_click(string software)
    {
        try
        {
            SettingsManager.SELECTED_SOFTWARE = software;
            SettingsManager.DIRECTORY_TO_INSTALL = InstallLocationManager.GetPath(software);
            // The first call sets APP_PATH from the install folder before RegeneratePaths; the
            // second, with false, only refreshes the URLs and launch settings and leaves APP_PATH
            // alone.
            OverrideSettings();
            SettingsManager.RegeneratePaths();
            UnityEngine.Debug.Log(SettingsManager.LAUNCH_APP);
            OverrideSettings(false);
            EnsureExecutePrivileges();
            Process process = new Process();
            // "open -a <app> -n" starts a new instance of the bundle even if one is already
            // running, and passes everything after --args to it.
            process.StartInfo.FileName = "open";
            process.StartInfo.Arguments = "-a '" + SettingsManager.LAUNCH_APP + "' -n --args " + ((SettingsManager.USE_RAW_LAUNCH_ARG) ? SettingsManager.LAUNCH_ARG : SettingsManager.LAUNCH_COMMAND);
            process.StartInfo.UseShellExecute = false;
            process.Start();
            PromptManager.TempPrompt(LocalisationManager.Translation("Launching..."), 5);
            SettingsManager.SELECTED_SOFTWARE = "";
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Launch failed: " + e.Message + " - " + e.InnerException + "\n" + e.StackTrace);
            // The launcher quits only on a failed launch; after a successful one it stays open.
            if (CloseLauncherOnStart)
                Application.Quit();
        }

    }

    /// <summary>
    /// Relaunches whatever LAUNCH_APP currently points to, then quits this launcher, so it depends
    /// on the settings from the last OverrideSettings call.
    /// </summary>
    public void RestartButton_click()
    {
        Process process = new Process();
        process.StartInfo.FileName = "open";
        process.StartInfo.Arguments = "-a '" + SettingsManager.LAUNCH_APP + "' -n --args " + ((SettingsManager.USE_RAW_LAUNCH_ARG) ? SettingsManager.LAUNCH_ARG : SettingsManager.LAUNCH_COMMAND);
        process.StartInfo.UseShellExecute = false;
        process.Start();
        Application.Quit();
    }
    #endregion

    /// <summary>
    /// Copies the selected product's paths, URLs and inspector options into the static
    /// SettingsManager. Every operation calls it after setting SELECTED_SOFTWARE, PATCH_SOFTWARE or
    /// DIRECTORY_TO_INSTALL.
    /// </summary>
    public void OverrideSettings(bool overrideAppPath = true)
    {
        // Common settings
        if (overrideAppPath)
        {
            if (!String.IsNullOrEmpty(SettingsManager.DIRECTORY_TO_INSTALL))
            {
                SettingsManager.APP_PATH = SettingsManager.DIRECTORY_TO_INSTALL;
            }
            else
            {
                // Without an install folder, APP_PATH becomes the folder that holds this player's
                // .app bundle, since Unity's dataPath on macOS is the bundle's Contents folder.
                // Logs go to a logs folder inside the bundle.
                SettingsManager.APP_PATH = Directory.GetParent(Directory.GetParent(Application.dataPath).FullName).FullName + Path.DirectorySeparatorChar;
                SettingsManager.LOGS_ERROR_PATH = string.Concat(Directory.GetParent(Application.dataPath).FullName, Path.DirectorySeparatorChar, "logs", Path.DirectorySeparatorChar, "logging.log");
                SettingsManager.RegeneratePaths();
            }
        }
        // Not protected by the try below: a non-empty PATCH_SOFTWARE with no versions entry throws
        // KeyNotFoundException here.
        SettingsManager.PATCHES_VERSIONS_FILE_DOWNLOAD_URL = String.IsNullOrEmpty(SettingsManager.PATCH_SOFTWARE)?"":VersionsFileDownloadURL[SettingsManager.PATCH_SOFTWARE];
        string sel = SettingsManager.SELECTED_SOFTWARE;
        if(!String.IsNullOrEmpty(SettingsManager.SELECTED_SOFTWARE))
        {
            try
            {
                // The five lookups run in order; a missing key throws partway through, so any
                // earlier ones have already been updated while LAUNCH_APP keeps its old value.
                SettingsManager.VERSIONS_FILE_DOWNLOAD_URL = VersionsFileDownloadURL[SettingsManager.SELECTED_SOFTWARE];
                SettingsManager.PATCHES_DOWNLOAD_URL = PatchesDirectoryURL[SettingsManager.SELECTED_SOFTWARE];
                SettingsManager.BUILDS_DOWNLOAD_URL = BuildsDirectoryURL[SettingsManager.SELECTED_SOFTWARE];
                SettingsManager.REPAIR_DOWNLOAD_URL = RepairDirectoryURL[SettingsManager.SELECTED_SOFTWARE];
                SettingsManager.REPAIR__INDEX_DOWNLOAD_URL = RepairIndexFileLocation[SettingsManager.SELECTED_SOFTWARE];
                // The test toolkit launches and stores its version in the same bundle name as the
                // non-test toolkit.
                if(sel == "MastersToolkitTest")
                {
                    sel = "MastersToolkit";
                }
                SettingsManager.LAUNCH_APP = SettingsManager.APP_PATH + Path.DirectorySeparatorChar + sel + ".app";
                // APP_PATH may already end in a separator; for example, "/Apps/" + "/" + "X.app"
                // becomes "/Apps/X.app".
                SettingsManager.LAUNCH_APP = SettingsManager.LAUNCH_APP.Replace("//", "/");
                UnityEngine.Debug.Log("Launch app set: " + SettingsManager.LAUNCH_APP);
            }catch(Exception)
            {
                UnityEngine.Debug.Log("Error attempting to load key!");
                UnityEngine.Debug.Log("Software: " + SettingsManager.SELECTED_SOFTWARE);
                UnityEngine.Debug.Log("Patch URL: " + (VersionsFileDownloadURL.ContainsKey(SettingsManager.SELECTED_SOFTWARE).ToString()));
                UnityEngine.Debug.Log("Builds URL: " + (VersionsFileDownloadURL.ContainsKey(SettingsManager.SELECTED_SOFTWARE).ToString()));
                UnityEngine.Debug.Log("Repair URL: " + (VersionsFileDownloadURL.ContainsKey(SettingsManager.SELECTED_SOFTWARE).ToString()));
                UnityEngine.Debug.Log("Repair Index Download URL: " + (VersionsFileDownloadURL.ContainsKey(SettingsManager.SELECTED_SOFTWARE).ToString()));
            }
        }
        SettingsManager.PATCH_DOWNLOAD_RETRY_ATTEMPTS = DownloadRetryAttempts;
        SettingsManager.LAUNCHER_NAME = LauncherName;
        SettingsManager.LAUNCH_ARG = Argument;
        SettingsManager.USE_RAW_LAUNCH_ARG = UseRawArgument;
        /* Mac specific settings
            * The version path changes because the folder structure within an app bundle on Mac is different 
            * From the folder structure in a Windows build.
        */
        SettingsManager.ENABLE_FTP = EnableCredentials;
        SettingsManager.FTP_USERNAME = Username;
        SettingsManager.FTP_PASSWORD = Password;
        // The default version file sits in APP_PATH; it is moved into the bundle only if the
        // bundle folder exists.
        MHLab.PATCH.Settings.SettingsManager.PATCH_VERSION_PATH = SettingsManager.APP_PATH + Path.DirectorySeparatorChar + "version";
        if (Directory.Exists(SettingsManager.APP_PATH + Path.DirectorySeparatorChar + sel + ".app"))
        {
            // Launcher bundles keep their version file under Contents, while other products keep
            // it at the bundle root.
            if (sel == "Launcher" || sel == "LauncherPatcher" || sel == "QuavobexLauncher")
            {
                MHLab.PATCH.Settings.SettingsManager.PATCH_VERSION_PATH = SettingsManager.APP_PATH + Path.DirectorySeparatorChar + sel + ".app" + Path.DirectorySeparatorChar + "Contents/version";
            }
            else
            {
                MHLab.PATCH.Settings.SettingsManager.PATCH_VERSION_PATH = SettingsManager.APP_PATH + Path.DirectorySeparatorChar + sel + ".app" + Path.DirectorySeparatorChar + "version";
            }
        }
        MHLab.PATCH.Settings.SettingsManager.VERSION_FILE_LOCAL_PATH = MHLab.PATCH.Settings.SettingsManager.PATCH_VERSION_PATH;
    }

    /// <summary>
    /// Makes the executable inside the LAUNCH_APP bundle runnable; it does not wait for chmod to
    /// finish.
    /// </summary>
    protected void EnsureExecutePrivileges()
    {
        Process process = new Process();
        var appName = Path.GetFileName(MHLab.PATCH.Settings.SettingsManager.LAUNCH_APP);
        process.StartInfo.FileName = "chmod";
        // For example, "/Apps/Game.app" gives chmod +x "/Apps/Game.app/Contents/MacOS/Game".
        process.StartInfo.Arguments = "+x" + " \"" + MHLab.PATCH.Settings.SettingsManager.LAUNCH_APP + @"/Contents/MacOS/" + appName.Replace(".app", "") + "\"";
        process.Start();
    }

    /// <summary>
    /// Same chmod for the launcher's own bundle executable, which is expected in the folder that
    /// holds this player's .app bundle.
    /// </summary>
    protected void EnsureLauncherExecutePrivileges()
    {
        Process process = new Process();
        var appName = Path.GetFileName("QuavobexLauncher.app");
        process.StartInfo.FileName = "chmod";
        process.StartInfo.Arguments = "+x" + " \"" + (Directory.GetParent(Application.dataPath).Parent) + Path.DirectorySeparatorChar + @"QuavobexLauncher.app/Contents/MacOS/" + appName.Replace(".app", "") + "\"";

        process.Start();
    }

    //Pack Stuff
    Stack<string> packQueue = null;
    /// <summary>
    /// Shared pack-import state. packQueue is a stack, so the most recently pushed path imports
    /// first. packName, packCreator, backupName and official, when set, are applied to the next
    /// import and cleared afterwards.
    /// </summary>
    bool official = false;
    string packName = null;
    string packCreator = null;
    string backupName = null;
    /// <summary>
    /// Queues a pack file path. A non-official pack starts importing at once only if nothing is
    /// running and it is alone in the queue; otherwise a completion callback picks it up.
    /// </summary>
    public void ImportPack(string path, bool isOfficial = false)
    {
        if (packQueue == null)
        {
            packQueue = new Stack<string>();
        }
        official = isOfficial;
        packQueue.Push(path);

        if (!isOfficial)
        {
            if (m_importPackThread == null && packQueue.Count == 1)
            {
                StartImportPackThread();
            }
        }else
        {
            // An official import first collects name, creator and the official flag through a
            // chain of prompts; the last prompt starts the thread.
            ThreadDispatcher.AddTask(() =>
            {
                PromptManager.InputPrompt("Pack name: ",OfficialPackName,"");
            });
        }
    }

    private void OfficialPackName(string name)
    {
        packName = name;
        PromptManager.InputPrompt("Pack creator:", OfficialPackCreator, "");
    }

    private void OfficialPackCreator(string creator)
    {
        packCreator = creator;
        // The flag is set here and then replaced by the yes/no answer in OfficialPackAnswer.
        official = true;
        PromptManager.YesNoPrompt("Is this an official pack?", OfficialPackAnswer);
    }

    private void OfficialPackAnswer(bool answer)
    {
        official = answer;
        // With both name and creator empty, a backup name is asked for, which later becomes the
        // pack's folder name.
        if(String.IsNullOrEmpty(packName) && String.IsNullOrEmpty(packCreator))
        {
            PromptManager.InputPrompt("Enter a backup name for this empty content", BackupNameForEmptyPackData, "Pack name");
        }else
        {
            if (m_importPackThread == null)
            {
                StartImportPackThread();
            }
        }
    }

    private void BackupNameForEmptyPackData(string answer)
    {
        backupName = answer;
        if (m_importPackThread == null)
        {
            StartImportPackThread();
        }
    }

    /// <summary>
    /// Runs on the main thread: it prepares the load bar and then starts a worker that pops the
    /// next path. Peek comes before Pop, so the label shows the path that the worker takes.
    /// </summary>
    private void StartImportPackThread()
    {
        ThreadDispatcher.AddTask(() =>
        {
            if (loadBar == null)
            {
                GameObject tempLoadBar = Instantiate(Resources.Load("Prefabs/UI/LoadbarPrompt"), GameObject.FindGameObjectWithTag("PopupCanvas").transform) as GameObject;
                loadBar = tempLoadBar.GetComponent<LoadBar>();
            }
            loadBar.Initialize(1, LocalisationManager.Translation("Importing pack") + "\n" + packQueue.Peek());
            m_importPackThread = UnityThreadHelper.CreateThread(() =>
            {
                try
                {
                    // Pop happens inside the worker thread, so a path pushed after Peek would be
                    // popped in place of the one shown.
                    ImportPackThread(packQueue.Pop());
                }
                catch
                {
                    // Any exception clears the queue and the prompted names before being rethrown
                    // on the worker thread.
                    OnPackImportFailed();
                    throw;
                }
            });
        });
    }

    /// <summary>
    /// Holds the file RecursiveSetNewPackProperties is working on, and is cleared at the start of
    /// each zip import.
    /// </summary>
    string lastFile = null;
    /// <summary>
    /// Imports one pack file by extension. "rwpackold" goes to DrasavoLibrary and "arkenpack" is
    /// copied as plain assets. Anything else is treated as a zip whose top level holds an .rwmeta
    /// pack file; it is renamed, moved under the packs folder and has every content file rewritten.
    /// </summary>
    private void ImportPackThread(string path)
    {
        if (path.EndsWith("rwpackold"))
        {
            DrasavoLibrary.UnpackPack(path);
            return;
        }else if (path.EndsWith("arkenpack"))
        {
            ImportDrasavoPackThread(path);
            return;
        }

        lastFile = null;
        OnLoadbarUpdate(0, "Creating temp directory");
        string newDataPath = InstallLocationManager.QuavobexDataPath + "/Temp/";
        if (!Directory.Exists(newDataPath))
        {
            Directory.CreateDirectory(newDataPath);
        }
        OnLoadbarUpdate(0, "Unzipping pack");
        Debug.Log("Starting unzip");
        ZIPCompressor.ExtractZipFile(path, "", newDataPath + Path.GetFileNameWithoutExtension(path)+"/");
        Debug.Log("Unzip complete");
        OnLoadbarUpdate(0, "Pack unzipped");
        // This counts every file in Temp, including leftovers from earlier imports, times two,
        // before newDataPath is narrowed to this pack's folder.
        loadBar.AddToMaxValue(GetFileCountRecursive(newDataPath)*2);
        newDataPath = newDataPath + Path.GetFileNameWithoutExtension(path) + "/";
        Debug.Log("Loadbar value set");
        Debug.Log("Getting files from directory: " + newDataPath);
        // Only the top level is checked, so a zip whose files all sit in a subfolder fails here.
        if(Directory.GetFiles(newDataPath).Length == 0)
        {
            OnLoadbarUpdate(0,"Pack was not packaged correctly!");
            OnPackImportFailed();
            return;
        }
        // Other deserialized types are ignored; only a pack meta moves the folder.
        foreach (string f in Directory.GetFiles(newDataPath,"*.rwmeta"))
        {
            Debug.Log("Processing file: " + f);
            BinaryFormatter bfi = new BinaryFormatter();
            bfi.Binder = new PackFileBinder();
            FileStream tempFile = new FileStream(f, FileMode.Open);
            object meta = bfi.Deserialize(tempFile);
            tempFile.Close();
            if (meta is DrasavoPackMeta)
            {
                DrasavoPackMeta pMeta = meta as DrasavoPackMeta;
                // Without prompted names, the pack keeps its own name and creator, which are then
                // used for all content, and it is marked not official.
                if(packName == null)
                {
                    packName = pMeta.Name;
                    packCreator = pMeta.Creator;
                    pMeta.SetOfficial(false);
                }
                else
                {
                    pMeta.SetName(packName);
                    pMeta.SetCreator(packCreator);
                    pMeta.SetOfficial(official);
                }
                // The meta is written back in place, so the moved pack carries the new name,
                // creator and official flag.
                File.Delete(f);
                tempFile = new FileStream(f, FileMode.Create);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(tempFile, pMeta);
                tempFile.Close();
                string newPath;
                // A backup name replaces the creator+name folder; it is only collected when both
                // prompted name and creator are empty.
                if (!String.IsNullOrEmpty(backupName))
                {
                    newPath = InstallLocationManager.PackPath(backupName);
                }
                else
                {
                    // The reserved creator gets no prefix. For example, creator "C1" and name "P1"
                    // give the folder PackPath("C1P1").
                    newPath = InstallLocationManager.PackPath(((pMeta.Creator == "Quavobex") ? "" : pMeta.Creator) + pMeta.Name);
                }
                Debug.Log("New directory: " + newPath);
                // A pack with the same folder name is deleted and replaced.
                if (Directory.Exists(newPath))
                {
                    FileManager.DeleteDirectory(newPath);
                }
                Debug.Log("Moving: " + newDataPath + " --- TO: " + newPath);
                // This moves the whole extracted folder, so nothing is left in Temp for this pack.
                Directory.Move(newDataPath, newPath);

                // Content is rewritten after the move, so file paths are those under the final
                // pack folder.
                RecursiveSetNewPackProperties(newPath);
                packName = null;
                packCreator = null;
                backupName = null;

                OnPackImportComplete(pMeta);
            }
        }
        // The folder is moved away only when a pack meta was found.
        if (Directory.Exists(newDataPath))
        {
            OnLoadbarUpdate(0,"Pack was not packaged correctly!");
            OnPackImportFailed();
        }
    }
    /// <summary>
    /// Copies the archive's content into the data path's MyAssets folder, keeping its layout; no
    /// metadata is rewritten and nothing is registered as a pack.
    /// </summary>
    private void ImportDrasavoPackThread(string path)
    {
        string newDataPath = InstallLocationManager.QuavobexDataPath + "/Temp/";
        if (!Directory.Exists(newDataPath))
        {
            Directory.CreateDirectory(newDataPath);
        }
        OnLoadbarUpdate(0, "Unzipping pack");
        Debug.Log("Starting unzip");
        ZIPCompressor.ExtractZipFile(path, "", newDataPath + Path.GetFileNameWithoutExtension(path) + "/");
        Debug.Log("Unzip complete");
        OnLoadbarUpdate(0, "Pack unzipped");

        // Using the extracted folder as both path and basePath places its content directly under
        // MyAssets/; the emptied folders are then deleted.
        RecursiveMove(newDataPath + Path.GetFileNameWithoutExtension(path) + "/", newDataPath + Path.GetFileNameWithoutExtension(path) + "/", "MyAssets/");

        OnLoadbarUpdate(0, "Content imported!");

        OnDrasavoPackImportComplete(path);
    }

    /// <summary>
    /// Walks the pack folder depth-first and rewrites every file that has an extension, to match
    /// the imported pack's name and creator.
    /// </summary>
    private void RecursiveSetNewPackProperties(string folder)
    {
        foreach (string f in Directory.GetFiles(folder))
        {
            lastFile = f;
            // Files without an extension are skipped.
            if (!String.IsNullOrEmpty(Path.GetExtension(f)))
            {
                object meta = null;
                try
                {
                    Debug.Log("Attempting to open file: " + f);
                    FileStream tempFile = new FileStream(f, FileMode.Open);
                    BinaryFormatter bfi = new BinaryFormatter();
                    bfi.Binder = new PackFileBinder();
                    tempFile.Position = 0;
                    meta = bfi.Deserialize(tempFile);
                    tempFile.Close();
                }catch(Exception e)
                {
                    Debug.Log("Error with file: " + f);
                    Debug.Log("Error: " + e.Message + " -- " + e.GetType());
                    Debug.Log("Stack trace: " + e.StackTrace);
                    // A file whose read hits end of stream, such as an empty file, is deleted;
                    // other unreadable files are kept and skipped.
                    if (e.Message.Contains("End of stream"))
                    {
                        File.Delete(f);
                    }
                    continue;
                }
                SetNewProperties(meta, f);
            }
        }
        foreach (string f in Directory.GetDirectories(folder))
        {
            RecursiveSetNewPackProperties(f);
        }
    }

    /// <summary>
    /// Stamps the imported pack's creator, name and official flag onto one deserialized object by
    /// type, then serializes it back to path. The else-if order decides which branch a type takes:
    /// an object matched earlier never reaches later branches.
    /// </summary>
    private void SetNewProperties(object meta, string path)
    {
        // The pack meta itself was already rewritten by ImportPackThread, so it returns before the
        // file is rewritten or counted.
        if (meta is DrasavoPackMeta)
        {
            return;
        }
        Debug.Log("Attempting to set properties: " + path + " -- " + meta.GetType());
        // An early return in this branch also skips the rewrite and the load-bar step for the
        // file.
        if (meta is DrasavoTileMeta)
        {
            DrasavoTileMeta tMeta = meta as DrasavoTileMeta;
            //THIS IS DONE TO PREVENT PACK NAMESPACE ERRORS
            if (tMeta.Pack == "Arkencore" && packName != "Arkencore") return;

            Debug.Log("Setting tile meta properties: " + tMeta.Name + " -- " + tMeta.TileCategory.ToString());
            tMeta.SetCreator(packCreator);
            tMeta.SetPack(packName);
            tMeta.SetOfficial(official);

            // A tile with no variations gets one default preset built from the meta, so the loop
            // below always has at least one preset to stamp.
            if (tMeta.Variations.Count == 0)
            {
                tMeta.Variations.Add(new DrasavoTilePresetBase(tMeta));
            }

            foreach (DrasavoTilePresetBase variation in tMeta.Variations)
            {
                SetTilePresetValues(variation);
            }
            // A missing thumbnail is filled from the sibling .rwfile, which must deserialize to
            // either tile type; other types leave it empty.
            if (tMeta.Thumbnail == null && File.Exists(Path.ChangeExtension(path, ".rwfile")))
            {
                FileStream fs = new FileStream(Path.ChangeExtension(path, ".rwfile"), FileMode.Open);
                BinaryFormatter bfi = new BinaryFormatter();
                bfi.Binder = new PackFileBinder();
                fs.Position = 0;
                object tileFile = bfi.Deserialize(fs);
                fs.Close();
                if (tileFile is DrasavoTile)
                {
                    tMeta.SetThumbnail(((DrasavoTile)tileFile).Thumbnail,((DrasavoTile)tileFile).ThumbnailScale);

                }else if(tileFile is DrasavoTileUpgrade)
                {
                    tMeta.SetThumbnail(((DrasavoTileUpgrade)tileFile).Thumbnail, ((DrasavoTileUpgrade)tileFile).ThumbnailScale);

                }
            }

            if (tMeta.HideFromView)
            {
                Debug.Log("Content hidden: " + path);
            }
        }else if (meta is DrasavoTile)
        {
            (meta as DrasavoTile).SetCreator(packCreator);
            (meta as DrasavoTile).SetPack(packName);
        }else if(meta is DrasavoTileUpgrade)
        {
            // Most branches from here follow one rule: content recorded under the reserved pack
            // name keeps its creator and pack unless the import itself uses that name.
            DrasavoTileUpgrade upg = meta as DrasavoTileUpgrade;
            if (upg.Pack != "Arkencore" || packName == "Arkencore")
            {
                upg.SetCreator(packCreator);
                upg.SetPack(packName);
            }
        }
        else if(meta is CartographerPresetGroup)
        {
            (meta as CartographerPresetGroup).SetOfficial(official);
            (meta as CartographerPresetGroup).SetPackDetails(packName,packCreator);
        }else if (meta is DrasavoTilePresetBase || meta.GetType().IsSubclassOf(typeof(DrasavoTilePresetBase)))
        {
            // For multi-level presets the sibling .rwfile is opened first; if it is missing the
            // exception leaves this method and fails the whole import.
            if((meta as DrasavoTilePresetBase).TileType == DrasavoTile.TileType.MultiLevel)
            {
                MultiLevelContentCheck(meta, path);
            }
            SetTilePresetValues(meta);
        }
        else if (meta is Song)
        {
            Song song = meta as Song;
            if (song.Pack != "Arkencore" || packName == "Arkencore") 
            {
                song.SetCreator(packCreator);
                song.SetPack(packName);
            }
        }else if (meta is DrasavoSongMeta)
        {
            DrasavoSongMeta songMeta = meta as DrasavoSongMeta;
            if (songMeta.Pack != "Arkencore" || packName == "Arkencore")
            {
                songMeta.SetCreator(packCreator);
                songMeta.SetPack(packName);
            }
            // The official flag is set outside the guard, so it changes even when creator and pack
            // are kept.
            songMeta.SetOfficial(official);
        }else if(meta is AmbientEffect)
        {
            AmbientEffect ambient = meta as AmbientEffect;
            if (ambient.Pack != "Arkencore" || packName == "Arkencore")
            {
                ambient.SetCreator(packCreator);
                ambient.SetPack(packName);
            }
        }else if(meta is DrasavoAmbientMeta)
        {
            DrasavoAmbientMeta ambientMeta = meta as DrasavoAmbientMeta;
            if (ambientMeta.Pack != "Arkencore" || packName == "Arkencore")
            {
                ambientMeta.SetCreator(packCreator);
                ambientMeta.SetPack(packName);
            }
            ambientMeta.SetOfficial(official);
        }
        else if (meta is SoundEffect)
        {
            SoundEffect sfx = meta as SoundEffect;
            if (sfx.Pack != "Arkencore" || packName == "Arkencore")
            {
                sfx.SetCreator(packCreator);
                sfx.SetPack(packName);
            }
        }
        else if (meta is DrasavoSFXMeta)
        {
            DrasavoSFXMeta sfxMeta = meta as DrasavoSFXMeta;
            if (sfxMeta.Pack != "Arkencore" || packName == "Arkencore")
            {
                sfxMeta.SetCreator(packCreator);
                sfxMeta.SetPack(packName);
            }
            sfxMeta.SetOfficial(official);
        }else if (meta is SoundscapePreset)
        {
            SoundscapePreset soundscape = meta as SoundscapePreset;
            if (soundscape.Pack != "Arkencore" || packName == "Arkencore")
            {
                soundscape.SetCreator(packCreator);
                soundscape.SetPack(packName);
            }
        }
        else if (meta is DrasavoPlaylist)
        {
            DrasavoPlaylist playlist = meta as DrasavoPlaylist;
            if (playlist.Pack != "Arkencore" || packName == "Arkencore")
            {
                playlist.SetCreator(packCreator);
                playlist.SetPack(packName);
            }
            // Paths are updated even when creator and pack were kept, unlike the ambience preset
            // and palette branches below.
            playlist.UpdatePaths();
        }
        else if (meta is AmbiencePreset)
        {
            AmbiencePreset ambiencePreset = meta as AmbiencePreset;
            if (ambiencePreset.Pack != "Arkencore" || packName == "Arkencore")
            {
                ambiencePreset.SetCreator(packCreator);
                ambiencePreset.SetPack(packName);
                ambiencePreset.UpdatePaths();
            }
        }
        else if (meta is SFXPalette)
        {
            SFXPalette palette = meta as SFXPalette;
            if (palette.Pack != "Arkencore" || packName == "Arkencore")
            {
                palette.SetCreator(packCreator);
                palette.SetPack(packName);
                palette.UpdateAmbiencePaths();
            }
        }else if (meta is DrasavoAudioMeta)
        {
            DrasavoAudioMeta audioMeta = meta as DrasavoAudioMeta;
            if (audioMeta.Pack != "Arkencore" || packName == "Arkencore")
            {
                audioMeta.SetCreator(packCreator);
                audioMeta.SetPack(packName);
            }
        }else if(meta is DrasavoAudio)
        {
            DrasavoAudio audio = meta as DrasavoAudio;
            if (audio.Pack != "Arkencore" || packName == "Arkencore")
            {
                audio.SetCreator(packCreator);
                audio.SetPack(packName);
            }
        }else if(meta is DrasavoNoteUpgradeMeta)
        {
            DrasavoNoteUpgradeMeta noteMeta = meta as DrasavoNoteUpgradeMeta;
            if (noteMeta.Pack != "Arkencore" || packName == "Arkencore")
            {
                noteMeta.SetCreator(packCreator);
                noteMeta.SetPack(packName);
                // Relative paths are rebuilt from the same creator+name prefix as the pack folder,
                // with no prefix for the reserved creator.
                noteMeta.UpdateRelativePaths(((packCreator == "Quavobex") ? "" : packCreator) + packName);
            }
            Debug.Log("Note Meta updated: " + noteMeta.Name + " -- " + noteMeta.Pack + " -- " + noteMeta.Creator);
        }
        else if (meta is DrasavoMapMeta)
        {
            DrasavoMapMeta mapMeta = meta as DrasavoMapMeta;
            if(mapMeta.Pack != "Arkencore" || packName == "Arkencore")
            {
                mapMeta.SetCreator(packCreator);
                mapMeta.SetPack(packName);
            }
        }else if(meta is DrasavoMapUpgrade)
        {
            DrasavoMapUpgrade map = meta as DrasavoMapUpgrade;
            if (map.Pack != "Arkencore" || packName == "Arkencore")
            {
                Debug.Log("Setting map creator: " + packCreator);
                map.SetPackCreator(packCreator);
                map.SetPack(packName);
                map.UpdateRelativePaths(((packCreator == "Quavobex") ? "" : packCreator) + packName);
            }
        }else if(meta is DrasavoNoteUpgrade)
        {
            DrasavoNoteUpgrade note = meta as DrasavoNoteUpgrade;
            if (note.Pack != "Arkencore" || packName == "Arkencore")
            {
                note.SetCreator(packCreator);
                note.SetPack(packName);
                note.UpdateRelativePaths(((packCreator == "Quavobex") ? "" : packCreator) + packName);
            }
            Debug.Log("Note updated: " + note.Name + " -- " + note.Pack + " -- " + note.Creator);
        }
        else if (meta is DrasavoBaseMeta)
        {
            // The catch-all branch for any remaining base meta type.
            DrasavoBaseMeta baseMeta = meta as DrasavoBaseMeta;
            if (baseMeta.Pack != "Arkencore" || packName == "Arkencore")
            {
                baseMeta.SetCreator(packCreator);
                baseMeta.SetPack(packName);
            }
        }

        // Links are pointed at "Packs/" plus the same creator+name folder that ImportPackThread
        // created.
        if( meta is LinkableContent)
        {
            (meta as LinkableContent).UpdateRelativeLinkPath("Packs/"+((packCreator == "Quavobex") ? "" : packCreator) + packName);
        }

        // The file is deleted and written again with the updated object; this serializer has no
        // binder, unlike the readers.
        File.Delete(path);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream tempFile = new FileStream(path, FileMode.Create);
        tempFile.Position = 0;
        bf.Serialize(tempFile, meta);
        tempFile.Close();
        if (meta is DrasavoTileMeta && (meta as DrasavoTileMeta).TileCategory == DrasavoTileUpgrade.TileCategory.Group)
        {
            Debug.Log("Group preset data set: " + (meta as DrasavoTileMeta));
            Debug.Log("Group preset filepath: " + path);
        }
        // One load-bar step per rewritten file.
        OnLoadbarUpdate(1, "Finished importing: " + path);
    }

    /// <summary>
    /// Stamps the pack's creator and name onto a tile preset and moves its tile path from MyAssets
    /// into the pack folder. Every preset type except repeatable also repeats the set outside the
    /// guard, so those always take the import's values.
    /// </summary>
    private void SetTilePresetValues(object meta)
    {
        if (meta is DrasavoTilePresetRepeatable)
        {
            DrasavoTilePresetRepeatable repTile = meta as DrasavoTilePresetRepeatable;
            if (repTile.TilePack != "Arkencore" || packName == "Arkencore")
            {
                repTile.SetCreator(packCreator);
                repTile.SetPack(packName);
            }
        }
        else if (meta is DrasavoTilePresetTileable)
        {
            DrasavoTilePresetTileable tileable = meta as DrasavoTilePresetTileable;
            if (tileable.TilePack != "Arkencore" || packName == "Arkencore")
            {
                tileable.SetCreator(packCreator);
                tileable.SetPack(packName);
            }
            tileable.SetCreator(packCreator);
            tileable.SetPack(packName);
        }
        else if (meta is DrasavoTilePresetVideo)
        {
            DrasavoTilePresetVideo video = meta as DrasavoTilePresetVideo;
            if (video.TilePack != "Arkencore" || packName == "Arkencore")
            {
                video.SetCreator(packCreator);
                video.SetPack(packName);
            }
            video.SetCreator(packCreator);
            video.SetPack(packName);
        }
        else if (meta is DrasavoTilePresetGroup)
        {
            DrasavoTilePresetGroup group = (meta as DrasavoTilePresetGroup);
            if (group.TilePack != "Arkencore" || packName == "Arkencore")
            {
                group.SetCreator(packCreator);
                group.SetPack(packName);
            }
            group.SetCreator(packCreator);
            group.SetPack(packName);
            Debug.Log("Arkentilepresetgroup data set: " + group.PresetName + " -- " + group.TileCreator + " -- " + group.TilePack + " -- " + group.TilePath);
            group.SetGroupedContentPack(packName, packCreator);
        }
        else if (meta is DrasavoTilePresetAmbiencePreset)
        {
            DrasavoTilePresetAmbiencePreset ambiencePreset = meta as DrasavoTilePresetAmbiencePreset;
            if (ambiencePreset.TilePack != "Arkencore" || packName == "Arkencore")
            {
                ambiencePreset.SetCreator(packCreator);
                ambiencePreset.SetPack(packName);
            }
            ambiencePreset.SetCreator(packCreator);
            ambiencePreset.SetPack(packName);
        }
        else if (meta is DrasavoTilePresetContentLink)
        {
            DrasavoTilePresetContentLink contentLink = meta as DrasavoTilePresetContentLink;
            if (contentLink.TilePack != "Arkencore" || packName == "Arkencore")
            {
                contentLink.SetCreator(packCreator);
                contentLink.SetPack(packName);
            }
            contentLink.SetCreator(packCreator);
            contentLink.SetPack(packName);
        }
        else if (meta is DrasavoTilePresetBase)
        {
            DrasavoTilePresetBase basePreset = meta as DrasavoTilePresetBase;
            if (basePreset.TilePack != "Arkencore" || packName == "Arkencore")
            {
                basePreset.SetCreator(packCreator);
                basePreset.SetPack(packName);
            }
            basePreset.SetCreator(packCreator);
            basePreset.SetPack(packName);
        }
        // The final path rewrite applies to any preset type.
        DrasavoTilePresetBase preset = meta as DrasavoTilePresetBase;
        if (String.IsNullOrEmpty(preset.TilePath))
        {
            preset.SetTilePath("");
            return;
        }
        // For example, creator "C1" and pack "P1" turn "MyAssets/tiles/a.png" into
        // "Packs/C1P1/tiles/a.png"; a null or empty path is stored as empty.
        preset.SetTilePath(preset.TilePath.Replace("MyAssets/", "Packs/" + ((packCreator == "Quavobex") ? "" : packCreator) + packName + "/"));
    }

    /// <summary>
    /// Loads the sibling .rwfile of a multi-level preset and reads how many images its content list
    /// holds; the file must exist, since FileMode.Open throws when it doesn't.
    /// </summary>
    private void MultiLevelContentCheck(object meta, string path)
    {
        FileStream fs = new FileStream(Path.ChangeExtension(path, ".rwfile"), FileMode.Open);
        BinaryFormatter bfi = new BinaryFormatter();
        bfi.Binder = new PackFileBinder();
        fs.Position = 0;
        object tileFile = bfi.Deserialize(fs);
        fs.Close();
        if (tileFile is DrasavoTile)
        {
            int count = (((DrasavoTile)tileFile).Content as List<DrasavoImage>).Count;
        }
        else if (tileFile is DrasavoTileUpgrade)
        {

            int count = (((DrasavoTileUpgrade)tileFile).Content as List<DrasavoImage>).Count;
        }
    }
}
