/*
 * Checks two rule sets of the window. One is how GenerateObjectName picks the next or previous
 * design name, read back from the window's private field by reflection. The other is how the Save
 * Texture bake crops and pads a piece, and which pixels the greyscale and medium-quality copies
 * keep, checked on a hand-made one-part rock.
 */
using System.IO;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using Xunit;

public class RuleTests : WindowTest
{
    [Theory]
    [InlineData("treeRoots", true, 5, "01", "01", "HPFD_TRT01N_BR0101HN_0")]
    [InlineData("treeRoots", false, 1, "01", "01", "HPFD_TRT05N_BR0101HN_0")]
    [InlineData("treeTop", true, 1, "01", "01", "HPFD_TTP02N_BR0101HN_0")]
    [InlineData("treeLeavesBulk", false, 3, "02", "03", "HPFD_TTP02S_BG0302HN_0")]
    [InlineData("rocks", true, 4, "02", "01", "HPFD_RCK02N_MD0101HN_0")]
    [InlineData("plants", false, 1, "01", "01", "HPFD_BSH01S_EV0501HN_0")]
    [InlineData("treeLeavesBulk", true, 1, "01", "09", "blankimage4test_0")]
    public void GenerateObjectNameStepsThroughDesignsWrappingRoundAndFallsBackToTheBlank(string kind, bool next, int current, string one, string two, string expected)
    {
        Open();
        ForestDesigner designer = (ForestDesigner)window;
        // Leaves and plants take season S and the others take N, which matches the S and N in the
        // expected names.
        string season = kind == "treeLeavesBulk" || kind == "plants" ? "S" : "N";

        designer.GenerateObjectName(kind, false, next, season, "H", current, one, two);

        // The chosen name is only stored in the private field theCreationFileName, so the test
        // reads it through reflection.
        Assert.Equal(expected, typeof(ForestDesigner).GetField("theCreationFileName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(designer));
    }

    // A rock piece of one part drawn from a 47 x 23 image: its left half opaque (0.8, 0.4, 0.6), its
    // right half at alpha 0.5.
    Transform BakeOnePartRock()
    {
        Texture2D art = new Texture2D(47, 23);
        for (int y = 0; y < art.height; ++y)
            for (int x = 0; x < art.width; ++x)
                art.SetPixel(x, y, x < 24 ? new Color(0.8f, 0.4f, 0.6f, 1) : new Color(0.8f, 0.4f, 0.6f, 0.5f));
        // The image is written under Rocks_N so that LoadAssetAtPath below can load it as a sprite
        // from the copied project.
        File.WriteAllBytes("Assets/HPFD/Modular/Rocks_N/HPFD_TestPart_0.png", art.EncodeToPNG());
        Open();
        Transform rocks = Find("/ForestDesigner/ROCKS");
        // The piece is built by hand inside ROCKS, so the bake sees exactly one part with a known
        // image.
        GameObject piece = new GameObject("HPFD_Rocks_1");
        piece.transform.SetParent(rocks, false);
        GameObject part = new GameObject("HPFD_TestPart_0");
        part.AddComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath("Assets/HPFD/Modular/Rocks_N/HPFD_TestPart_0.png", typeof(Sprite));
        part.transform.SetParent(piece.transform, false);

        Click("Btn_Rocks", "Btn_SaveTexture");
        return rocks.GetChild(0);
    }

    [Fact]
    public void TheBakeCropsToTheContentPaddedToAMultipleOfFour()
    {
        Transform piece = BakeOnePartRock();

        // The first row and column of a part are not drawn: content spans 1..46 x 1..22.
        Texture2D image = piece.GetComponent<SpriteRenderer>().sprite.texture;
        // The content is 46 x 22, and padding each side up to a multiple of four gives 48 x 24.
        Assert.Equal((48, 24), (image.width, image.height));
        Assert.Equal(new Vector3(0.25f, 0.13f, 0), piece.localPosition);
    }

    [Fact]
    public void LowerQualityAndGreyscaleCopiesKeepOnlyPixelsAboveAlphaPointEight()
    {
        Transform piece = BakeOnePartRock();
        SpriteRenderer renderer = piece.GetComponent<SpriteRenderer>();
        // The bake keeps the half-transparent pixels as they are.
        Assert.Equal("204 102 153 128", Rgba(renderer.sprite.texture.GetPixel(30, 2)));

        Click("Btn_Greyscale");
        // The opaque left pixel becomes grey 102, while the right pixel, at alpha 0.5 below the
        // 0.8 cut, is cleared to zero.
        Assert.Equal("102 102 102 255", Rgba(renderer.sprite.texture.GetPixel(2, 2)));
        Assert.Equal("0 0 0 0", Rgba(renderer.sprite.texture.GetPixel(30, 2)));

        // The medium-quality copy keeps the opaque pixel at (1, 1) at full alpha and clears the
        // one at (15, 1).
        Click("Btn_ChangeNormal", "Btn_QualityM");
        Assert.Equal("204 102 153 255", Rgba(renderer.sprite.texture.GetPixel(1, 1)));
        Assert.Equal("0 0 0 0", Rgba(renderer.sprite.texture.GetPixel(15, 1)));
    }
}
