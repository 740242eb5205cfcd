// Stand-in for the Unity engine: Time (advanced by the engine's frame loop).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return time; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static double RealSeconds { get { return s_Clock.Elapsed.TotalSeconds; } }
    }
}
