// Stand-in for the game engine's Random (UnityEngine).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random Generator = new System.Random();

        public static void InitState(int seed)
        {
            Generator = new System.Random(seed);
        }

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : Generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)Generator.NextDouble() * (max - min);
        }
    }
}
