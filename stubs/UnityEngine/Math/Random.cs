// Stand-in for Unity's Random (engine not available here): a seeded generator, so runs repeat when the seed is set.
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed;
        static System.Random s_Rng = new System.Random(0);

        public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

        public static float value { get { return (float)s_Rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * (float)s_Rng.NextDouble(); }
        public static int Range(int min, int max) { return min < max ? s_Rng.Next(min, max) : min > max ? max + 1 + s_Rng.Next(min - max) : min; }
    }
}
