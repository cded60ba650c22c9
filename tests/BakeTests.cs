/*
 * Drives the forest window through its buttons and checks what baking a generated piece leaves
 * behind. The baked piece gets a ten-digit suffix and is flattened to one sprite, with a prefab
 * and a PNG on disk. A preference picks which quality copy the piece shows. The third test walks
 * the baked sprite through medium, low, greyscale and back, then turns it back into its parts and
 * saves again. Opening the window, clicking buttons by image name in order and finding objects by
 * path go through helpers from WindowTest.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class BakeTests : WindowTest
{
    static Sprite SpriteOf(Transform piece)
    {
        return piece.GetComponent<SpriteRenderer>().sprite;
    }

    [Fact]
    public void SaveTextureWritesThePrefabAndImageAndFlattensThePieceInItsSlot()
    {
        Open();
        Click("Btn_Trees", "Btn_GenTree", "Btn_GenTree", "PosButton14", "PosButton14", "Btn_SaveTexture");

        // A leading slash makes the path start at the scene root.
        Transform trees = Find("/ForestDesigner/TREES");
        // Only the piece at index 0 is baked, and the other generated tree keeps its numbered name
        // at index 1.
        Assert.Equal("HPFD_Trees_2", trees.GetChild(1).name);
        Transform piece = trees.GetChild(0);
        Assert.Matches("^HPFD_Trees_[0-9]{10}$", piece.name);
        Assert.Equal(0, piece.childCount);
        Assert.Equal(piece.name + "_HQ", SpriteOf(piece).name);
        Assert.True(File.Exists("Assets/HPFD/Prefab/" + piece.name + ".prefab"));
        // The saved image is read back from disk through the asset database.
        Texture2D image = (Texture2D)AssetDatabase.LoadAssetAtPath("Assets/HPFD/SavedImages/" + piece.name + "_HQ.png", typeof(Texture2D));
        // Roots at the bottom, the top or its leaves above them, in the art's colours.
        Assert.Equal("120 72 30 255", Rgba(image.GetPixel(100, 10)));
        Assert.Contains(Rgba(image.GetPixel(100, image.height - 10)), new[] { "90 60 40 255", "40 140 50 255" });
    }

    /// <summary>
    /// A pref value of 1 gives the _MQ copy and 2 gives the _LQ copy.
    /// </summary>
    [Theory]
    [InlineData(1, "_MQ")]
    [InlineData(2, "_LQ")]
    public void QualityPrefPicksTheBakedCopyAndSettingsWriteItBackUnderItsName(int quality, string tag)
    {
        Open("HPFDdefaultQualityInt=" + quality);
        Click("Btn_Plants", "Btn_GenPlant", "Btn_SaveTexture");

        Assert.EndsWith(tag, SpriteOf(Find("/ForestDesigner/PLANTS").GetChild(0)).name);

        Click("Btn_Back", "Btn_Settings", "Btn_Back");
        string[] prefs = File.ReadAllLines("PlayerPrefs.txt");
        Assert.Contains("HPFDdefaultQualityInt=" + quality, prefs);
        // The setting is saved under the HPFD-prefixed key only.
        Assert.DoesNotContain(prefs, pref => pref.StartsWith("defaultQualityInt"));
    }

    [Fact]
    public void AfterABakeQualityGreyscaleMakeEditableAndSavingAgainWork()
    {
        Open();
        Click("Btn_Plants", "Btn_GenPlant");
        Transform plants = Find("/ForestDesigner/PLANTS");
        string[] parts = Names(plants.GetChild(0));
        Click("Btn_SaveTexture");
        string name = plants.GetChild(0).name;
        Texture2D hq = SpriteOf(plants.GetChild(0)).texture;
        Assert.Contains(EditorHost.Drawn, drawn => drawn.StartsWith("box " + name + "_HQ "));

        Click("Btn_QualityM");
        Assert.Equal(name + "_MQ", SpriteOf(plants.GetChild(0)).name);
        // Medium halves the width and low cuts the height to a third, by integer division, so 201
        // pixels gives 100 and 67.
        Assert.Equal(hq.width / 2, SpriteOf(plants.GetChild(0)).texture.width);
        Assert.Contains("label Current Quality: MEDIUM Quality", EditorHost.Drawn);
        Click("Btn_QualityL");
        Assert.Equal(hq.height / 3, SpriteOf(plants.GetChild(0)).texture.height);
        Click("Btn_QualityH", "Btn_Greyscale");
        Assert.Equal(name + "_HQG", SpriteOf(plants.GetChild(0)).name);
        Click("Btn_ChangeNormal");
        Assert.Equal(name + "_HQ", SpriteOf(plants.GetChild(0)).name);

        Click("Btn_MakeEditable");
        Transform piece = plants.GetChild(0);
        Assert.Equal(name, piece.name);
        Assert.Equal(parts, Names(piece));
        Assert.Equal(new Vector3(-3, -3, 0), piece.localPosition);

        Click("Btn_SaveTexture");
        Assert.Equal(name, plants.GetChild(0).name);
        // The folder holds exactly that one file, so the second save leaves no other images.
        Assert.Equal(new[] { name + "_HQ.png" }, Directory.GetFiles("Assets/HPFD/SavedImages").Select(Path.GetFileName));
    }
}
