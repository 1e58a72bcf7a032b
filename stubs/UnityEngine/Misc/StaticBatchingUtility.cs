// Headless stand-in for the Unity engine: UnityEngine.StaticBatchingUtility.
namespace UnityEngine
{
    public sealed class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
