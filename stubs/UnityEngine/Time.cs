// Stand-in for the Unity engine: Time (advanced by the engine's frame loop).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static double RealSeconds { get { return s_Clock.Elapsed.TotalSeconds; } }
    }
}
