// Headless stand-in for the Unity engine: UnityEngine.PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string _fileName = "PlayerPrefs.txt";

        private static Dictionary<string, object> _values;
        private static string _path;

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return _store().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return _store().TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return _store().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return _store().ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            _set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            _set(key, value);
        }

        public static void SetString(string key, string value)
        {
            _set(key, value ?? "");
        }

        public static void DeleteKey(string key)
        {
            if (_store().Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            _store().Clear();
            Save();
        }

        public static void Save()
        {
            Dictionary<string, object> values = _store();
            List<string> keys = new List<string>(values.Keys);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder sb = new StringBuilder();
            foreach (string key in keys)
            {
                object value = values[key];
                if (value is int)
                    sb.Append("int\t").Append(_escape(key)).Append('\t').Append(((int)value).ToString(CultureInfo.InvariantCulture));
                else if (value is float)
                    sb.Append("float\t").Append(_escape(key)).Append('\t').Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
                else
                    sb.Append("string\t").Append(_escape(key)).Append('\t').Append(_escape((string)value));
                sb.Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, sb.ToString(), new UTF8Encoding(false));
        }

        internal static void _reset()
        {
            _values = null;
            _path = null;
        }

        /// <summary>
        /// Every set, and each delete that removes a key, rewrites the whole file at once. Unity
        /// instead keeps changes in memory until Save is called or the application quits.
        /// </summary>
        private static void _set(string key, object value)
        {
            _store()[key] = value;
            Save();
        }

        private static Dictionary<string, object> _store()
        {
            if (_values != null)
                return _values;
            _values = new Dictionary<string, object>();
            // Values live in a tab-separated UTF-8 text file under Application.persistentDataPath.
            // Unity instead uses platform stores such as the Windows registry.
            _path = Path.Combine(Application.persistentDataPath, _fileName);
            if (!File.Exists(_path))
                return _values;
            foreach (string line in File.ReadAllLines(_path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = _unescape(parts[1]);
                int i;
                float f;
                if (parts[0] == "int" && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    _values[key] = i;
                else if (parts[0] == "float" && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    _values[key] = f;
                else if (parts[0] == "string")
                    _values[key] = _unescape(parts[2]);
            }
            return _values;
        }

        private static string _escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string _unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
                return s;
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
