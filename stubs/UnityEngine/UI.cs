// Stand-in for the Unity engine's uGUI namespace (UnityEngine.UI): src only imports it
// (EncyclopediaPanel) and uses nothing from it; a namespace needs one type to exist.
namespace UnityEngine.UI
{
    internal static class Placeholder
    {
    }
}
