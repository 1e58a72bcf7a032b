// Headless stand-in for the Unity engine: UnityEngine.RenderTexture.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }

    public sealed class RenderTexture : Texture
    {
        private static RenderTexture _active;

        private int _depth;
        private bool _useMipMap;
        private bool _enableRandomWrite;

        /// <summary>
        /// Drops format and readWrite, which Unity keeps on the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
            _depth = depth;
        }

        public static RenderTexture active
        {
            get { return _active; }
            set { _active = value; }
        }

        public int depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        public bool useMipMap
        {
            get { return _useMipMap; }
            set { _useMipMap = value; }
        }

        public bool enableRandomWrite
        {
            get { return _enableRandomWrite; }
            set { _enableRandomWrite = value; }
        }

        public bool Create()
        {
            // Always reports success; Unity returns false when the texture cannot be created.
            return true;
        }

        public void Release()
        {
        }

        public void DiscardContents()
        {
        }

        public void MarkRestoreExpected()
        {
        }
    }
}
