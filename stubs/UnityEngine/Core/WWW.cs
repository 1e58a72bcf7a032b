// Headless stand-in for the Unity engine: UnityEngine.WWW.
using System;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private readonly string _url;

        public WWW(string url)
        {
            _url = url;
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        /// <summary>
        /// Every request reports this fixed error at once, while Unity's WWW actually fetches the
        /// URL.
        /// </summary>
        public string error
        {
            get { return "Cannot connect to destination host"; }
        }

        public string text
        {
            get { return ""; }
        }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        public void Dispose()
        {
        }
    }
}
