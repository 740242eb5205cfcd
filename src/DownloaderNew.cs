/*
 * Downloads one file from a URL into a folder as a coroutine on this singleton component, and
 * resumes a partial file when one is already on disk. DownloadContent first sends a HEAD request
 * to learn the Content-Length. It then sends a GET whose Range header starts at the bytes already
 * saved, writing through a file handler that either truncates or appends. While polling each frame
 * it reports progress to the shared ProgressBarManager and Launcher singletons. When the request
 * ends, DownloadComplete waits until the file can be opened and then passes its path to the
 * caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MHLab.PATCH.Settings;
using System;
using System.IO;

public class DownloaderNew : MonoBehaviour
{
    //Download manager
    public static DownloaderNew instance;
    StringEvent OnFileDownloaded;
    LongEvent OnFileDownloadSizeFound;
    FloatEvent OnFileDownloadProgress;

    void Awake()
    {
        // Other classes reach the downloader only through this static field, so Download works
        // only after Awake has run, and a later component replaces the earlier one.
        instance = this;
    }

    /// <summary>
    /// Returns at once and runs the work as a coroutine on this component, so disabling or
    /// destroying the component stops the download and the callback never runs.
    /// </summary>
    public void Download(string url, string destFolder, Action<string> downloadedFileAction, bool showProgress = true)
    {
        StartCoroutine(DownloadContent(url, destFolder, downloadedFileAction, showProgress));
    }

    private IEnumerator DownloadContent(string url, string destFolder, Action<string> downloadedFileAction, bool showProgress = true)
    {
        Debug.Log("Download starting");
        Debug.Log("Download URL: " + url);

        ProgressBarManager.instance.SetTopBar(0.2f);
        ProgressBarManager.instance.SetMainText("Getting file size...");
        string filesize;
        string fileName;

        bool exceptionEncountered;
        {
            // A HEAD request fetches only headers, which gives the total size before any body
            // bytes are written to disk.
            UnityWebRequest uwr = UnityWebRequest.Head(url);
            uwr.useHttpContinue = false;
            yield return uwr.SendWebRequest();
            filesize = uwr.GetResponseHeader("Content-Length");

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log("Error: Could not connect to server!");
                Debug.Log("Network error: " + uwr.error);

                ProgressBarManager.instance.SetMainText("Network error connecting to server");
                Launcher.instance.SetAnvilAnimation(false);

                //If the primary server fails, try to DL from this backup server
                if (url.StartsWith("http://cdn.example/"))
                {
                    // Restarts the whole routine on the backup host with the same path, so the
                    // size check runs again there; if the backup fails too, its URL no longer
                    // matches the prefix and the routine just stops.
                    StartCoroutine(DownloadContent(url.Replace("http://cdn.example/", "http://content-backup.example/contentserver/"), destFolder,
                        downloadedFileAction, showProgress));
                    yield break;
                }
                
                yield break;
            }

            // Parsing throws if the response had no Content-Length, which ends the coroutine
            // without calling the callback.
            long len = long.Parse(filesize);
            Debug.Log("File size: " + len);
            if (OnFileDownloadSizeFound != null)
            {
                OnFileDownloadSizeFound(len);
            }

            ProgressBarManager.instance.SetMainText("File size acquired!");
            ProgressBarManager.instance.SetTopBar(0.3f);

            //Dispose of web request
            uwr.Dispose();
        }


        Debug.Log("Download data created!");

        // The header is parsed again because len exists only inside the block above.
        long totalFileSize = long.Parse(filesize);

        //Get the file name
        fileName = Path.GetFileName(url);

        //Get download location
        destFolder = destFolder.Replace("file:///", "").Replace("file://", "");
        // File URI prefixes are stripped so that the File and Path APIs get a plain path, and
        // doubled slashes are collapsed.
        string downloadingTo = Path.Combine(destFolder, fileName).Replace("//", "/");

        Debug.Log("Dest folder: " + destFolder);
        Debug.Log("Download to: " + downloadingTo);

        //Get if file exists
        Debug.Log("Starting download");

        long currentBytes = 0;
        // The length of an existing file counts as bytes already downloaded and decides between a
        // fresh download, a resume or a skip below.
        if (File.Exists(downloadingTo))
        {
            FileInfo fi = new FileInfo(downloadingTo);
            currentBytes = fi.Length;
        }

        //Start download
        ProgressBarManager.instance.SetMainText("Downloading " + Path.GetFileName(url));

        UnityWebRequest request = UnityWebRequest.Get(url);

        if (currentBytes > 0)
        {
            // Asks for the remainder only: with 4000 of 10000 bytes on disk the header becomes
            // "bytes=4000-".
            request.SetRequestHeader("Range", "bytes=" + currentBytes + "-");
        }

        yield return new WaitForSeconds(0.5f);

        
        
        DownloadHandlerFile handler = null;
        
        Debug.Log(currentBytes + " -- " + filesize);
        exceptionEncountered = false;
        
        if (currentBytes == 0 && long.Parse(filesize) > 0) // If the file has 0 bytes downloaded and the file size is larger than 0
        {
            try
            {
                handler = new DownloadHandlerFile(downloadingTo, false);
            } catch
            {
                exceptionEncountered = true;
            }

            if (exceptionEncountered)
            {
                // If opening the file for writing failed, waits a second, deletes the file and
                // tries once more; a second failure throws and ends the coroutine.
                yield return new WaitForSeconds(1);
                if (File.Exists(downloadingTo))
                {
                    File.Delete(downloadingTo);
                }
                handler = new DownloadHandlerFile(downloadingTo, false);
            }
            
        }
        else
        {
            
            if (long.Parse(filesize) == 0 && !File.Exists(downloadingTo))
            {
                // A zero-byte remote file gets an empty local file, so the equality check below
                // treats it as complete.
                File.Create(downloadingTo).Dispose();
            }
            
            // Both lengths are 0, or an earlier run already finished: the GET is dropped and the
            // routine goes straight to the completion step.
            if (currentBytes == long.Parse(filesize))// If the files match, don't continue
            {
                ProgressBarManager.instance.SetMainText("Download complete!");
                ProgressBarManager.instance.SetTopBar(0.5f);
                Debug.Log("Download complete!");
                request.Abort();request.Dispose();
                StartCoroutine(DownloadComplete(downloadedFileAction, downloadingTo));
                yield break;
            }
            
            
            // Append mode writes the ranged response after the bytes already on disk.
            handler = new DownloadHandlerFile(downloadingTo, true); // If the file already exists and the file size is not 0 or same as saved file size
            //Set request to appending
           
        }
        yield return new WaitForSeconds(2); //take time breath
        request.downloadHandler = handler;
        request.useHttpContinue = false;
        request.disposeCertificateHandlerOnDispose = true;
        // With these flags, disposing the request also disposes the file handler, which releases
        // the file.
        request.disposeDownloadHandlerOnDispose = true;
        request.disposeUploadHandlerOnDispose = true;
        Debug.Log("Starting download!");
        //Send download
        request.SendWebRequest();
        Launcher.instance.OnLog("Downloading...", ""); 



        //Wait for finish
        //Display download progress 
        long currentDownloadValue = 0;
        long prevDownloadValue = 0;
        long downloadSizeChange = 0;
        while (!request.isDone)
        {
            yield return null;

            if (showProgress)
            {
                // downloadProgress covers only the ranged part, so it is scaled to the remaining
                // bytes and offset by the bytes already saved: resuming at 4000 of 10000 with
                // progress 0.5 gives 0.5*6000+4000 = 7000 bytes, which is 0.7 of the bar.
                long downloadProgress = (long) (request.downloadProgress * (totalFileSize - currentBytes)) + currentBytes;
                currentDownloadValue = downloadProgress;
                float progress = (float) downloadProgress / (float) totalFileSize;
                ProgressBarManager.instance.DownloadProgress(downloadProgress, totalFileSize, progress);
                Debug.Log("Download progress: " + request.downloadProgress);
                Debug.Log("Downloaded bytes: " + downloadProgress + "/" + totalFileSize);
                // Keeps the byte gain between the last two polls for the check after the loop.
                downloadSizeChange = downloadProgress - prevDownloadValue;
                prevDownloadValue = downloadProgress;
            }
        }

        //Check if error, once the request is done
        if (request.result == UnityWebRequest.Result.ConnectionError ||
            request.result == UnityWebRequest.Result.ProtocolError || 
            request.result == UnityWebRequest.Result.DataProcessingError)
        {
            Debug.Log("Error: Could not reach server");
            Debug.Log("Network error: " + request.error);
            ProgressBarManager.instance.BarsComplete();
            ProgressBarManager.instance.SetMainText("Network Error!");
            ProgressBarManager.instance.SetDetailText(request.error);
            Launcher.instance.SetAnvilAnimation(false);
            yield break;
        }
        
        if (request.isDone)
        {
            // After the loop, prevDownloadValue and currentDownloadValue hold the same last value,
            // so the right side is zero and the restart happens when progress is short of 1 or the
            // last poll still saw bytes arrive; the restart reads the file length again and
            // resumes from what was written.
            if (request.downloadProgress < 1 ||
                downloadSizeChange > (prevDownloadValue - currentDownloadValue) * 10) //then something went wrong, repeat
            {
                Debug.Log("Download size change: " + downloadSizeChange + " -- " + prevDownloadValue + " -- " +
                          currentDownloadValue);
                StartCoroutine(DownloadContent(url, destFolder, downloadedFileAction, showProgress));
                yield break;
            }
            ProgressBarManager.instance.SetMainText("Download complete!");
            ProgressBarManager.instance.SetTopBar(0.5f);
            Debug.Log("Download complete!");
            
            // Disposing here also disposes the file handler through the flags set above.
            request.Dispose();
            StartCoroutine(DownloadComplete(downloadedFileAction, downloadingTo));
            
        }
    }

    /// <summary>
    /// Polls once a second and keeps going while opening the file throws IOException, so the
    /// callback receives the path only once the file can be opened.
    /// </summary>
    IEnumerator DownloadComplete(Action<string> downloadedFileAction, string downloadingTo)
    {
        bool waitingforFileStreamLock = true;
        while (waitingforFileStreamLock)
        {
            yield return new WaitForSeconds(1);
            try
            {
                FileStream fs = new FileStream(downloadingTo, FileMode.Open); // Attempt to open the file
                fs.Close(); // Close the file (otherwise problems)
                waitingforFileStreamLock = false;
            }
            catch (IOException) // If the file is locked, IOException will be thrown
            {
                ProgressBarManager.instance.SetDetailText("Waiting for OS to end file lock");
                waitingforFileStreamLock = true;
            }
        }

        if (downloadedFileAction != null)
        {
            downloadedFileAction(downloadingTo);
        }
    }
}
