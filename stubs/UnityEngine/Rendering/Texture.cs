// Headless stand-in for the Unity engine: UnityEngine.Texture.
namespace UnityEngine
{
    /// <summary>
    /// Filtering and wrap modes, and a texture whose size and sampling settings are plain stored
    /// values.
    /// </summary>
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        private int _width;
        private int _height;
        private FilterMode _filterMode = FilterMode.Bilinear;
        private TextureWrapMode _wrapMode;
        private int _anisoLevel = 1;

        public int width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int height
        {
            get { return _height; }
            set { _height = value; }
        }

        public FilterMode filterMode
        {
            get { return _filterMode; }
            set { _filterMode = value; }
        }

        public TextureWrapMode wrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }

        public int anisoLevel
        {
            get { return _anisoLevel; }
            set { _anisoLevel = value; }
        }
    }
}
