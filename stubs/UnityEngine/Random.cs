// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        // The upper bound is excluded (and min is returned when max <= min).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            lock (typeof(Random)) return s_Rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static float value { get { lock (typeof(Random)) return (float)s_Rng.NextDouble(); } }
    }
}
