// Headless stand-in for the Unity engine: UnityEngine.AudioClip. Loaded by name from Resources; holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
