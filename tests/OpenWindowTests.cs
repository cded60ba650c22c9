/*
 * Checks how the window opens, through its menu item or through Init. In each case it must draw
 * the main menu and either build the ForestDesigner root with its TREES, PLANTS and ROCKS groups
 * or reuse a root already in the scene. Each test starts from the fresh scene and project copy
 * that the base class makes.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class OpenWindowTests : WindowTest
{
    [Fact]
    public void MenuItemOpensTheMainMenuAndBuildsTheGroupsInAFreshScene()
    {
        Open();

        Assert.Equal(new[] { "button Btn_Trees", "button Btn_Plants", "button Btn_Rocks", "button Btn_Settings" }, EditorHost.Drawn);
        Assert.Equal(new[] { "ForestDesigner" }, EditorHost.SceneRoots.Select(root => root.name));
        Assert.Equal(new[] { "TREES", "PLANTS", "ROCKS" }, Names(Find("ForestDesigner")));
    }

    [Fact]
    public void InitOpensTheWindowAndBackReusesTheExistingRoot()
    {
        ForestDesigner.Init();
        // Init is called directly rather than through Open, so the test takes the single window
        // itself and sends one event to get the first drawing before it clicks.
        window = EditorHost.Windows.Single();
        EditorHost.Send(window);
        Click("Btn_Trees", "Btn_GenTree", "Btn_Back");

        Assert.Contains("button Btn_Settings", EditorHost.Drawn);
        Assert.Single(EditorHost.SceneRoots);
        Assert.Equal(new[] { "TREES", "PLANTS", "ROCKS" }, Names(Find("ForestDesigner")));
        Assert.Single(Names(Find("/ForestDesigner/TREES")));
    }

    [Fact]
    public void OpeningOverARootAlreadyInTheSceneReusesItAndSettingsOpens()
    {
        // This root has no groups under it; the later assertion that there is a single scene root
        // shows that opening the window attaches to it instead of adding a second root.
        new GameObject("ForestDesigner");
        Open();
        Click("Btn_Settings");

        Assert.Contains("label Gobal Scale:", EditorHost.Drawn);
        Assert.Single(EditorHost.SceneRoots);
    }
}
