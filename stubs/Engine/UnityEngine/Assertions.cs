// Stand-in for the UnityEngine.Assertions namespace, which MainInterface names in a using and never uses.
namespace UnityEngine.Assertions
{
    // C# knows a namespace only through a type in it.
    internal static class NamespacePlaceholder
    {
    }
}
