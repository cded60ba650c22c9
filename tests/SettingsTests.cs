/*
 * Covers the settings page. The Auto Select toggle must stop selection after Back, be saved to the
 * prefs file and be restored when the window is reopened. Save All Textures must ask for
 * confirmation and then bake every piece in all three groups.
 */
using System.IO;
using UnityEditor;
using UnityEngine;
using Xunit;

public class SettingsTests : WindowTest
{
    [Fact]
    public void AutoSelectOffStopsSelectingAfterBackAndIsKeptInThePrefs()
    {
        Open();
        Click("Btn_Settings");
        // Sending the toggle value while the settings page is drawn turns Auto Select off.
        EditorHost.Send(window, toggleValue: false);
        Click("Btn_Back", "Btn_Trees", "Btn_GenTree");

        Assert.False(Selection.activeGameObject);
        // The saved value for off is 2, stored as a line in the prefs file.
        Assert.Contains("HPFDautoSelectGameObject=2", File.ReadAllLines("PlayerPrefs.txt"));

        EditorHost.NewScene();
        // Reopening in a new scene with the saved prefs text must show the toggle still off.
        Open(File.ReadAllText("PlayerPrefs.txt"));
        Click("Btn_Settings");
        Assert.Contains("toggle Auto Select Game Object: False", EditorHost.Drawn);
    }

    [Fact]
    public void SaveAllTexturesBakesEveryPieceThatStillHasParts()
    {
        Open();
        Click("Btn_Trees", "Btn_GenTree", "Btn_Back", "Btn_Plants", "Btn_GenPlant", "Btn_Back", "Btn_Rocks", "Btn_GenRocks", "Btn_Back");
        // The first click only shows the warning preview; the second click does the bake and
        // returns to the settings page.
        Click("Btn_Settings", "Btn_SaveAllTextures");
        Assert.Contains("preview Btn_SaveAllWarning 200x200", EditorHost.Drawn);
        Click("Btn_SaveAllTextures");

        Assert.Contains("label Gobal Scale:", EditorHost.Drawn);
        foreach (string group in new[] { "TREES", "PLANTS", "ROCKS" })
        {
            Transform piece = Find("/ForestDesigner/" + group).GetChild(0);
            // After the bake, each piece has no parts left and carries a single _HQ sprite.
            Assert.Equal(0, piece.childCount);
            Assert.EndsWith("_HQ", piece.GetComponent<SpriteRenderer>().sprite.name);
        }
    }
}
