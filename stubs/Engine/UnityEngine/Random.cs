// Stand-in for UnityEngine.Random: Range over System.Random.
namespace UnityEngine
{
    public static class Random
    {
        // As in Unity, the int overload leaves out max, and gives min when the range is empty.
        public static int Range(int min, int max) => max <= min ? min : System.Random.Shared.Next(min, max);

        public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
    }
}
