// Stand-in for the Unity engine: immediate-mode GUI holders (GUI, GUILayout, GUIStyle, GUISkin); nothing is drawn.
namespace UnityEngine
{
    public class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin;
    }

    public class GUILayout
    {
        public static void Label(string text) { }
        public static void Label(string text, GUIStyle style) { }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin : Object { }
}
