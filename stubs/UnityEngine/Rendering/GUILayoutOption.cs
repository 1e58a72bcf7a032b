// Headless stand-in for the Unity engine: UnityEngine.GUILayoutOption.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
