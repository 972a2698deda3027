// Stand-in for Unity's graphics and audio types (see Object.cs): plain data, nothing is drawn or
// played.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public FilterMode filterMode = FilterMode.Bilinear;
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        /// <summary>
        /// Does nothing here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub; Unity returns null for one it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader { get; }
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material(Shader shader) { this.shader = shader; }

        public void SetInt(string name, int value) => ints[name] = value;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
        public int sortingOrder;
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public Material material;
        public int sortingOrder;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }

    public enum TextAnchor { MiddleLeft, MiddleCenter }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5 }
}
