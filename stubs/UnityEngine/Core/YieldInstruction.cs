// Headless stand-in for the Unity engine: UnityEngine.YieldInstruction.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
