// Stand-in for UnityEngine.Time: frame time in fixed 0.02 s frames (the game asks for 50 fps).
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = EngineLoop.FrameTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += EngineLoop.FrameTime;
        }
    }
}
