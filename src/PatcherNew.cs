/*
 * Brings an installed product up to date by chaining patches: it downloads a version list, picks
 * the patch that starts at the installed version and reaches the highest target, downloads that
 * patch's index and archive, then applies it on a worker thread. CheckForUpdates starts the chain,
 * and each download callback starts the next step. After a successful patch it waits half a second
 * and calls UpdateVersions again, so patches keep being applied until none starts from the current
 * version. Each file the patch changes is first moved or copied into PATCH_SAFE_BACKUP, which
 * RollbackPatch uses to restore the install on failure. The worker thread queues UI updates
 * through ThreadDispatcher.AddTask, and the chain ends in UpdateManager.UpdateComplete, with true
 * when no patch applies and false after a failure.
 */
using MHLab.PATCH;
using MHLab.PATCH.Compression;
using MHLab.PATCH.Settings;
using MHLab.PATCH.Utilities;
using Octodiff.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Version = MHLab.PATCH.Version;

public class PatcherNew : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awoken PatcherNew, so other components can reach the
    /// patcher through it.
    /// </summary>
    public static PatcherNew instance;

    /// <summary>
    /// Patches parsed from the downloaded version list; recreated empty on each CheckForUpdates.
    /// </summary>
    List<Patch> _patches;
    Version _currentVersion;
    /// <summary>
    /// Maps relative file paths read from the decrypted index to the SHA1 each patched file must
    /// have afterwards.
    /// </summary>
    Dictionary<string, string> _downloadedArchiveFilesHashes;

    /// <summary>
    /// The patch being applied; it is read by the download callbacks and by the worker thread, so
    /// it must stay unchanged while a patch runs.
    /// </summary>
    Patch currentPatchUpdate;
    private string indexFilePath;
    private string archiveFilePath;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Points SettingsManager at the product's install folder and rebuilds its paths, resets patch
    /// state and wipes leftover temp and backup folders. It then fetches the version list, but only
    /// if the launcher reports an installed version.
    /// </summary>
    public void CheckForUpdates(string product)
    {
        Debug.Log("Finding patches for: " + product);

        SettingsManager.SELECTED_SOFTWARE = product;
        SettingsManager.DIRECTORY_TO_INSTALL = InstallLocationManager.GetPath(SettingsManager.SELECTED_SOFTWARE);
        Launcher.instance.OverrideSettings(true);

        // Called after the product and install folder are set, so any paths rebuilt from them use
        // the new values.
        SettingsManager.RegeneratePaths();


        _currentVersion = null;

        _patches = new List<Patch>();

        // Removes leftovers of an earlier run, including any backup, before a new chain starts;
        // the 0 only tags the log line.
        ClearPatchWorkspace(0);

        var version = Launcher.instance.GetCurrentVersion(SettingsManager.SELECTED_SOFTWARE);

        Debug.Log("Current version: " + _currentVersion?.ToString());

        // With no reported version nothing is fetched, and UpdateComplete is not called from this
        // method.
        if (version != null)
        {
            _currentVersion = new Version(version);
            GetAllPatchVersions();
        }
    }

    void GetAllPatchVersions()
    {
        // Saves the version list to the temp path; PatchVersionDownloaded receives the saved
        // file's path.
        DownloaderNew.instance.Download(SettingsManager.VERSIONS_FILE_DOWNLOAD_URL, InstallLocationManager.TempPath, PatchVersionDownloaded, false);
    }

    /// <summary>
    /// Parses one patch per non-empty line of the version list and deletes the file after reading
    /// it. An empty list ends the chain as successful.
    /// </summary>
    void PatchVersionDownloaded(string filePath)
    {
        Debug.Log("Patch version download path: " + filePath);

        var serializedPatches = File.ReadAllText(filePath);
        FilesManager.DeleteFile(filePath);

        if (string.IsNullOrEmpty(serializedPatches) == false)
        {
            Debug.Log("Patch versions: " + serializedPatches);
            // Splits only on \n, so a trailing newline yields an empty last entry, which the check
            // below skips.
            foreach (var serializedPatch in serializedPatches.Split('\n'))
            {
                if (serializedPatch != "")
                {
                    _patches.Add(new Patch(serializedPatch));
                }
            }

            UpdateVersions();
        }
        else
        {
            Debug.Log("No available patches");
            UpdateManager.UpdateComplete(SettingsManager.SELECTED_SOFTWARE, true);
        }
    }

    /// <summary>
    /// Re-reads the installed version from the launcher on every call, so each round starts from
    /// whatever version is reported then. Returns the patch starting from that version with the
    /// highest To, or null when none does.
    /// </summary>
    private Patch OrderPatches()
    {
        _currentVersion = new Version(Launcher.instance.GetCurrentVersion(SettingsManager.SELECTED_SOFTWARE));
        Debug.Log("Current version of " + SettingsManager.SELECTED_SOFTWARE + ": " + _currentVersion?.ToString());

        Debug.Log("All current patches in list:");

        foreach (Patch patch in _patches)
        {
            Debug.Log("Patch: " + patch.From?.ToString() + " -- " + patch.To?.ToString());
        }

        var orderedPatches = _patches.Where(p => p.From.Equals(_currentVersion)).ToList();

        // Sorts descending by To: given patches 1.0→1.1 and 1.0→1.3, the 1.3 one comes first and
        // the intermediate step is skipped.
        orderedPatches.Sort((Patch p1, Patch p2) => p2.To.CompareTo(p1.To));

        if (orderedPatches.Count > 0)
        {
            return orderedPatches[0];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Runs one round of the chain: applies the best patch from the current version, or reports
    /// completion when none is left. It runs once after the list is parsed and again after every
    /// successful patch.
    /// </summary>
    void UpdateVersions()
    {
        currentPatchUpdate = OrderPatches();

        if(currentPatchUpdate != null)
        {
            PerformUpdate(currentPatchUpdate);
        }
        else
        {
            UpdateManager.UpdateComplete(SettingsManager.SELECTED_SOFTWARE, true);
        }
    }

    private void DownloadPatchFiles(Patch p)
    {
        // Fetches the index first; the archive download starts only from IndexFileDownloaded, so
        // both land in PATCHES_TMP_FOLDER before ProcessPatch runs.
        DownloaderNew.instance.Download(SettingsManager.PATCHES_DOWNLOAD_URL + currentPatchUpdate.IndexerName, SettingsManager.PATCHES_TMP_FOLDER, IndexFileDownloaded, true);
    }

    void IndexFileDownloaded(string filePath)
    {
        indexFilePath = filePath;

        DownloaderNew.instance.Download(SettingsManager.PATCHES_DOWNLOAD_URL + currentPatchUpdate.ArchiveName, SettingsManager.PATCHES_TMP_FOLDER, ArchiveFileDownloaded, true);
    }

    void ArchiveFileDownloaded(string filePath)
    {
        archiveFilePath = filePath;

        // File work runs on its own thread so it does not block Unity's main thread; UI updates
        // from it are queued through ThreadDispatcher.AddTask.
        new Thread(ProcessPatch).Start();
    }

    /// <summary>
    /// Unpacks the archive into a folder named after the patch, loads the expected hashes from the
    /// index, then applies each unpacked file. Any exception or rejected file leaves
    /// successfulPatch false, which triggers the rollback. Either way, the temp and backup folders
    /// are then removed and the result is queued to the main thread.
    /// </summary>
    private void ProcessPatch()
    {
        bool successfulPatch = false;

        try
        {
            Directory.CreateDirectory(SettingsManager.PATCHES_TMP_FOLDER + currentPatchUpdate.PatchName);

            // Looks up the archive by its name in PATCHES_TMP_FOLDER, so the download must keep
            // ArchiveName as its file name.
            Compressor.Decompress(SettingsManager.PATCHES_TMP_FOLDER + currentPatchUpdate.PatchName, SettingsManager.PATCHES_TMP_FOLDER + currentPatchUpdate.ArchiveName, currentPatchUpdate.Type, null);

            ThreadDispatcher.AddTask(delegate ()
            {
                Debug.Log("Patches temp filder: " + SettingsManager.PATCHES_TMP_FOLDER + currentPatchUpdate.PatchName);
            });

            IEnumerable<string> files = FileManager.GetFiles(SettingsManager.PATCHES_TMP_FOLDER + currentPatchUpdate.PatchName);

            // Must run before ProcessFiles, which checks each patched file against the hashes this
            // fills in.
            ProcessPatchIndexer(currentPatchUpdate);

            successfulPatch = ProcessFiles(files, currentPatchUpdate);
        }
        catch (Exception e)
        {
            ThreadDispatcher.AddTask(delegate ()
            {
                Debug.Log("Error! " + e.Message + "\n" + e.StackTrace);
            });
        }

        // The rollback reads the backup, which clearing the workspace deletes.
        if (!successfulPatch)
        {
            RollbackPatch();
        }

        // Prunes empty folders in the install, such as those left once files were moved out to the
        // backup.
        FilesManager.DeleteEmptyFolders(SettingsManager.APP_PATH);
        ClearPatchWorkspace(3);

        Debug.Log("Patch workspace cleared! Successful patch: " + successfulPatch);

        // The outcome goes to the main thread because PatchComplete starts a coroutine, and both
        // paths touch Unity objects.
        if (successfulPatch)
        {
            ThreadDispatcher.AddTask(delegate ()
            {
                PatchComplete();
            });
        }
        else
        {
            ThreadDispatcher.AddTask(delegate ()
            {
                PatchFailed();
            });
        }
    }

    /// <summary>
    /// Ends the chain with a failure; no further patches are tried.
    /// </summary>
    private void PatchFailed()
    {
        UpdateManager.UpdateComplete(SettingsManager.SELECTED_SOFTWARE, false);
    }

    void PatchComplete()
    {
        Debug.Log("Patch " + currentPatchUpdate.To?.ToString() + " complete!");

        StartCoroutine(PatchCompleteCoroutine());
    }

    /// <summary>
    /// Shows the finished version for half a second, then starts the next round, which may apply
    /// another patch.
    /// </summary>
    IEnumerator PatchCompleteCoroutine()
    {
        ProgressBarManager.instance.SetMainText("Patch " + currentPatchUpdate.To?.ToString() + " complete!");
        yield return new WaitForSeconds(0.5f);
        UpdateVersions();
    }

    private void PerformUpdate(Patch p)
    {
        DownloadPatchFiles(p);
    }

    /// <summary>
    /// Applies each unpacked file in turn, maps its path back into APP_PATH and reports progress.
    /// It stops and returns false at the first file ProcessFile rejects; files already applied stay
    /// changed until the caller rolls back.
    /// </summary>
    private bool ProcessFiles(IEnumerable<string> files, Patch p)
    {
        // The count is taken once so the bar can show a fraction: the 3rd of 12 files sets it to
        // 0.25.
        int noOfFiles = files.Count();
        int currentFileCount = 0;

        //Main text
        ThreadDispatcher.AddTask(delegate ()
        {
             ProgressBarManager.instance.SetMainText("Patching files... " + p.From?.ToString() + " -> " + p.To?.ToString());
        });

        foreach (string file in files)
        {
            currentFileCount++;

            // For example, <tmp><PatchName>/Data/a.bin.patch becomes <APP_PATH>/Data/a.bin.patch;
            // the .patch or .delete suffix is kept for ProcessFile to read.
            string currentBuildFile = file.Replace(SettingsManager.PATCHES_TMP_FOLDER + p.PatchName, SettingsManager.APP_PATH);

            ThreadDispatcher.AddTask(delegate ()
            {
                ProgressBarManager.instance.SetDetailText(currentBuildFile.Substring(SettingsManager.APP_PATH.Length));
                ProgressBarManager.instance.SetBottomBar((float)currentFileCount / noOfFiles);

                Debug.Log("Processing patch file: " + file);
            });

            if (!ProcessFile(currentBuildFile, file, p))
            {
                ThreadDispatcher.AddTask(delegate ()
                {
                    ProgressBarManager.instance.BarsComplete();
                    ProgressBarManager.instance.SetMainText("Patching error!");
                    ProgressBarManager.instance.SetDetailText("Please send log to support@launcher.example");

                    Debug.Log("Error when processing patch file: " + file);
                });                

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// oldFile is the install path still carrying any suffix, and newFile is the unpacked file. The
    /// suffix picks the action: .delete moves the installed file into the backup, .patch backs it
    /// up, applies a binary delta and checks the result's SHA1, and any other file is copied over
    /// the install. A hash mismatch or an exception rolls back and clears the workspace here, while
    /// a path missing from the index just returns false.
    /// </summary>
    private bool ProcessFile(string oldFile, string newFile, Patch p)
    {
        try
        {
            // Makes sure the matching folder exists in PATCH_SAFE_BACKUP before anything is copied
            // or moved into it.
            if (!FileManager.DirectoryExists(oldFile.Replace(SettingsManager.APP_PATH, SettingsManager.PATCH_SAFE_BACKUP)))
            {
                FileManager.CreateDirectory(Path.GetDirectoryName(oldFile.Replace(SettingsManager.APP_PATH, SettingsManager.PATCH_SAFE_BACKUP)));
            }

            switch (Path.GetExtension(newFile))
            {
                case ".delete":
                    //Dont just pass through the backup, then it gets deleted from the backup encase of a rollback! Since its already deleted the rollback fails

                    FileManager.FileMove(oldFile.Replace(".delete", ""), oldFile.Replace(".delete", "").Replace(SettingsManager.APP_PATH, SettingsManager.PATCH_SAFE_BACKUP));

                    return true;
                case ".patch":

                    bool isFileLocked = false;

                    try
                    {
                        isFileLocked = FileManager.IsFileLocked(oldFile.Replace(".patch", ""));

                    }catch(Exception e)
                    {
                        // If the lock check itself throws, the file is treated as locked and takes
                        // the rename-and-copy route.
                        isFileLocked = true;
                        ThreadDispatcher.AddTask(delegate ()
                        {
                            Debug.Log("Error!: " + e.Message + "\n" + e.StackTrace);
                        });
                    }
                    //Needs to be for real locked, don't just try on an old test app

                    if (isFileLocked)
                    {
                        // Renames the locked original aside as name.delete_me and copies it back
                        // under its own name, giving an unlocked copy to patch; the next workspace
                        // clear removes the .delete_me file.
                        string lockedFilePath = oldFile.Replace(".patch", "") + ".delete_me";

                        FileManager.FileRename(oldFile.Replace(".patch", ""), lockedFilePath);
                        FileManager.FileCopy(FileManager.PathCombine(Path.GetDirectoryName(oldFile.Replace(".patch", "")), lockedFilePath), oldFile.Replace(".patch", ""));
                    }

                    // Backs up the unpatched file before the delta rewrites it.
                    FileManager.FileCopy(oldFile.Replace(".patch", ""), oldFile.Replace(".patch", "").Replace(SettingsManager.APP_PATH, SettingsManager.PATCH_SAFE_BACKUP));

                    // Patches the file in place; the hash check after the switch decides whether
                    // it succeeded.
                    ApplyOctodiffPatch(oldFile.Replace(".patch", ""), newFile);

                    break;
                default:
                    // The backup keeps the file this one replaces, or marks an added file (.delete) for the rollback to remove.
                    if (FileManager.FileExists(oldFile))
                    {
                        FileManager.FileCopy(oldFile, oldFile.Replace(SettingsManager.APP_PATH, SettingsManager.PATCH_SAFE_BACKUP));
                    }
                    else
                    {
                        FileManager.CreateFile(oldFile.Replace(SettingsManager.APP_PATH, SettingsManager.PATCH_SAFE_BACKUP) + ".delete");
                    }
                    // Creates the target folder so files that are new in new folders can be copied
                    // in.
                    FileManager.CreateDirectory(Path.GetDirectoryName(oldFile));
                    FileManager.FileCopy(newFile, oldFile);
                    return true;
            }

            // Only the .patch branch reaches this point; .delete and other files return earlier.
            string newFileDownloadedHash = Hashing.SHA1(oldFile.Replace(".patch", ""));
            // Builds the index key as the path relative to APP_PATH with forward slashes:
            // <APP_PATH>\Game\Data\a.bin.patch becomes Game/Data/a.bin.
            string rawUrl = oldFile.Replace(".patch", "").Replace(SettingsManager.APP_PATH + Path.DirectorySeparatorChar, "").Replace('\\', '/');
            string supposedFileHash = "";

            try
            {
                // A missing key throws, which sends control to the fallback below.
                supposedFileHash = _downloadedArchiveFilesHashes[rawUrl];
            }
            catch
            {

                try
                {
                    //Some files are indexed without the Game/ prefix
                    //This try removes it
                    rawUrl = rawUrl.Replace(@"Game/", "");
                    supposedFileHash = _downloadedArchiveFilesHashes[rawUrl];
                }
                catch
                {
                    //If it still fails
                    return false;
                }
            }

            // A mismatch means the delta did not produce the bytes the index expects, so the whole
            // patch is undone here and the workspace cleared (tag 1).
            if (supposedFileHash != newFileDownloadedHash)
            {               

                ThreadDispatcher.AddTask(delegate ()
                {
                    ProgressBarManager.instance.BarsComplete();
                    ProgressBarManager.instance.SetMainText("Patch failed!");
                    ProgressBarManager.instance.SetDetailText("A file may be corrupt!");

                    Debug.Log("Error! Rolling back");
                });

                RollbackPatch();
                ClearPatchWorkspace(1);

                return false;
            }

            return true;
        }
        catch (Exception e)
        {
            ThreadDispatcher.AddTask(delegate ()
            {
                ProgressBarManager.instance.BarsComplete();
                ProgressBarManager.instance.SetMainText("Patching error!");
                ProgressBarManager.instance.SetDetailText("");

                Debug.Log("Error! " + e.Message + "\n" + e.StackTrace);
            });
            // Undoes the patch in the same way as a hash mismatch, tagged 2.
            RollbackPatch();
            ClearPatchWorkspace(2);

            return false;
        }
    }

    /// <summary>
    /// Decrypts the downloaded index with the configured password and fills the hash map from lines
    /// of the form path, separator, hash. Blank lines are skipped and a trailing \r is stripped
    /// from each hash, so CRLF indexes work; a duplicate path makes Dictionary.Add throw, which
    /// fails ProcessPatch.
    /// </summary>
    private void ProcessPatchIndexer(Patch p)
    {
        _downloadedArchiveFilesHashes = new Dictionary<string, string>();
        // Reads the index by its name in PATCHES_TMP_FOLDER, where DownloadPatchFiles aimed its
        // download.
        string path = SettingsManager.PATCHES_TMP_FOLDER + p.IndexerName;
        string indexContent = File.ReadAllText(path);

        foreach (string line in Rijndael.Decrypt(indexContent, SettingsManager.PATCH_VERSION_ENCRYPTION_PASSWORD).Split('\n'))
        {
            if (line != "")
            {
                string[] splittedLine = line.Split(SettingsManager.PATCHES_SYMBOL_SEPARATOR);
                _downloadedArchiveFilesHashes.Add(splittedLine[0], splittedLine[1].Replace("\r", ""));
            }
        }
    }

    /// <summary>
    /// Deletes the temp download folder and the backup, then removes .delete_me files left by
    /// locked-file handling. callSite only labels the log: 0 for a new check, 1 for a hash
    /// mismatch, 2 for a file exception, 3 for the end of ProcessPatch. It may run on the worker
    /// thread, so UI text goes through the dispatcher.
    /// </summary>
    private void ClearPatchWorkspace(int callSite)
    {
        ThreadDispatcher.AddTask(delegate ()
        {
            Debug.Log("Clearing patch workspace: " + callSite.ToString());
            ProgressBarManager.instance.SetMainText("Deleting temporary files...");
            ProgressBarManager.instance.SetDetailText("");
        });

        if (FileManager.DirectoryExists(SettingsManager.PATCHES_TMP_FOLDER))
        {
            FileManager.DeleteDirectory(SettingsManager.PATCHES_TMP_FOLDER);
        }

        if (FileManager.DirectoryExists(SettingsManager.PATCH_SAFE_BACKUP))
        {
            FileManager.DeleteDirectory(SettingsManager.PATCH_SAFE_BACKUP);
        }

        if (FileManager.DirectoryExists(SettingsManager.APP_PATH))
        {
            CleanSelfDeletingFiles();
        }

        ThreadDispatcher.AddTask(delegate ()
        {
            ProgressBarManager.instance.SetMainText("Temporary files removed!");
            ProgressBarManager.instance.SetDetailText("");
        });
    }

    private void CleanSelfDeletingFiles()
    {
        // Removes originals that were renamed aside while patching locked files.
        FileManager.DeleteFiles(SettingsManager.APP_PATH, "*.delete_me");
    }

    /// <summary>
    /// Moves oldFile to oldFile.bak, writes the delta result into a new oldFile using the .bak as
    /// basis, then deletes the .bak. Returns false on any exception.
    /// </summary>
    private bool ApplyOctodiffPatch(string oldFile, string patchFile)
    {
        try
        {
            // SkipHashCheck turns off Octodiff's own hash check; ProcessFile compares the result's
            // SHA1 instead.
            var applier = new DeltaApplier { SkipHashCheck = true };

            // A stale .bak left by an earlier failed run would make File.Move throw, so it is
            // removed first.
            if (FileManager.FileExists(oldFile + ".bak"))
            {
                FileManager.DeleteFile(oldFile + ".bak");
            }

            File.Move(oldFile, oldFile + ".bak");

            using (var basisStream = new FileStream(oldFile + ".bak", FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var deltaStream = new FileStream(patchFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var newFileStream = new FileStream(oldFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                applier.Apply(basisStream, new BinaryDeltaReader(deltaStream, null), newFileStream);
                
            }

            // Runs after the using blocks have closed the basis stream, so the .bak is no longer
            // open.
            FileManager.DeleteFile(oldFile + ".bak");

            return true;
        }
        catch (Exception)
        {
            ThreadDispatcher.AddTask(delegate ()
            {
                ProgressBarManager.instance.BarsComplete();
                ProgressBarManager.instance.SetMainText("Patching error!");
                ProgressBarManager.instance.SetDetailText("");
            });
        }

        return false;
    }

    /// <summary>
    /// Restores the install from PATCH_SAFE_BACKUP: a .delete marker removes the file the patch
    /// added, and any other backup file replaces the installed copy. Returns early when no backup
    /// folder exists, as after a workspace clear.
    /// </summary>
    private void RollbackPatch()
    {
        ThreadDispatcher.AddTask(delegate ()
        {
            ProgressBarManager.instance.BarsComplete();
            ProgressBarManager.instance.SetMainText("Rolling back patch...");
            ProgressBarManager.instance.SetDetailText("");
        });

        if(!FileManager.DirectoryExists(SettingsManager.PATCH_SAFE_BACKUP))
        {
            return;
        }

        foreach (string file in FileManager.GetFiles(SettingsManager.PATCH_SAFE_BACKUP))
        {
            if (Path.GetExtension(file) == ".delete")
            {
                // For example, <backup>/Data/new.bin.delete removes <APP_PATH>/Data/new.bin.
                FileManager.DeleteFile(file.Replace(".delete", "").Replace(SettingsManager.PATCH_SAFE_BACKUP, SettingsManager.APP_PATH));
            }
            else
            {
                // Deletes the patched copy so the backed-up file can be moved into its place.
                FileManager.DeleteFile(file.Replace(SettingsManager.PATCH_SAFE_BACKUP, SettingsManager.APP_PATH));
                FileManager.FileMove(file, file.Replace(SettingsManager.PATCH_SAFE_BACKUP, SettingsManager.APP_PATH));
            }
        }

        ThreadDispatcher.AddTask(delegate ()
        {
            ProgressBarManager.instance.BarsComplete();
            ProgressBarManager.instance.SetMainText("Patch rolled back!");
            ProgressBarManager.instance.SetDetailText("Reverted to v" + Launcher.instance.GetCurrentVersion(SettingsManager.SELECTED_SOFTWARE));
        });
    }
}
