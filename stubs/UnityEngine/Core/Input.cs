// Headless stand-in for the Unity engine: UnityEngine.Input.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Touch[] _noTouches = new Touch[0];
        private static readonly List<KeyValuePair<Vector3, bool>> _pendingPointer = new List<KeyValuePair<Vector3, bool>>();
        private static readonly HashSet<KeyCode> _pendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static Vector3 _mousePosition;
        private static bool _mouseHeld;
        private static bool _mouseDown;
        private static bool _mouseUp;
        private static float _pendingScroll;
        private static float _scroll;
        private static bool _multiTouchEnabled = true;

        public static Vector3 mousePosition
        {
            get { return _mousePosition; }
        }

        /// <summary>
        /// Only button 0 is simulated, so any other button reads false, while Unity also reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && _mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _mouseUp;
        }

        /// <summary>
        /// Always 0 because no touches are simulated, so GetTouch throws for any index.
        /// </summary>
        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return _noTouches; }
        }

        public static Touch GetTouch(int index)
        {
            return _noTouches[index];
        }

        public static bool multiTouchEnabled
        {
            get { return _multiTouchEnabled; }
            set { _multiTouchEnabled = value; }
        }

        public static bool GetKey(KeyCode key)
        {
            return _keysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _keysUp.Contains(key);
        }

        /// <summary>
        /// Only the scroll axis carries a value and every other name reads 0, while Unity reads
        /// axes such as Horizontal and Vertical and throws for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? _scroll : 0f;
        }

        public static Vector2 mouseScrollDelta
        {
            get { return new Vector2(0f, _scroll); }
        }

        internal static void _setPointer(Vector3 position, bool pressed)
        {
            int last = _pendingPointer.Count - 1;
            if (last >= 0 && _pendingPointer[last].Value == pressed)
                _pendingPointer[last] = new KeyValuePair<Vector3, bool>(position, pressed);
            else
                _pendingPointer.Add(new KeyValuePair<Vector3, bool>(position, pressed));
        }

        internal static void _pressKey(KeyCode key)
        {
            _pendingKeys.Add(key);
        }

        internal static void _scrollWheel(float delta)
        {
            _pendingScroll += delta;
        }

        internal static void _beginFrame()
        {
            if (_pendingPointer.Count > 0)
            {
                KeyValuePair<Vector3, bool> p = _pendingPointer[0];
                _pendingPointer.RemoveAt(0);
                _mousePosition = p.Key;
                if (p.Value != _mouseHeld)
                {
                    _mouseHeld = p.Value;
                    _mouseDown = p.Value;
                    _mouseUp = !p.Value;
                }
            }
            foreach (KeyCode k in _pendingKeys)
                if (!_keysHeld.Contains(k))
                    _keysDown.Add(k);
            foreach (KeyCode k in _keysHeld)
                if (!_pendingKeys.Contains(k))
                    _keysUp.Add(k);
            _keysHeld = new HashSet<KeyCode>(_pendingKeys);
            _pendingKeys.Clear();
            _scroll = _pendingScroll;
            _pendingScroll = 0f;
        }

        internal static void _endFrame()
        {
            _mouseDown = false;
            _mouseUp = false;
            _keysDown.Clear();
            _keysUp.Clear();
            _scroll = 0f;
        }

        internal static void _reset()
        {
            _pendingPointer.Clear();
            _pendingKeys.Clear();
            _keysHeld.Clear();
            _endFrame();
            _mousePosition = Vector3.zero;
            _mouseHeld = false;
            _pendingScroll = 0f;
            _multiTouchEnabled = true;
        }
    }
}
