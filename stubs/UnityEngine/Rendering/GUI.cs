// Headless stand-in for the Unity engine: UnityEngine.GUI.
namespace UnityEngine
{
    /// <summary>
    /// Holds global tint color and lazily created skin.
    /// </summary>
    public class GUI
    {
        private static Color _color = Color.white;
        private static GUISkin _skin;

        public static Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public static GUISkin skin
        {
            get
            {
                if (_skin == null)
                    _skin = new GUISkin();
                return _skin;
            }
            set { _skin = value; }
        }
    }
}
