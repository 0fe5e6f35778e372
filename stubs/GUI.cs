// Stand-in for the Unity engine, written for this game's scripts: the immediate-mode GUI, which
// records what each frame draws, and the art types. It is not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin = new GUISkin();
        // What this frame drew: buttons, labels and textures.
        public static readonly List<(string kind, string text, string style, Rect rect, Color color)> drawn =
            new List<(string, string, string, Rect, Color)>();
        // Where a touch began this frame, counted from the top-left; the first button there takes it.
        internal static Vector2? click;

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawn.Add(("button", text, style.name, position, color));
            bool clicked = click is Vector2 p && position.Contains(p);
            if (clicked) click = null;
            return clicked;
        }

        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(("label", text, style.name, position, color));

        public static void Label(Rect position, string text) => Label(position, text, skin.label);

        public static void DrawTexture(Rect position, Texture image) => drawn.Add(("texture", image.name, null, position, color));
    }

    // OnGUI runs once a frame here, for the repaint.
    public class Event
    {
        public static Event current = new Event();
        public EventType type = EventType.Repaint;
    }

    public enum EventType { Repaint }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle { name = "label" };
    }

    public class GUIStyle
    {
        public string name;
        public int fontSize;
        public FontStyle fontStyle;
    }

    public enum FontStyle { Normal, Bold, BoldAndItalic }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
