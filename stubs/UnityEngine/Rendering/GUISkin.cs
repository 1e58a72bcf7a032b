// Headless stand-in for the Unity engine: UnityEngine.GUISkin.
namespace UnityEngine
{
    /// <summary>
    /// Holds box, button and label styles, each initially new.
    /// </summary>
    public sealed class GUISkin : Object
    {
        private GUIStyle _box = new GUIStyle();
        private GUIStyle _button = new GUIStyle();
        private GUIStyle _label = new GUIStyle();

        public GUIStyle box
        {
            get { return _box; }
            set { _box = value; }
        }

        public GUIStyle button
        {
            get { return _button; }
            set { _button = value; }
        }

        public GUIStyle label
        {
            get { return _label; }
            set { _label = value; }
        }
    }
}
