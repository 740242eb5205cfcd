using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using System;

public class DrasavoLogger : MonoBehaviour
{
    public static bool errorOccurred;
    private string savedLogFile;
    private string logFilePath;

    public Launcher launcher;
    public static event VoidEvent OnErrorOccured;
    private static DrasavoLogger instance;

    public void Awake()
    {
        if (FilesManager.FileExists(InstallLocationManager.LauncherPath + "logs/logging.log"))
            FilesManager.DeleteFile(InstallLocationManager.LauncherPath + "logs/logging.log");
        DontDestroyOnLoad(gameObject);
        instance = this;
        logFilePath = Directory.GetParent(Application.dataPath).FullName + @"/";
        logFilePath = Application.persistentDataPath + "/";
        PreparePreviousLogFiles();

        bool isMac = false;
#if UNITY_STANDALONE_OSX
        isMac = true;
#endif
        Application.logMessageReceived += LogEvent;
        StreamWriter writer = new StreamWriter(logFilePath + @"DrasavoLog.txt", false);
        writer.Write("DrasavoLog - Launcher " + (isMac ? "OSX " : "WIN ") + Utilities.GetVersionNumber(InstallLocationManager.GetPath("QuavobexLauncher"), "QuavobexLauncher") + " - " + AccountManager.currentUser + " - " + DateTime.Now + "\r\n");
        writer.Write("--------\r\n");
        writer.Close();
    }

    private void PreparePreviousLogFiles()
    {
        if (FilesManager.FileExists(logFilePath + "DrasavoLog-Prev2.txt"))
        {
            FilesManager.DeleteFile(logFilePath + "DrasavoLog-Prev2.txt");
        }
        if (FilesManager.FileExists(logFilePath + "DrasavoLog-Prev1.txt"))
        {
            File.WriteAllText(logFilePath + "DrasavoLog-Prev2.txt", File.ReadAllText(logFilePath + "DrasavoLog-Prev1.txt"));
            FilesManager.DeleteFile(logFilePath + "DrasavoLog-Prev1.txt");
        }
        if (FilesManager.FileExists(logFilePath + "DrasavoLog.txt"))
        {
            File.WriteAllText(logFilePath + "DrasavoLog-Prev1.txt", File.ReadAllText(logFilePath + "DrasavoLog.txt"));
            FilesManager.DeleteFile(logFilePath + "DrasavoLog.txt");
        }
    }

    public static void LogCustomEvent(string text, string stackTrace = "", LogType type = LogType.Assert)
    {
        instance.LogEvent(text, stackTrace, type);
    }

    void LogEvent(string text,string stackTrace, LogType type)
    {
        if(type == LogType.Log)
        {
            return;
        }

        StreamWriter writer = new StreamWriter(logFilePath + @"DrasavoLog.txt", true);
        writer.Write(type.ToString() + ": " + text + "\r\n");
        if(type != LogType.Assert)
        {
            writer.Write(" - " + stackTrace.Replace("\n","\r\n"));
        }
        writer.Dispose();
        writer.Close();

        if (type == LogType.Exception && !errorOccurred)
        {           
            if(text.Contains("SocketException"))
            {
                return;
            }
            if (text.Contains("UnauthorizedAccessException"))
            {
                PromptManager.AlertPrompt("The launcher is trying to access a file or folder that requires admin permission:\n" + text.Split('"')[1] + "\nPlease run your launcher as Administrator");
                return;
            }
            PromptManager.AlertPrompt("An error has occurred!\nThe log file has been automatically sent to the Quavobex team, and we'll hopefully get a patch out soon!\n\nIf you want to contact us with details about this error message, reach out on either Facebook or Discord.");
            errorOccurred = true;
            StartLogUpload();
            if (OnErrorOccured != null)
                OnErrorOccured();
        }
    }

    public void StartLogUpload()
    {
        // Create the log first
        savedLogFile = logFilePath + "DrasavoLogLauncher-" + DateTime.UtcNow.ToString("dd-MM-yyyy-hh-mm-ss") +".txt";
        File.Copy(logFilePath + @"DrasavoLog.txt", savedLogFile);
        if (File.Exists(savedLogFile))
        {
            StartCoroutine(NewLogUpload(savedLogFile));
        }
    }

    IEnumerator NewLogUpload(string logFile)
    {
        if (String.IsNullOrEmpty(AccountManager.currentUser))
            yield break;
        string[] lines = File.ReadAllLines(logFile);

        if (lines.Length > 100)
        {
            string trimmedLog = lines[0] + "\n";
            for (int i = lines.Length - 100; i < lines.Length; i++)
            {
                trimmedLog += lines[i] + "\n";
            }

            File.WriteAllText(logFile, trimmedLog);
        }
        Debug.Log("Starting Log upload");
        yield return new WaitForSeconds(0.1F);

        var form = new WWWForm();
        form.AddField("username", AccountManager.currentUser);
        form.AddField("softwareSrc", "Launcher");
        form.AddField("version", Utilities.GetVersionNumber(InstallLocationManager.GetPath("QuavobexLauncher"),"QuavobexLauncher"));

        form.AddBinaryData("File", File.ReadAllBytes(logFile));
        Debug.Log("Log file length: " + File.ReadAllBytes(logFile).Length);
        UnityWebRequest upload = UnityWebRequest.Post("https://errorlogs.example/upload-error-log.php", form);
        yield return upload.SendWebRequest();
        if (upload.isHttpError)
        {
            Debug.Log("error: " + upload.error);
        }
        Debug.Log("Upload result: " + upload.downloadHandler.text);
        Debug.Log("Log upload finished");
        Debug.Log("File deleted");
        upload.Dispose();
    }
}
