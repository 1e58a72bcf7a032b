// Headless stand-in for the Unity engine: UnityEngine.Graphics.
namespace UnityEngine
{
    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }
    }
}
