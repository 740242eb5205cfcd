// Stand-in for the Unity engine: Application (paths, quit, OpenURL, log event).
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static bool s_Quitting, s_HasQuit;

        public static event LogCallback logMessageReceived;
        public static event Func<bool> wantsToQuit;

        public static string persistentDataPath { get { return Engine.HomeDir("Persistent"); } }
        public static string dataPath { get { return Engine.HomeDir("Launcher/QuavobexLauncher.app/Contents"); } }

        /// <summary>
        /// Always true in this stub, whereas Unity reports false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        /// <summary>Settable in the stand-in so that a caller can simulate being offline.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // wantsToQuit is raised first; a false cancels the quit. Otherwise OnApplicationQuit reaches every behaviour.
        // A Quit() made from inside wantsToQuit or OnApplicationQuit is part of the quit already running.
        public static void Quit()
        {
            if (s_Quitting) return;
            s_Quitting = true;
            try
            {
                bool ok = true;
                Func<bool> handlers = wantsToQuit;
                if (handlers != null)
                    foreach (Func<bool> f in handlers.GetInvocationList())
                    {
                        try { if (!f()) ok = false; }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                if (!ok) return;
                Engine.BroadcastQuit();
                s_HasQuit = true;
            }
            finally { s_Quitting = false; }
        }

        /// <summary>
        /// The exit code is ignored in this stub, whereas Unity's player uses it as the process
        /// exit code.
        /// </summary>
        public static void Quit(int exitCode) { Quit(); }

        /// <summary>
        /// This stub prints the URL and opens it only when a program named open is on PATH, doing
        /// nothing otherwise; Unity hands the URL to the platform.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
            string opener = null;
            foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
            {
                if (dir.Length > 0 && File.Exists(Path.Combine(dir, "open"))) { opener = Path.Combine(dir, "open"); break; }
            }
            if (opener == null) return;
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(opener, "\"" + url.Replace("\"", "\\\"") + "\"") { UseShellExecute = false };
                Process.Start(psi);
            }
            catch (Exception e) { Console.WriteLine("[OpenURL] failed: " + e.Message); }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback h = logMessageReceived;
            if (h != null) h(condition, stackTrace, type);
        }

        internal static void ResetState()
        {
            s_Quitting = s_HasQuit = false;
            logMessageReceived = null;
            wantsToQuit = null;
            targetFrameRate = -1;
            runInBackground = true;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
