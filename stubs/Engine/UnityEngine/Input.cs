// Stand-in for UnityEngine.Input and KeyCode: there is no input device here, so no key is ever down.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97,
        S = 115
    }
}
