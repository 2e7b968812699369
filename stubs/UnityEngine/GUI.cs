// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIContent, GUIStyle, GUISkin)
// used by the OnGUI debug overlays. Nothing is drawn; a scroll view keeps its position. GUI.Click is the
// pointer's part, which this stand-in adds: a run clicks a button or toggle by its text, and the next
// OnGUI pass (Engine.RunFrame) answers that click: the button returns true, the toggle flips.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text { get; set; } = "";

        public static GUIContent none { get { return new GUIContent(); } }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUISkin
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal readonly float width;

        internal GUILayoutOption(float width)
        {
            this.width = width;
        }
    }

    public static class GUI
    {
        private static readonly GUISkin defaultSkin = new GUISkin();
        internal static string clicked;

        public static void Click(string text) { clicked = text; }

        public static GUISkin skin { get { return defaultSkin; } }

        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, GUIContent content) { }
        public static bool Button(Rect position, string text) { return text == clicked; }
        public static bool Toggle(Rect position, bool value, string text) { return value != (text == clicked); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(width); }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return text == GUI.clicked; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value != (text == GUI.clicked); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
