// Stand-in for the Unity engine's immediate-mode GUI: written from what src/ calls. Nothing is
// drawn; GUI.Button answers true once for a button the host clicked (Host.ClickGUI), and a
// window's function runs at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            normal.textColor = other.normal.textColor;
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static readonly HashSet<string> clicked = new HashSet<string>();
        /// The last text each label showed, by the label's position.
        internal static readonly Dictionary<Rect, string> labels = new Dictionary<Rect, string>();

        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;

        public static bool Button(Rect position, string text)
        {
            return clicked.Remove(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels[position] = text;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        public static void DragWindow(Rect position)
        {
        }
    }
}
