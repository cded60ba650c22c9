// Stand-in for Unity's UnityEngine API, written for the ForestDesigner window: only the members that
// the window calls, each doing the work the window relies on (scene objects, pixels, prefs, GUI calls).
// It is not Unity and renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;
using UnityEditor;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string assetPath;

        public virtual string name { get; set; }

        internal virtual bool alive => !destroyed;

        /// <summary>
        /// Only a GameObject can be destroyed here, and a component fails the cast, while Unity
        /// also destroys components.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            ((GameObject)obj).Destroy();
        }

        // A destroyed object equals null and is false, as in the editor.
        public static implicit operator bool(Object obj)
        {
            return !(obj is null) && obj.alive;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj && this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type);
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene)
                Transform.roots.Add(transform);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // By name anywhere in the scene; a name with '/' is a path, from the scene's root when it
        // starts with '/'.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (Transform start in name.StartsWith("/") ? Transform.roots : Transform.roots.SelectMany(root => root.Tree()))
            {
                Transform found = start.name == parts[0] ? start : null;
                for (int i = 1; found is not null && i < parts.Length; ++i)
                    found = found.children.Find(child => child.name == parts[i]);
                if (found is not null)
                    return found.gameObject;
            }
            return null;
        }

        internal void Destroy()
        {
            transform.Siblings().Remove(transform);
            foreach (Transform part in transform.Tree())
                part.gameObject.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool alive => gameObject.alive;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public sealed class Transform : Component
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Local values are kept; the object becomes the parent's last child.
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            // worldPositionStays is ignored, unlike Unity, where true changes the local values to
            // keep the world position.
            Siblings().Remove(this);
            parent = newParent;
            Siblings().Add(this);
        }

        public int GetSiblingIndex()
        {
            return Siblings().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        internal List<Transform> Siblings()
        {
            return parent is null ? roots : parent.children;
        }

        internal IEnumerable<Transform> Tree()
        {
            return children.SelectMany(child => child.Tree()).Prepend(this);
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public sealed class Texture2D : Object
    {
        // RGBA, 8 bits a channel, rows stored top first as in an image file.
        readonly byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public int width { get; }

        public int height { get; }

        public Color GetPixel(int x, int y)
        {
            int i = Index(x, y);
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color color)
        {
            int i = Index(x, y);
            pixels[i] = ToByte(color.r);
            pixels[i + 1] = ToByte(color.g);
            pixels[i + 2] = ToByte(color.b);
            pixels[i + 3] = ToByte(color.a);
        }

        /// <summary>
        /// Does nothing, as SetPixel writes the stored pixels at once; Unity needs Apply to upload
        /// the changes to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps)
        {
        }

        public byte[] EncodeToPNG()
        {
            using MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        internal static Texture2D Read(string path)
        {
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Texture2D texture = new Texture2D(image.Width, image.Height) { name = Path.GetFileNameWithoutExtension(path), assetPath = path };
            image.Data.CopyTo(texture.pixels, 0);
            return texture;
        }

        // (0, 0) is the bottom-left pixel; coordinates outside the texture wrap round.
        int Index(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return ((height - 1 - y) * width + x) * 4;
        }

        static byte ToByte(float channel)
        {
            return (byte)Math.Round(Math.Clamp(channel, 0f, 1f) * 255);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color operator *(Color color, float factor)
        {
            return new Color(color.r * factor, color.g * factor, color.b * factor, color.a * factor);
        }

        public static Color operator *(Color one, Color two)
        {
            return new Color(one.r * two.r, one.g * two.g, one.b * two.b, one.a * two.a);
        }

        public static Color operator /(Color color, float divisor)
        {
            return new Color(color.r / divisor, color.g / divisor, color.b / divisor, color.a / divisor);
        }

        public static Color operator +(Color one, Color two)
        {
            return new Color(one.r + two.r, one.g + two.g, one.b + two.b, one.a + two.a);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; }

        public float y { get; }

        public float width { get; }

        public float height { get; }
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public static class Mathf
    {
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static float value => (float)generator.NextDouble();

        // The maximum is excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive < maxExclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + value * (maxInclusive - minInclusive);
        }
    }

    // The size of the window being drawn.
    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, unlike Unity, where they follow the view being drawn.
        /// </summary>
        public static int width => 400;

        public static int height => 700;
    }

    // Kept as "key=value" lines in a file in the project folder, read and written on each call.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in a text file in the project folder, unlike Unity, which keeps prefs in a
        /// per-platform store such as the registry or a plist.
        /// </summary>
        const string PrefsFile = "PlayerPrefs.txt";

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(PrefsFile, prefs.Select(pref => pref.Key + "=" + pref.Value));
        }

        static Dictionary<string, int> Read()
        {
            if (!File.Exists(PrefsFile))
                return new Dictionary<string, int>();
            return File.ReadAllLines(PrefsFile).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
        }
    }

    public static class GUI
    {
        /// <summary>
        /// Returns the scroll position unchanged and clips nothing, so the view never scrolls,
        /// unlike Unity, which returns the position moved by input.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }
    }

    public sealed class GUILayoutOption
    {
        internal float width = -1, height = -1;
    }

    public static class GUILayout
    {
        /// <summary>
        /// Layout areas and groups are no-ops here, and controls are only recorded in order, not
        /// placed as in Unity.
        /// </summary>
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static bool Button(Texture2D image, params GUILayoutOption[] options)
        {
            EditorHost.Draw("button " + EditorHost.NameOf(image));
            return EditorHost.TakeClick(image);
        }

        public static void Box(Texture2D image, params GUILayoutOption[] options)
        {
            // With no options Max throws here, and a size left out is -1, while Unity lays the box
            // out at its content size.
            float width = options.Max(option => option.width), height = options.Max(option => option.height);
            EditorHost.Draw("box " + EditorHost.NameOf(image) + " " + width + "x" + height);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption { width = width };
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption { height = height };
        }
    }
}
