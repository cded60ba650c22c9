// The start: plays the editor's part for the ForestDesigner window. It opens the window by its menu
// item, turns each typed command into a GUI event, and prints what the window drew and the scene.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;

const string Help = "commands: a button's image name as printed (Btn_Trees, PosButton14, ...) clicks it; slider VALUE; toggle; select PATH; select; quit";

// The stubs read Assets/ and PlayerPrefs.txt relative to the current directory, so the first
// argument picks the project folder.
Directory.SetCurrentDirectory(args.Length > 0 ? args[0] : ".");
EditorHost.ExecuteMenuItem("Window/2D Forest Designer");
// The menu item is expected to have opened a window, and the first one in the host's list is the
// one driven below.
EditorWindow window = EditorHost.Windows[0];
// A send with no event still runs the two OnGUI passes, so Drawn holds the first frame before it
// is printed.
EditorHost.Send(window);
Print("window opened");

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    // Splitting at most once keeps everything after the first space as the argument, so a path
    // such as /A/B C stays whole. A blank line gives no words and an empty command.
    string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    string command = words.FirstOrDefault() ?? "";
    string argument = words.Length > 1 ? words[1] : null;
    // This is the last drawn toggle line, ending in its current value. The toggle command sends
    // the opposite, so "toggle Show: True" sends false.
    string toggle = EditorHost.Drawn.FirstOrDefault(drawn => drawn.StartsWith("toggle "));
    GameObject selected = argument == null ? null : GameObject.Find(argument);
    // A bare word matching a drawn button image is tried first, so it wins over the command words.
    // Select with a path applies only when Find resolves it.
    if (argument == null && EditorHost.Drawn.Contains("button " + command))
        EditorHost.Send(window, clickImage: command);
    else if (command == "slider" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
        && EditorHost.Drawn.Any(drawn => drawn.StartsWith("slider ")))
        EditorHost.Send(window, sliderValue: value);
    else if (command == "toggle" && argument == null && toggle != null)
        EditorHost.Send(window, toggleValue: !toggle.EndsWith("True"));
    else if (command == "select" && (argument == null || selected))
    {
        // With no argument, selected is null, which clears the selection.
        Selection.activeGameObject = selected;
        // Setting the selection is not an event, so a plain send is needed for the window to
        // redraw with it.
        EditorHost.Send(window);
    }
    else
    {
        Console.WriteLine(Help);
        continue;
    }
    Print(line.Trim());
}

static void Print(string step)
{
    Console.WriteLine("== " + step + " ==");
    Console.WriteLine("window:");
    foreach (string drawn in EditorHost.Drawn)
        Console.WriteLine("  " + drawn);
    Console.WriteLine("scene" + (EditorHost.SceneDirty ? " (changed)" : "") + ":");
    foreach (GameObject root in EditorHost.SceneRoots)
        PrintObject(root.transform, "  ");
    Console.WriteLine("selection: " + (Selection.activeGameObject ? Selection.activeGameObject.name : "none"));
}

static void PrintObject(Transform transform, string indent)
{
    SpriteRenderer renderer = transform.GetComponent<SpriteRenderer>();
    // Positions and scales are local, relative to the parent printed above.
    Console.WriteLine(indent + transform.name + "  at " + Numbers(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z)
        + "  scale " + Numbers(transform.localScale.x, transform.localScale.y, transform.localScale.z)
        + (renderer && renderer.sprite ? "  sprite " + renderer.sprite.name : ""));
    for (int i = 0; i < transform.childCount; ++i)
        PrintObject(transform.GetChild(i), indent + "  ");
}

static string Numbers(params float[] values)
{
    // Up to three decimals with a dot whatever the locale: 1.23456 prints 1.235 and 2 prints 2.
    return "(" + string.Join(", ", values.Select(value => value.ToString("0.###", CultureInfo.InvariantCulture))) + ")";
}
