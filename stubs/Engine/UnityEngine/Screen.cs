// Stand-in for UnityEngine.Screen and SleepTimeout: a fixed 960x640 screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 960;
        public static int height => 640;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
