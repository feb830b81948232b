// Stand-in for the Unity engine: immediate-mode GUI records, textures, UI text and animator.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin;

        /// <summary>What GUI.Button drew this frame: its rect and the name of its background.</summary>
        public static readonly List<(Rect rect, string background)> drawn = new List<(Rect, string)>();

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawn.Add((position, style.normal.background?.name));
            return false;
        }
    }

    public class GUISkin : Object { }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public enum TextAnchor { UpperCenter }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Animator : Component { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
