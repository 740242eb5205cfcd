// Stand-in for MHLab.PATCH (patcher library): the shared settings the launcher fills in before each task.
using System.IO;

namespace MHLab.PATCH.Settings
{
    public static class SettingsManager
    {
        public static string APP_PATH = "";
        public static string DIRECTORY_TO_INSTALL = "";
        public static string SELECTED_SOFTWARE = "";
        public static string PATCH_SOFTWARE = "";
        public static string PATCH_SOFTWARE_DIRECTORY = "";

        public static string VERSIONS_FILE_DOWNLOAD_URL = "";
        public static string PATCHES_VERSIONS_FILE_DOWNLOAD_URL = "";
        public static string PATCHES_DOWNLOAD_URL = "";
        public static string BUILDS_DOWNLOAD_URL = "";
        public static string REPAIR_DOWNLOAD_URL = "";
        public static string REPAIR__INDEX_DOWNLOAD_URL = "";

        public static string LAUNCH_APP = "";
        public static string LAUNCH_ARG = "";
        public static string LAUNCH_COMMAND = "";
        public static string LAUNCHER_NAME = "";
        public static string LOGS_ERROR_PATH = "";

        public static string FTP_USERNAME = "";
        public static string FTP_PASSWORD = "";
        public static bool ENABLE_FTP;
        public static bool USE_RAW_LAUNCH_ARG;
        public static ushort PATCH_DOWNLOAD_RETRY_ATTEMPTS = 16;

        public static string PATCH_VERSION_PATH = "";
        public static string VERSION_FILE_LOCAL_PATH = "";
        public static string PATCHES_TMP_FOLDER = "";
        public static string PATCH_SAFE_BACKUP = "";

        // Key of the patch and repair indexes (Rijndael); the patch maker uses the same value.
        public static string PATCH_VERSION_ENCRYPTION_PASSWORD = "mhlab-standin-index-key";

        // Separates the path and the hash on each line of an index: "<relative/path>|<sha1>".
        public static char[] PATCHES_SYMBOL_SEPARATOR = { '|' };

        /// <summary>Derives the work folders (hidden, inside APP_PATH, ending in a separator) and the launch command.</summary>
        public static void RegeneratePaths()
        {
            string app = APP_PATH ?? "";
            if (app.Length > 0 && app[app.Length - 1] != '/' && app[app.Length - 1] != '\\')
            {
                app += Path.DirectorySeparatorChar;
            }
            PATCHES_TMP_FOLDER = app + ".patch_tmp" + Path.DirectorySeparatorChar;
            PATCH_SAFE_BACKUP = app + ".patch_backup" + Path.DirectorySeparatorChar;
            LAUNCH_COMMAND = "--LaunchArgs=" + LAUNCH_ARG;
        }
    }
}
