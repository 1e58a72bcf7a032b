// Headless stand-in for the Unity engine: UnityEngine.Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] _textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == null)
                systemTypeInstance = typeof(Object);
            foreach (string file in _candidates(path))
            {
                Object asset;
                if (!_loaded.TryGetValue(file, out asset) || asset._destroyed)
                {
                    asset = _read(file);
                    if (asset == null)
                        continue;
                    _loaded[file] = asset;
                }
                if (systemTypeInstance.IsInstanceOfType(asset))
                    return asset;
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in _loaded)
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                {
                    _loaded.Remove(pair.Key);
                    break;
                }
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Drops every cached asset and returns at once. Unity instead unloads only assets that
            // nothing references, and does so in the background.
            _loaded.Clear();
            return new AsyncOperation();
        }

        internal static void _reset()
        {
            _loaded.Clear();
        }

        private static List<string> _candidates(string path)
        {
            List<string> found = new List<string>();
            if (string.IsNullOrEmpty(path))
                return found;
            // Assets are read as loose files from a Resources folder beside the running program.
            // Unity instead loads them from data packed into the build.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !Directory.Exists(dir))
                return found;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(next))
                {
                    next = null;
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
                            next = d;
                    if (next == null)
                        return found;
                }
                dir = next;
            }
            string name = parts[parts.Length - 1];
            List<string> files = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    files.Add(f);
            files.Sort((a, b) => _rank(a, name).CompareTo(_rank(b, name)));
            foreach (string f in files)
                if (_rank(f, name) < int.MaxValue)
                    found.Add(f);
            return found;
        }

        private static int _rank(string file, string name)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            int rank = Array.IndexOf(_textExtensions, ext);
            if (ext == ".png" || ext == ".wav")
                rank = _textExtensions.Length;
            if (rank < 0)
                return int.MaxValue;
            return Path.GetFileNameWithoutExtension(file) == name ? rank : rank + 100;
        }

        private static Object _read(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            // A .wav file gets only a name, and a PNG below gets only the width and height from
            // its header. Unity decodes the audio and pixel data.
            if (string.Equals(Path.GetExtension(file), ".wav", StringComparison.OrdinalIgnoreCase))
                return new AudioClip { name = name };
            if (!string.Equals(Path.GetExtension(file), ".png", StringComparison.OrdinalIgnoreCase))
            {
                TextAsset text = new TextAsset(File.ReadAllBytes(file));
                text.name = name;
                return text;
            }
            byte[] header = new byte[24];
            int read;
            using (FileStream stream = File.OpenRead(file))
                read = stream.Read(header, 0, header.Length);
            if (read < 24 || header[0] != 0x89 || header[1] != (byte)'P' || header[2] != (byte)'N' || header[3] != (byte)'G')
            {
                Debug.LogWarning("Resources: not a PNG file: " + file);
                return null;
            }
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            Texture2D texture = new Texture2D(width, height);
            texture.name = name;
            return texture;
        }
    }
}
