// Headless stand-in for the Unity engine: UnityEngine.Shader.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        private static readonly List<string> _propertyNames = new List<string> { "_MainTex" };

        public static Shader Find(string name)
        {
            Shader s;
            // Makes a shader for any unknown name, whereas Unity's Shader.Find returns null when
            // none matches.
            if (!_shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                _shaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id = _propertyNames.IndexOf(name);
            if (id < 0)
            {
                id = _propertyNames.Count;
                _propertyNames.Add(name);
            }
            return id;
        }

        internal static string _propertyName(int nameID)
        {
            return nameID >= 0 && nameID < _propertyNames.Count ? _propertyNames[nameID] : null;
        }
    }
}
