// Stand-in for the HTML Engine for NGUI set-up API (HtEngine, its logger and device bases): the settings NGUIHTML reads.
namespace HTMLEngine
{
    public enum HtLogLevel
    {
        Error,
    }

    // The plain layout never needs to log, so a logger is only kept.
    public abstract class HtLogger
    {
    }

    // The plain layout measures text itself (NGUIHTML), so a device is only kept.
    public abstract class HtDevice
    {
    }

    public static class HtEngine
    {
        internal static HtLogger Logger;
        internal static HtDevice Device;

        public static HtLogLevel LogLevel = HtLogLevel.Error;
        // Until the game sets them.
        public static string DefaultFontFace = "Arial";
        public static int DefaultFontSize = 16;

        public static void RegisterLogger(HtLogger logger)
        {
            Logger = logger;
        }

        public static void RegisterDevice(HtDevice device)
        {
            Device = device;
        }
    }
}

namespace HTMLEngine.Unity3D
{
    public class Unity3DLogger : HtLogger
    {
    }
}

namespace HTMLEngine.NGUI
{
    public class NGUIDevice : HtDevice
    {
    }
}
