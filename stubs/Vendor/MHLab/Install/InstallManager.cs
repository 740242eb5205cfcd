// Stand-in for MHLab.PATCH (patcher library): installs a build and repairs an installed one.
using System;
using System.IO;
using MHLab.PATCH.Compression;
using MHLab.PATCH.Settings;
using MHLab.PATCH.Utilities;

namespace MHLab.PATCH.Install
{
    public class InstallManager : PatchManagerBase
    {
        private Action<string, int> _onInstallComplete;
        private Action<string> _onRepairComplete;

        public void SetOnInstallCompleteAction(Action<string, int> a) { _onInstallComplete = a; }
        public void SetOnRepairCompleteAction(Action<string> a) { _onRepairComplete = a; }

        /// <summary>
        /// Reads the encrypted repair index (REPAIR__INDEX_DOWNLOAD_URL, lines "relative/path|sha1"), downloads every
        /// file under APP_PATH that is missing or differs from REPAIR_DOWNLOAD_URL + path, then calls the repair callback.
        /// </summary>
        public void Repair()
        {
            string id = SettingsManager.SELECTED_SOFTWARE;
            string app = LauncherManager.WithSeparator(SettingsManager.APP_PATH ?? "");
            try
            {
                Started("Repairing " + id);
                string index = Rijndael.Decrypt(WebFetch.GetText(SettingsManager.REPAIR__INDEX_DOWNLOAD_URL), SettingsManager.PATCH_VERSION_ENCRYPTION_PASSWORD);
                string[] lines = index.Split('\n');
                if (_onSetMainProgressBar != null)
                {
                    _onSetMainProgressBar(0, lines.Length);
                }
                int fixedCount = 0;
                foreach (string line in lines)
                {
                    string[] parts = line.Replace("\r", "").Split(SettingsManager.PATCHES_SYMBOL_SEPARATOR);
                    if (parts.Length >= 2)
                    {
                        string local = app + parts[0].Replace('/', Path.DirectorySeparatorChar);
                        if (!File.Exists(local) || Hashing.SHA1(local) != parts[1])
                        {
                            Log("Repairing file", parts[0]);
                            WebFetch.GetFile(SettingsManager.REPAIR_DOWNLOAD_URL + WebFetch.EscapePath(parts[0]), local, ReportDownload);
                            fixedCount++;
                        }
                    }
                    if (_onIncreaseMainProgressBar != null)
                    {
                        _onIncreaseMainProgressBar();
                    }
                }
                Completed("Repair of " + id + " complete: " + fixedCount + " file(s) replaced");
            }
            catch (Exception e)
            {
                Fatal("Repair failed", e);
                return;
            }
            if (_onRepairComplete != null)
            {
                _onRepairComplete(id);
            }
        }

        /// <summary>Downloads BUILDS_DOWNLOAD_URL into DIRECTORY_TO_INSTALL, extracts it there and deletes the zip.</summary>
        public void Install()
        {
            string id = SettingsManager.SELECTED_SOFTWARE;
            try
            {
                Started("Installing " + id);
                string folder = LauncherManager.WithSeparator(SettingsManager.DIRECTORY_TO_INSTALL ?? "");
                string zip = folder + Path.GetFileName(new Uri(SettingsManager.BUILDS_DOWNLOAD_URL).AbsolutePath);
                WebFetch.GetFile(SettingsManager.BUILDS_DOWNLOAD_URL, zip, ReportDownload);
                if (_onDownloadCompleted != null)
                {
                    _onDownloadCompleted();
                }
                Compressor.Extract(zip, "", folder, null);
                FileManager.DeleteFile(zip);
                Completed("Installation of " + id + " complete");
            }
            catch (Exception e)
            {
                Fatal("Installation failed", e);
                return;
            }
            if (_onInstallComplete != null)
            {
                _onInstallComplete(id, 0);
            }
        }

        private void Started(string message)
        {
            if (_onTaskStarted != null)
            {
                _onTaskStarted(message);
            }
        }

        private void Completed(string message)
        {
            if (_onTaskCompleted != null)
            {
                _onTaskCompleted(message);
            }
        }

        private void Fatal(string main, Exception e)
        {
            if (_onFatalError != null)
            {
                _onFatalError(main, e.Message, e);
            }
        }
    }
}
