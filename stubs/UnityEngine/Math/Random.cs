// Stand-in for UnityEngine's Random: Range over ints (max excluded) and floats (max included).
// Seeded the same way at start and on every Engine.Reset, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        private const int Seed = 12345;
        private static System.Random generator = new System.Random(Seed);

        static Random()
        {
            Engine.Resetting += OnEngineResetting;
        }

        private static void OnEngineResetting()
        {
            generator = new System.Random(Seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive >= maxExclusive)
            {
                return minInclusive;
            }
            return generator.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = generator.Next(0, 1 << 24) / (double)((1 << 24) - 1);
            return (float)(minInclusive + (maxInclusive - minInclusive) * t);
        }
    }
}
