// Stand-in for the Unity editor's side of a window, written for the ForestDesigner window: the host
// opens a window by its menu item, sends it one input event per OnGUI pass and reads back what the
// pass drew and the scene. The start (example/) and the tests drive the window through this alone.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    public static class EditorHost
    {
        internal static readonly List<EditorWindow> windows = new List<EditorWindow>();
        internal static bool sceneDirty;
        static readonly List<string> drawn = new List<string>();
        static string click;
        static float? slide;
        static bool? toggle;

        public static IReadOnlyList<EditorWindow> Windows => windows;

        // What the last pass drew, in order: "label TEXT", "button IMAGE", "box IMAGE WxH",
        // "preview IMAGE WxH", "slider VALUE", "toggle LABEL: VALUE".
        public static IReadOnlyList<string> Drawn => drawn;

        public static IEnumerable<GameObject> SceneRoots => Transform.roots.Select(root => root.gameObject);

        public static bool SceneDirty => sceneDirty;

        public static void NewScene()
        {
            Transform.roots.Clear();
            windows.Clear();
            Selection.activeGameObject = null;
            sceneDirty = false;
        }

        // Runs the method that the editor's assembly puts under this menu path.
        public static bool ExecuteMenuItem(string menuPath)
        {
            MethodInfo item = Assembly.Load("Assembly-CSharp-Editor").GetTypes()
                .SelectMany(type => type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                .FirstOrDefault(method => method.GetCustomAttribute<MenuItem>()?.menuItem == menuPath);
            item?.Invoke(null, null);
            return item is not null;
        }

        // One OnGUI pass with the event (a click on the button showing that image, a slider value or a
        // toggle value), then one pass to redraw, as the editor repaints after an event.
        public static void Send(EditorWindow window, string clickImage = null, float? sliderValue = null, bool? toggleValue = null)
        {
            click = clickImage;
            slide = sliderValue;
            toggle = toggleValue;
            OnGUI(window);
            click = null;
            slide = null;
            toggle = null;
            OnGUI(window);
        }

        static void OnGUI(EditorWindow window)
        {
            drawn.Clear();
            window.GetType().GetMethod("OnGUI", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(window, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Draw(string what)
        {
            drawn.Add(what);
        }

        internal static string NameOf(Texture2D image)
        {
            return image ? image.name : "(no image)";
        }

        internal static bool TakeClick(Texture2D image)
        {
            if (click is null || NameOf(image) != click)
                return false;
            click = null;
            return true;
        }

        internal static float? TakeSlide()
        {
            float? value = slide;
            slide = null;
            return value;
        }

        internal static bool? TakeToggle()
        {
            bool? value = toggle;
            toggle = null;
            return value;
        }
    }
}
