// Stand-in for UnityEngine.Random (Unity engine): the engine's global random source, backed by
// System.Random. Range(int, int) excludes max; Range(float, float) and value include both ends.
namespace UnityEngine
{
    public static class Random
    {
        // 2^24 steps: the resolution of a float in [0, 1).
        private const int ValueSteps = 1 << 24;

        private static System.Random generator = new System.Random();

        // Restarts the sequence: the same seed gives the same numbers afterwards.
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Uniform in [0, 1], both ends included.
        public static float value => generator.Next(0, ValueSteps + 1) / (float)ValueSteps;

        // Uniform in [minInclusive, maxInclusive] (also when the bounds are given the other way round).
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Uniform integer in [minInclusive, maxExclusive); min when they are equal; when max < min
        // the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                long span = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + generator.NextInt64(span));
            }
            if (minInclusive > maxExclusive)
            {
                long span = (long)minInclusive - maxExclusive;
                return (int)(minInclusive - generator.NextInt64(span));
            }
            return minInclusive;
        }
    }
}
