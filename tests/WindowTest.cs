/*
 * Base class that runs every window test in isolation, with test parallelization turned off for
 * the whole assembly. It gives the tests shared helpers for opening the window, clicking buttons
 * by image, finding scene objects and reading child names and pixel colours.
 */
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test works in a temporary copy of the project folder, made its current directory, and drives
// the window as the start does: opened by its menu item, clicked by button images.
public abstract class WindowTest : IDisposable
{
    readonly string previousDirectory = Directory.GetCurrentDirectory();
    /// <summary>
    /// Each test instance gets its own folder name, so no two tests share files.
    /// </summary>
    readonly string project = Path.Combine(Path.GetTempPath(), "hpfd-test-" + Guid.NewGuid().ToString("N"));
    protected EditorWindow window;

    protected WindowTest()
    {
        string source = AppContext.BaseDirectory;
        // Climbs up from the test binaries to the first folder holding
        // Assembly-CSharp-Editor.csproj, which is taken as the project root.
        while (!File.Exists(Path.Combine(source, "Assembly-CSharp-Editor.csproj")))
            source = Path.GetDirectoryName(source);
        foreach (string file in Directory.GetFiles(Path.Combine(source, "Assets"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(project, Path.GetRelativePath(source, file));
            // Prefab and SavedImages files are left out, so each test starts with none of them.
            if (copy.Contains("/Prefab/") || copy.Contains("/SavedImages/"))
                continue;
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Relative paths such as Assets/... and PlayerPrefs.txt resolve inside the copy from here
        // on.
        Directory.SetCurrentDirectory(project);
        EditorHost.NewScene();
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(previousDirectory);
        // The current directory is restored before the copy is deleted, so the delete does not run
        // inside the folder it removes.
        Directory.Delete(project, true);
    }

    protected void Open(string prefs = "")
    {
        // Writing the prefs file before opening sets the window's saved settings; the empty
        // default starts with none.
        File.WriteAllText("PlayerPrefs.txt", prefs);
        Assert.True(EditorHost.ExecuteMenuItem("Window/2D Forest Designer"));
        window = EditorHost.Windows.Single();
        // One event gives the first drawing, which Click later checks buttons against.
        EditorHost.Send(window);
    }

    // Clicks each button in turn; each must be on the page.
    protected void Click(params string[] images)
    {
        foreach (string image in images)
        {
            // A button that is not drawn fails the test instead of being clicked silently.
            Assert.Contains("button " + image, EditorHost.Drawn);
            EditorHost.Send(window, clickImage: image);
        }
    }

    protected static Transform Find(string path)
    {
        GameObject found = GameObject.Find(path);
        // The GameObject is tested through Unity's bool conversion, with the path shown if it
        // fails.
        Assert.True(found, path);
        return found.transform;
    }

    protected static string Rgba(Color color)
    {
        // Channels are scaled to 0-255 and rounded, so 0.5 becomes 128.
        return string.Join(" ", new[] { color.r, color.g, color.b, color.a }.Select(channel => (int)Math.Round(channel * 255)));
    }

    protected static string[] Names(Transform transform)
    {
        return Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).name).ToArray();
    }
}
