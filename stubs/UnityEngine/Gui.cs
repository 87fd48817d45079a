// Stand-in for Unity's immediate-mode GUI (UnityEngine): nothing is drawn; labels and buttons are kept as the
// frame's text lines (Engine.GuiLines), and a button reports the press the host made before the frame.
namespace UnityEngine
{
    public class GUIStyle { }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }

        public static void Label(string text) => Engine.guiLines.Add(text);
        public static void Label(string text, GUIStyle style) => Label(text);

        public static bool Button(string text)
        {
            Engine.guiLines.Add("[" + text + "]");
            return text == Engine.pressing;
        }
    }
}
