// Stand-in for the Unity engine (UnityEngine): materials, shaders, textures, meshes, audio clips, GL/GUI/Gizmos; blank placeholders that draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static int maxLOD = int.MaxValue;
        static Shader() { PlayerLoop.ResetActions.Add(() => maxLOD = int.MaxValue); }
        public Shader() { }
        public static int globalMaximumLOD { get => maxLOD; set => maxLOD = value; }
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, where Shader.Find returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1f, 1f);
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        internal Material(Material source) : this(source.shader)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            foreach (var f in source.floats) floats[f.Key] = f.Value;
        }
        public void SetFloat(string property, float value) { floats[property] = value; }
        /// <summary>
        /// Always true here, whatever the pass, unlike Unity, where SetPass can return false.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
    }

    public class Mesh : Object { }

    // A blank clip: a name and a length in seconds.
    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord(Vector3 v) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
    }

    public static class GUI
    {
        static GUI() { PlayerLoop.ResetActions.Add(() => color = Color.white); }
        public static Color color = Color.white;
        public static void Box(Rect position, string text) { }
    }

    public static class Gizmos
    {
        static Gizmos() { PlayerLoop.ResetActions.Add(() => color = Color.white); }
        public static Color color = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
