/*
 * Installs the latest build by clearing the target folder, having DownloaderNew fetch the build
 * archive into it, extracting the archive on a worker thread, deleting the archive and reporting
 * the install to UpdateManager. Control moves by callbacks: FileDownloaded runs when the download
 * is done, the ZIP extractor's completion event triggers OnUnzipComplete, and that schedules the
 * delete and completion coroutines. Work on the extraction thread touches the progress UI and
 * coroutines only through tasks queued with ThreadDispatcher.AddTask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;


public class InstallerNew : MonoBehaviour
{
    public static InstallerNew instance;

    StringEvent OnUnzippingCompleted;

    void Awake()
    {
        instance = this; 
    }

    /// <summary>
    /// Returns 0 once the download has been started, not when the install finishes. It returns 2 or
    /// 3 for exceptions whose message matches the exact texts below, and 1 for any other exception
    /// thrown while clearing or starting.
    /// </summary>
    public int InstallLatestBuild(string pathToInstall) 
    {
        Debug.Log("PATH: " + pathToInstall);

        Debug.Log("Checking...Checking for remote service!");

        ProgressBarManager.instance.ResetBars();

        string fileName = Path.GetFileName(MHLab.PATCH.Settings.SettingsManager.BUILDS_DOWNLOAD_URL);

        try
        {
            //set top bar to indicate progress
            ProgressBarManager.instance.SetTopBar(0.1f);
            ProgressBarManager.instance.SetMainText("Clearing existing files...");

            pathToInstall = pathToInstall.Replace('\\', '/');
            if (Directory.Exists(pathToInstall))
            {
                int fileCount = Directory.GetFiles(pathToInstall).Length;
                // A folder holding a single zip is kept so the downloader can resume it; any other
                // single file, or more than one file, removes the whole folder. A folder with no
                // top-level files is left as it is.
                if (fileCount == 1)
                {
                    if (!Directory.GetFiles(pathToInstall)[0].ToLower().EndsWith("zip"))
                    {
                        DeleteRecursiveFolder(pathToInstall);
                    }
                }
                else if (fileCount > 1)
                {
                    DeleteRecursiveFolder(pathToInstall);
                }
            }
            else
            {
                // This creates the parent of pathToInstall, not pathToInstall itself.
                FilesManager.CreateDirectory(Path.GetDirectoryName(pathToInstall));
            }

            // FileDownloaded receives the local archive path only after the download is complete
            // and the file can be opened.
            DownloaderNew.instance.Download(MHLab.PATCH.Settings.SettingsManager.BUILDS_DOWNLOAD_URL, pathToInstall, FileDownloaded);
            Debug.Log("File processed!");

        }
        catch (Exception e)
        {
            Debug.Log("Exception! " + e.Message + "\n" + e.StackTrace);

            if (e.Message == "Your hard drive is full!")
            {
                return 2;
            }

            if (e.Message == "A network error occurred!")
            {
                PromptManager.AlertPrompt("An error occurred trying to download this pack from our server\n" +
                                          "<link=" + MHLab.PATCH.Settings.SettingsManager.BUILDS_DOWNLOAD_URL +
                                          ">Click here to download it through your browser</link>\n" +
                                          "After downloading, import the pack using the Import Pack button on the bottom right");
                return 3;
            }

            return 1;
        }

        return 0;
    }
    

    private void FileDownloaded(string file)
    {
        try
        {
            Debug.Log("File downloaded! " + file);
            Debug.Log("Extracting contents");
            ProgressBarManager.instance.SetMainText("Download complete!");

            // DeleteDownloadFailed raises this event, so the handler added here is how the failure
            // path reaches completion.
            OnUnzippingCompleted += UnzippingCompleted;

            // Extraction runs on a new thread so the main thread is not blocked; the archive is
            // unpacked into the folder that holds it.
            Thread t = new Thread(() =>
            {
                UnzipFile(file, Path.GetDirectoryName(file));
            });
            t.Start();

        }
        catch (Exception ex)
        {
            Debug.Log("Unzipping error: " + ex.Message);
        }
    }

    void UnzipFile(string file, string folder)
    {
        try
        {
            ThreadDispatcher.AddTask(() =>
            {
                ProgressBarManager.instance.SetMainText("Extracting contents...");
                ProgressBarManager.instance.SetDetailText("");
                ProgressBarManager.instance.SetTopBar(0.7f);

                Launcher.instance.OnLog("Extracting pack", "Pack is extracting");
            });
            // The handler is subscribed before extracting so the completion event is not missed;
            // OnUnzipComplete unsubscribes itself, and the catch unsubscribes if extraction
            // throws.
            MHLab.PATCH.Compression.ZIP.ZIPCompressor.OnUnzipComple += OnUnzipComplete;
            MHLab.PATCH.Compression.ZIP.ZIPCompressor.ExtractZipFile(file, "", folder);
        }
        catch (Exception ex)
        {
            MHLab.PATCH.Compression.ZIP.ZIPCompressor.OnUnzipComple -= OnUnzipComplete;

            ThreadDispatcher.AddTask(() =>
            {
                Debug.Log("Unzipping error!");
                Debug.Log(ex.Message);
                Debug.Log(ex.StackTrace);
                ProgressBarManager.instance.BarsComplete();
                ProgressBarManager.instance.SetMainText("Extraction error!");
            });
        }
    }

    private void OnUnzipComplete(string file)
    {

        MHLab.PATCH.Compression.ZIP.ZIPCompressor.OnUnzipComple -= OnUnzipComplete;

        ThreadDispatcher.AddTask(() => {
            ProgressBarManager.instance.SetMainText("Deleting file: " + file);
            ProgressBarManager.instance.SetDetailText("");
            // The coroutine is started inside the queued task rather than straight from the event
            // handler.
            StartCoroutine(DeleteDownload(file));
        });

    }

    IEnumerator DeleteDownload(string file)
    {
        // Waits before deleting the archive that was just extracted.
        yield return new WaitForSeconds(3.5f);
        DeleteDownloadMethod(file, false);

    }


    /// <summary>
    /// Makes one delete attempt and, if it throws, one retry after a delay; both the success and
    /// the failure paths go on to UnzippingCompleted.
    /// </summary>
    void DeleteDownloadMethod(string file, bool hasRetried)
    {
        try
        {
            File.Delete(file);
            StartCoroutine(DeleteDownloadSucceeded(file));

        }
        catch (Exception e)
        {
            Debug.Log("Delete download failed: " + e.Message + "\n" + e.StackTrace);
            if (!hasRetried)
            {
                StartCoroutine(DeleteDownloadRetry(file));

            }
            else
            {
                StartCoroutine(DeleteDownloadFailed(file));
            }
        }
    }


    IEnumerator DeleteDownloadRetry(string file)
    {
        ProgressBarManager.instance.SetMainText("Could not delete temp files. Trying again...");
        ProgressBarManager.instance.SetDetailText("");

        yield return new WaitForSeconds(4);
        DeleteDownloadMethod(file, true);
    }


    IEnumerator DeleteDownloadFailed(string file)
    {
        ProgressBarManager.instance.SetMainText("Could not delete temp files. Continuing...");
        ProgressBarManager.instance.SetDetailText("");


        yield return new WaitForSeconds(2.5f);
        // Raises the event subscribed in FileDownloaded; the handler is called directly only when
        // nothing is subscribed.
        if (OnUnzippingCompleted != null)
        {
            OnUnzippingCompleted(file);
        }
        else
        {
            Debug.Log("Nothing subscribed to UnzipComplete");
            UnzippingCompleted(file);
        }
    }

    IEnumerator DeleteDownloadSucceeded(string file)
    {
        ProgressBarManager.instance.SetMainText("Temp files deleted");
        ProgressBarManager.instance.SetDetailText("");


        yield return new WaitForSeconds(1f);
        Debug.Log("Temp files deleted! Unzipping complete calling");
        // The success path calls the handler directly instead of raising the event.
        UnzippingCompleted(file);
    }

    private void UnzippingCompleted(string file)
    {
        Debug.Log("Unzipping completed called!");
        StartCoroutine(CompleteUnzipping(file));
    }
    IEnumerator CompleteUnzipping(string file)
    {
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Contents extracted! " + Path.GetDirectoryName(file));

        ProgressBarManager.instance.SetMainText("Content extracted!");
        ProgressBarManager.instance.SetTopBar(0.8f);
        yield return new WaitForSeconds(1f);
        // Last step of the chain, which reports the selected software as installed.
        UpdateManager.InstallComplete(MHLab.PATCH.Settings.SettingsManager.SELECTED_SOFTWARE, true);
    }

    /// <summary>
    /// Deletes a folder with all its subfolders and files
    /// </summary>
    /// <param name="pFolderPath"></param>
    void DeleteRecursiveFolder(string pFolderPath)
    {
        // Depth first: subfolders are emptied and removed before this folder, because
        // Directory.Delete without recursion needs an empty folder.
        foreach (string folder in Directory.GetDirectories(pFolderPath))
        {
            DeleteRecursiveFolder(folder);
        }
        // Must turn off attributes from all files (some of them are marked as hidden)
        foreach (string file in Directory.GetFiles(pFolderPath))
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(pFolderPath, file));
            // Resetting the attributes to Normal also clears read-only, which would otherwise make
            // File.Delete fail.
            File.SetAttributes(fileInfo.FullName, FileAttributes.Normal);
            File.Delete(fileInfo.FullName);

        }
        Directory.Delete(pFolderPath);
    }
}
