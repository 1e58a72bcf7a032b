// Headless stand-in for the Unity engine, its own host-facing class: steps frames and feeds input.
namespace UnityEngine
{
    public static class HeadlessPlayer
    {
        private static NetworkReachability _reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool QuitRequested { get; internal set; }

        public static NetworkReachability Reachability
        {
            get { return _reachability; }
            set { _reachability = value; }
        }

        /// <summary>
        /// A frame runs Start, Update, coroutines, Invoke calls and LateUpdate, then the queued
        /// destroys; unlike Unity's player loop it runs no FixedUpdate, physics, OnGUI or
        /// rendering.
        /// </summary>
        public static void Frame()
        {
            Time._advance();
            Input._beginFrame();
            MonoBehaviour[] behaviours = MonoBehaviour._all.ToArray();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb._started && mb._enabledCalled && !mb._destroyed)
                    mb._start();
            foreach (MonoBehaviour mb in behaviours)
                if (mb._started && mb._enabledCalled && !mb._destroyed)
                    mb._call("Update");
            foreach (MonoBehaviour mb in behaviours)
                if (!mb._destroyed)
                    mb._stepCoroutines();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb._destroyed)
                    mb._runInvokes();
            foreach (MonoBehaviour mb in behaviours)
                if (mb._started && mb._enabledCalled && !mb._destroyed)
                    mb._call("LateUpdate");
            Object._processDestroys();
            GameObject._removeDestroyed();
            MonoBehaviour._all.RemoveAll(mb => mb._destroyed);
            Input._endFrame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            Input._setPointer(screenPosition, pressed);
        }

        public static void PressKey(KeyCode key)
        {
            Input._pressKey(key);
        }

        public static void ScrollWheel(float delta)
        {
            Input._scrollWheel(delta);
        }

        public static void SendFocus(bool focus)
        {
            _send("OnApplicationFocus", focus);
        }

        public static void SendPause(bool pause)
        {
            _send("OnApplicationPause", pause);
        }

        public static void SendQuit()
        {
            _send("OnApplicationQuit", null);
        }

        private static void _send(string message, object arg)
        {
            foreach (MonoBehaviour mb in MonoBehaviour._all.ToArray())
                if (mb._awakened && !mb._destroyed && mb._gameObject.activeInHierarchy)
                    mb._call(message, arg);
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen._width = width;
            Screen._height = height;
        }

        public static void Reset()
        {
            GameObject._destroyAll();
            MonoBehaviour._all.Clear();
            Collider._all.Clear();
            Object._resetDestroys();
            Time._reset();
            Input._reset();
            Resources._reset();
            PlayerPrefs._reset();
            Random.InitState(1);
            Screen._width = 1024;
            Screen._height = 768;
            Application._targetFrameRate = -1;
            QuitRequested = false;
            _reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // the plugin stand-ins (outside this namespace) start as in a new program: no handlers on their events, no instances, no counts
            foreach (System.Type t in typeof(HeadlessPlayer).Assembly.GetTypes())
                if (t.Namespace != "UnityEngine" && !t.ContainsGenericParameters)
                    foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly)
                            f.SetValue(null, null);
        }
    }
}
