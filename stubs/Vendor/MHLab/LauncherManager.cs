// Stand-in for MHLab.PATCH (patcher library): reads installed versions and checks the patches lists.
using System;
using System.Collections.Generic;
using System.IO;
using MHLab.PATCH.Settings;

namespace MHLab.PATCH
{
    public class LauncherManager : PatchManagerBase
    {
        private Action<string, bool, string> _onPatchCheckComplete;
        private Action _onPatchFailed;

        public void SetOnPatchCheckCompleteAction(Action<string, bool, string> a) { _onPatchCheckComplete = a; }
        public void SetOnPatchFailed(Action a) { _onPatchFailed = a; }

        /// <summary>
        /// The installed version of a product, or null when it is not installed. Reads
        /// &lt;path&gt;&lt;Name&gt;.app/Contents/version (launchers), &lt;path&gt;&lt;Name&gt;.app/version (other apps)
        /// or &lt;path&gt;version (packs). Never throws.
        /// </summary>
        public string GetCurrentVersion(string installPath, string productId)
        {
            try
            {
                if (string.IsNullOrEmpty(installPath) || string.IsNullOrEmpty(productId))
                {
                    return null;
                }
                string basePath = WithSeparator(installPath);
                string app = basePath + AppName(productId) + ".app";
                string file = basePath + "version";
                if (Directory.Exists(app))
                {
                    bool launcher = productId == "Launcher" || productId == "LauncherPatcher" || productId == "QuavobexLauncher";
                    file = app + (launcher ? "/Contents/version" : "/version");
                }
                if (!File.Exists(file))
                {
                    return null;
                }
                string text = File.ReadAllText(file).Trim();
                return text.Length == 0 ? null : text;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compares PATCH_SOFTWARE's installed version with PATCHES_VERSIONS_FILE_DOWNLOAD_URL and calls the
        /// patch-check callback exactly once: (id, true, newest reachable version) or (id, false, "").
        /// </summary>
        public void CheckForPatch()
        {
            string id = SettingsManager.PATCH_SOFTWARE;
            string newest = null;
            try
            {
                string directory = WithSeparator(SettingsManager.PATCH_SOFTWARE_DIRECTORY ?? "");
                string appFolder = AppName(id) + ".app/";
                if (directory.Replace('\\', '/').EndsWith("/" + appFolder))
                {
                    directory = directory.Substring(0, directory.Length - appFolder.Length);
                }
                string current = GetCurrentVersion(directory, id);
                if (current == null)
                {
                    Log("Patch check", id + " is not installed");
                }
                else
                {
                    newest = FindNewest(SettingsManager.PATCHES_VERSIONS_FILE_DOWNLOAD_URL, current);
                    Log("Patch check", id + " v" + current + (newest == null ? " is up to date" : ": patches up to v" + newest));
                }
            }
            catch (Exception e)
            {
                newest = null;
                Log("Patch check failed", id + ": " + e.Message);
            }
            if (_onPatchCheckComplete != null)
            {
                _onPatchCheckComplete(id, newest != null, newest ?? "");
            }
        }

        /// <summary>Checks SELECTED_SOFTWARE against VERSIONS_FILE_DOWNLOAD_URL and logs the result.</summary>
        public void CheckForUpdates()
        {
            string id = SettingsManager.SELECTED_SOFTWARE;
            try
            {
                string current = GetCurrentVersion(SettingsManager.APP_PATH, id);
                string newest = current == null ? null : FindNewest(SettingsManager.VERSIONS_FILE_DOWNLOAD_URL, current);
                Log("Update check", id + " v" + current + (newest == null ? ": no patches" : ": patches up to v" + newest));
            }
            catch (Exception e)
            {
                Log("Update check failed", id + ": " + e.Message);
            }
        }

        /// <summary>Follows the patches from <paramref name="current"/> upwards (highest target first); null when none applies.</summary>
        private static string FindNewest(string versionsUrl, string current)
        {
            var patches = new List<Patch>();
            foreach (string line in WebFetch.GetText(versionsUrl).Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    patches.Add(new Patch(line));
                }
            }
            Version version = new Version(current);
            bool found = false;
            for (int step = 0; step < patches.Count; step++)
            {
                Patch best = null;
                foreach (Patch p in patches)
                {
                    if (p.From.Equals(version) && p.To.CompareTo(version) > 0 && (best == null || p.To.CompareTo(best.To) > 0))
                    {
                        best = p;
                    }
                }
                if (best == null)
                {
                    break;
                }
                version = best.To;
                found = true;
            }
            return found ? version.ToString() : null;
        }

        private static string AppName(string productId)
        {
            return productId == "MastersToolkitTest" ? "MastersToolkit" : productId;
        }

        internal static string WithSeparator(string path)
        {
            return path.Length == 0 || path.EndsWith("/") || path.EndsWith("\\") ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
