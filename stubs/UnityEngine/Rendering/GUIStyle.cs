// Headless stand-in for the Unity engine: UnityEngine.GUIStyle.
namespace UnityEngine
{
    /// <summary>
    /// Font styles, plus a GUIStyle storing font size and style.
    /// </summary>
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public sealed class GUIStyle
    {
        private int _fontSize;
        private FontStyle _fontStyle;

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; }
        }
    }
}
