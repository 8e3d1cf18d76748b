// Stand-in for Unity's API (UnityEngine): textures with real pixels, sprites, materials, the canvas
// group and the labels of GUI (kept for the player to print; nothing is rendered).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point }

    public enum TextureWrapMode { Clamp }

    public class Texture2D : Object
    {
        // Made on the first SetPixel: until then every pixel is clear.
        Color[] pixels;

        public int width { get; }
        public int height { get; }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Coordinates past an edge are clamped to it.
        public Color GetPixel(int x, int y) => pixels == null ? default : pixels[index(x, y)];

        public void SetPixel(int x, int y, Color color)
        {
            pixels ??= new Color[width * height];
            pixels[index(x, y)] = color;
        }

        // Unity uploads the pixels to the graphics card here; there is none.
        public void Apply() { }

        int index(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = "" };
        }
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }
    }
}
