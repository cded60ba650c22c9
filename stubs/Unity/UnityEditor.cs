// Stand-in for Unity's UnityEditor and UnityEditor.SceneManagement API, written for the ForestDesigner
// window: only the members that the window calls. The asset database is the project folder on disk
// (the current directory); files are read when they are asked for, so there is no import step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public readonly string menuItem;

        public MenuItem(string itemName)
        {
            menuItem = itemName;
        }
    }

    public class EditorWindow : ScriptableObject
    {
        public Rect position => new Rect(0, 0, Screen.width, Screen.height);

        public static EditorWindow GetWindow(Type type)
        {
            EditorWindow window = EditorHost.windows.Find(open => open.GetType() == type);
            if (window is null)
            {
                window = (EditorWindow)CreateInstance(type);
                window.Show();
            }
            return window;
        }

        public void Show()
        {
            if (!EditorHost.windows.Contains(this))
                EditorHost.windows.Add(this);
        }
    }

    public enum ImportAssetOptions
    {
        Default,
        ForceUpdate
    }

    public static class AssetDatabase
    {
        static readonly Dictionary<string, string> paths = new Dictionary<string, string>();

        public static string[] FindAssets(string filter)
        {
            return FindAssets(filter, new[] { "Assets" });
        }

        // Every file under the folders whose name without extension holds the filter, in any case.
        public static string[] FindAssets(string filter, string[] searchInFolders)
        {
            // The filter is matched as a plain case-insensitive substring of file names, unlike
            // Unity, where it is a search string that can also take type and label terms such as
            // t:Sprite.
            return searchInFolders.Where(Directory.Exists)
                .SelectMany(folder => Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                .Where(file => Path.GetFileNameWithoutExtension(file).Contains(filter, StringComparison.OrdinalIgnoreCase))
                .Select(file => file.Replace('\\', '/'))
                .OrderBy(file => file, StringComparer.Ordinal)
                .Select(GUIDOf)
                .ToArray();
        }

        public static string GUIDToAssetPath(string guid)
        {
            return paths.TryGetValue(guid, out string path) ? path : "";
        }

        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            if (!File.Exists(assetPath))
                return null;
            if (Path.GetExtension(assetPath).ToLowerInvariant() == ".prefab" && type == typeof(GameObject))
                return PrefabUtility.Read(assetPath, false);
            if (!IsImage(assetPath))
                return null;
            Texture2D texture = Texture2D.Read(assetPath);
            if (type == typeof(Sprite))
                return new Sprite { name = texture.name, texture = texture, assetPath = assetPath };
            return type == typeof(Texture2D) ? texture : null;
        }

        public static bool DeleteAsset(string path)
        {
            if (!File.Exists(path))
                return false;
            File.Delete(path);
            return true;
        }

        public static bool IsValidFolder(string path)
        {
            return Directory.Exists(path);
        }

        public static string CreateFolder(string parentFolder, string newFolderName)
        {
            string path = parentFolder + "/" + newFolderName;
            Directory.CreateDirectory(path);
            return GUIDOf(path);
        }

        /// <summary>
        /// Empty here because files are read from disk when asked for; in Unity it rescans changed
        /// assets.
        /// </summary>
        public static void Refresh()
        {
        }

        /// <summary>
        /// Does nothing and ignores the options, where Unity reimports the asset.
        /// </summary>
        public static void ImportAsset(string path, ImportAssetOptions options)
        {
        }

        internal static bool IsImage(string path)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            return extension == ".png" || extension == ".psd";
        }

        static string GUIDOf(string path)
        {
            // The GUID is an MD5 hash of the path, so it changes if the file moves; Unity keeps an
            // asset's GUID in its .meta file.
            string guid = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(path))).ToLowerInvariant();
            paths[guid] = path;
            return guid;
        }
    }

    public enum TextureImporterType
    {
        Default,
        Sprite
    }

    public enum SpriteImportMode
    {
        None,
        Single
    }

    public class AssetImporter
    {
        // Images get a TextureImporter holding the settings that are set on it.
        public static AssetImporter GetAtPath(string path)
        {
            // Each call makes a fresh importer, so settings set on it are neither kept nor applied
            // to the image, unlike Unity, where they take effect on reimport.
            return File.Exists(path) && AssetDatabase.IsImage(path) ? new TextureImporter() : null;
        }
    }

    public sealed class TextureImporter : AssetImporter
    {
        public TextureWrapMode wrapMode { get; set; }

        public TextureImporterType textureType { get; set; }

        public int maxTextureSize { get; set; }

        public float spritePixelsPerUnit { get; set; }

        public FilterMode filterMode { get; set; }

        public bool isReadable { get; set; }

        public SpriteImportMode spriteImportMode { get; set; }

        public Vector2 spritePivot { get; set; }
    }

    // A prefab file is one line an object, depth first: depth, name, local position, local scale,
    // the renderer's sprite path ("" for no renderer, "-" for no sprite) and colour, separated by tabs.
    public static class PrefabUtility
    {
        /// <summary>
        /// The prefab is written as tab-separated text, not as Unity's YAML.
        /// </summary>
        public static GameObject CreatePrefab(string path, GameObject go)
        {
            File.WriteAllLines(path, Lines(go.transform, 0));
            return Read(path, false);
        }

        public static Object InstantiatePrefab(Object assetComponentOrGameObject)
        {
            return Read(assetComponentOrGameObject.assetPath, true);
        }

        static IEnumerable<string> Lines(Transform transform, int depth)
        {
            SpriteRenderer renderer = transform.GetComponent<SpriteRenderer>();
            Vector3 p = transform.localPosition, s = transform.localScale;
            string sprite = "", color = "1 1 1 1";
            if (renderer)
            {
                sprite = renderer.sprite ? renderer.sprite.assetPath : "-";
                color = Numbers(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a);
            }
            string line = string.Join("\t", depth, transform.name, Numbers(p.x, p.y, p.z), Numbers(s.x, s.y, s.z), sprite, color);
            return transform.children.SelectMany(child => Lines(child, depth + 1)).Prepend(line);
        }

        // The root is named after the file, as the editor names a prefab and its instances.
        internal static GameObject Read(string path, bool inScene)
        {
            List<Transform> open = new List<Transform>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split('\t');
                int depth = int.Parse(fields[0]);
                GameObject go = new GameObject(depth == 0 ? Path.GetFileNameWithoutExtension(path) : fields[1], inScene && depth == 0) { assetPath = path };
                float[] p = Floats(fields[2]), s = Floats(fields[3]), c = Floats(fields[5]);
                go.transform.localPosition = new Vector3(p[0], p[1], p[2]);
                go.transform.localScale = new Vector3(s[0], s[1], s[2]);
                if (fields[4] != "")
                {
                    SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
                    renderer.sprite = (Sprite)AssetDatabase.LoadAssetAtPath(fields[4], typeof(Sprite));
                    renderer.color = new Color(c[0], c[1], c[2], c[3]);
                }
                open.RemoveRange(depth, open.Count - depth);
                if (depth > 0)
                    go.transform.SetParent(open[depth - 1], false);
                open.Add(go.transform);
            }
            return open[0].gameObject;
        }

        static string Numbers(params float[] values)
        {
            return string.Join(" ", values.Select(value => value.ToString("R", CultureInfo.InvariantCulture)));
        }

        static float[] Floats(string numbers)
        {
            return numbers.Split(' ').Select(number => float.Parse(number, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    public static class Selection
    {
        public static GameObject activeGameObject { get; set; }
    }

    public static class EditorGUILayout
    {
        public static void LabelField(string label, params GUILayoutOption[] options)
        {
            EditorHost.Draw("label " + label);
        }

        public static float Slider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            value = Math.Clamp(EditorHost.TakeSlide() ?? value, leftValue, rightValue);
            EditorHost.Draw("slider " + value);
            return value;
        }
    }

    public static class EditorGUI
    {
        public static bool Toggle(Rect position, string label, bool value)
        {
            value = EditorHost.TakeToggle() ?? value;
            EditorHost.Draw("toggle " + label + ": " + value);
            return value;
        }

        public static void DrawPreviewTexture(Rect position, Texture2D texture)
        {
            EditorHost.Draw("preview " + EditorHost.NameOf(texture) + " " + position.width + "x" + position.height);
        }
    }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager
    {
        public static bool MarkAllScenesDirty()
        {
            EditorHost.sceneDirty = true;
            return true;
        }
    }
}
