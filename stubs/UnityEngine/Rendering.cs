// Stand-in for the game engine's rendering and sound side. Nothing is drawn or played: the camera does
// the orthographic screen/world arithmetic, TextMesh is measured by character counts, art is a named
// placeholder, and a played sound is printed.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's camera, renderers, text and sound without drawing or playing anything:
    /// the camera converts screen pixels to world units by orthographic arithmetic, renderer bounds
    /// come from measuring a TextMesh, and a played sound prints its clip name.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left }
    public enum FontStyle { Normal }
    public enum TextureFormat { RGB24 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get { return Player.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// This stub always uses orthographic arithmetic and ignores the camera's rotation and the
        /// orthographic flag, while Unity projects through the camera's full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var p = transform.position;
            return new Vector3(p.x + (s.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect,
                p.y + (s.y / pixelHeight - 0.5f) * 2 * orthographicSize, p.z + s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3(((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f) * pixelWidth,
                ((w.y - p.y) / (2 * orthographicSize) + 0.5f) * pixelHeight, w.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(s), transform.rotation * Vector3.forward); }
    }

    public class Renderer : Behaviour
    {
        public Material material;

        /// <summary>World bounds; measured for a TextMesh, an empty box at the position otherwise.</summary>
        public Bounds bounds
        {
            // A renderer without a TextMesh gets an empty box here, unlike Unity, which bounds the
            // drawn mesh or sprite.
            get
            {
                var text = GetComponent<TextMesh>();
                return text == null ? new Bounds(transform.position, new Vector3()) : text.Measure();
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public int renderQueue = 2000;
        public Material(string name) { this.name = name; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }
        // Nothing is rendered here, so the screen read leaves the texture blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Font : Object
    {
        public Material material;
        public Font(string name) { this.name = name; material = new Material(name); }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public TextAlignment alignment;
        public TextAnchor anchor;
        public float characterSize = 1;
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float lineSpacing = 1;
        public float offsetZ;
        public bool richText = true;
        public int tabSize = 4;

        // A character is half the character size wide; a line is the character size times the
        // line spacing tall; a line runs to its last non-space character.
        internal Bounds Measure()
        {
            if (text.Length == 0) return new Bounds(transform.position, new Vector3());
            var lines = text.Split('\n');
            float width = lines.Max(l => l.TrimEnd(' ').Length) * 0.5f * characterSize;
            float height = lines.Length * characterSize * lineSpacing;
            var s = transform.lossyScale;
            return new Bounds(transform.position, new Vector3(Math.Abs(width * s.x), Math.Abs(height * s.y)));
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public void Play() { Console.WriteLine("Sound: " + clip.name); }
    }
}
