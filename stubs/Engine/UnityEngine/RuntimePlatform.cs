// Stand-in for UnityEngine.RuntimePlatform (Unity 4 values).
namespace UnityEngine
{
    /// <summary>
    /// Six platforms only; Unity's enum has many more.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WP8Player = 20
    }
}
