// Stand-in for the Unity engine: Screen, Resolution, FullScreenMode, Display, QualitySettings, SystemInfo, Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static readonly int[,] s_Common = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static FullScreenMode fullScreenMode { get; set; }
        public static bool fullScreen
        {
            get { return fullScreenMode != FullScreenMode.Windowed; }
            set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = Display.main.systemWidth, height = Display.main.systemHeight, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                List<Resolution> r = new List<Resolution>();
                for (int i = 0; i < s_Common.GetLength(0); i++)
                    if (s_Common[i, 0] <= Display.main.systemWidth && s_Common[i, 1] <= Display.main.systemHeight)
                        r.Add(new Resolution { width = s_Common[i, 0], height = s_Common[i, 1], refreshRate = 60 });
                return r.ToArray();
            }
        }

        public static void SetResolution(int w, int h, bool fullscreen) { SetResolution(w, h, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed); }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
        /// <summary>
        /// preferredRefreshRate is ignored. Unity uses it when it picks the display mode for
        /// exclusive full screen.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode, int preferredRefreshRate) { SetResolution(w, h, mode); }

        internal static void ResetState()
        {
            width = 1280;
            height = 720;
            fullScreenMode = FullScreenMode.Windowed;
        }

        static Screen() { ResetState(); }
    }

    public class Display
    {
        public static Display main { get { return displays[0]; } }
        public static Display[] displays { get; } = { new Display() };
        /// <summary>
        /// The display is fixed at 1920 by 1080. Unity reports the connected monitor's native size,
        /// so currentResolution and the resolutions list here do not depend on the machine.
        /// </summary>
        public int systemWidth { get { return 1920; } }
        public int systemHeight { get { return 1080; } }
        public bool active { get { return true; } }
        public void Activate() { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        static string s_Id;

        // Stable per machine: /etc/machine-id, else an id kept in the user's home.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                try
                {
                    if (File.Exists("/etc/machine-id")) s_Id = File.ReadAllText("/etc/machine-id").Trim();
                }
                catch (Exception) { }
                if (string.IsNullOrEmpty(s_Id))
                {
                    string f = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".launcher-standin-device-id");
                    if (File.Exists(f)) s_Id = File.ReadAllText(f).Trim();
                    else { s_Id = Guid.NewGuid().ToString("N"); File.WriteAllText(f, s_Id); }
                }
                return s_Id;
            }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // Any camera tagged MainCamera counts, even a disabled one. Unity returns the
                // first enabled Camera with that tag.
                GameObject g = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(o => o.GetComponent<Camera>() != null);
                return g == null ? null : g.GetComponent<Camera>();
            }
        }
    }
}
