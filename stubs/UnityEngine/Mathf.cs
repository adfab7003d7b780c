// Stand-in for UnityEngine's Mathf and Random (no engine here): the helpers the code calls; Random can be seeded.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        // Halves round to even, as Unity's RoundToInt does.
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();
        public static void InitState(int seed) { s_random = new System.Random(seed); }
        // max is excluded.
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }
}
