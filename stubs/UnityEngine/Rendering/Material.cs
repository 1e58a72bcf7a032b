// Headless stand-in for the Unity engine: UnityEngine.Material.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader _shader;
        /// <summary>
        /// Starts at a fixed 2000 and ignores the shader, whereas Unity reports the shader's own
        /// queue until one is set.
        /// </summary>
        private int _renderQueue = 2000;
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
        internal Renderer _owner;

        public Material(Shader shader)
        {
            _shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            _shader = source._shader;
            _renderQueue = source._renderQueue;
            _colors = source._colors;
            _floats = source._floats;
            _vectors = source._vectors;
            _textures = source._textures;
            _offsets = source._offsets;
            _scales = source._scales;
        }

        private static Dictionary<string, T> _with<T>(Dictionary<string, T> map, string key, T value)
        {
            Dictionary<string, T> copy = new Dictionary<string, T>(map);
            copy[key] = value;
            return copy;
        }

        public Shader shader
        {
            get { return _shader; }
            set { _shader = value; }
        }

        public int renderQueue
        {
            get { return _renderQueue; }
            set { _renderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public void SetColor(string propertyName, Color color)
        {
            _colors = _with(_colors, propertyName, color);
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return _colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string propertyName, float value)
        {
            _floats = _with(_floats, propertyName, value);
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return _floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            _vectors = _with(_vectors, propertyName, vector);
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _textures = _with(_textures, propertyName, texture);
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return _textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public Texture GetTexture(int nameID)
        {
            string propertyName = Shader._propertyName(nameID);
            return propertyName != null ? GetTexture(propertyName) : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _offsets = _with(_offsets, propertyName, offset);
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return _offsets.TryGetValue(propertyName, out v) ? v : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            _scales = _with(_scales, propertyName, scale);
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return _scales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f);
        }
    }
}
