/*
 * Drives the tree, plant and rock pages through their buttons and checks the pieces that Generate
 * and the Randomize buttons leave in the scene. It checks their part names by pattern, their
 * positions, their child order, the Previous and Next stepping and the scale sliders. Every test
 * opens the window first, so each click acts on the root and groups that Open built.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

public class PieceTests : WindowTest
{
    [Fact]
    public void GenerateTreeBuildsRootsTopAndLeavesBesideTheSelection()
    {
        Open();
        Click("Btn_Trees", "Btn_GenTree");

        Transform tree = Find("/ForestDesigner/TREES/HPFD_Trees_1");
        // The first tree goes to (-5, -10, 0), and Generate leaves it selected so that the next
        // one can be placed relative to it.
        Assert.Equal(new Vector3(-5, -10, 0), tree.localPosition);
        Assert.Equal(tree.gameObject, Selection.activeGameObject);
        string[] parts = Names(tree);
        Assert.StartsWith("HPFD_TRT", parts[0]);
        Assert.Matches("^HPFD_TTP0[1-3]N_BR0101HN_0$", parts[1]);
        // Substring(8, 2) of a top name such as HPFD_TTP01N_BR0101HN_0 is "01", so every leaf must
        // come from the same design number as the top.
        Assert.All(parts.Skip(2), leaf => Assert.Matches("^HPFD_TTP" + parts[1].Substring(8, 2) + "S_BG0[1-3]0[1-3]HN_0$", leaf));
        // A bare top sits at z 0, a leafy one at z 1.
        Assert.Equal(parts.Length > 2 ? 1 : 0, tree.GetChild(1).localPosition.z);

        Click("Btn_GenTree");

        // The second tree lands 5 units right of the selected first one: -5 + 5 = 0.
        Assert.Equal(new Vector3(0, -10, 0), Find("/ForestDesigner/TREES/HPFD_Trees_2").localPosition);
    }

    [Fact]
    public void RandomizeReplacesTheTreeItsLeavesOrItsRootsInPlace()
    {
        Open();
        Click("Btn_Trees", "Btn_GenTree", "Btn_RandomTree");

        Transform tree = Find("/ForestDesigner/TREES").GetChild(0);
        Assert.Equal("HPFD_Trees_1", tree.name);
        Assert.Equal(new Vector3(-5, -10, 0), tree.localPosition);
        Assert.StartsWith("HPFD_TRT", tree.GetChild(0).name);
        Assert.StartsWith("HPFD_TTP", tree.GetChild(1).name);

        // Randomize Tree may leave blank placeholders until the next refresh.
        string[] kept = Names(tree).Where(name => name.Substring(12, 2) != "BG" && name != "blankimage4test_0").ToArray();
        Click("Btn_RandomLeaves");
        Assert.Equal(kept, Names(tree).Where(name => name.Substring(12, 2) != "BG"));

        // Substring(5, 3) is "TRT" only for root parts.
        kept = Names(tree).Where(name => name.Substring(5, 3) != "TRT").ToArray();
        Click("Btn_RandomRoots");
        // Random Roots leaves every other part in its order and adds exactly one new root as the
        // last child.
        Assert.Equal(kept.Append(Names(tree).Last()), Names(tree));
        Assert.StartsWith("HPFD_TRT", Names(tree).Last());
        Assert.Single(Names(tree), name => name.StartsWith("HPFD_TRT"));
    }

    [Fact]
    public void PlantsAndRocksAreGeneratedAndRandomizedInGroups()
    {
        Open();
        Click("Btn_Plants", "Btn_GenPlant");
        Transform plant = Find("/ForestDesigner/PLANTS/HPFD_Plant_1");
        Assert.InRange(plant.childCount, 1, 4);
        Assert.All(Names(plant), part => Assert.Matches("^HPFD_BSH01S_EV0[1-5]01HN_0$", part));
        // The first plant part sits at the piece's origin.
        Assert.Equal(new Vector3(0, 0, 0), plant.GetChild(0).localPosition);

        Click("Btn_RandomPlant");
        plant = Find("/ForestDesigner/PLANTS/HPFD_Plant_1");
        Assert.InRange(plant.childCount, 1, 4);
        Assert.Equal(new Vector3(-3, -3, 0), plant.localPosition);

        Click("Btn_Back", "Btn_Rocks", "Btn_GenRocks");
        Transform rocks = Find("/ForestDesigner/ROCKS/HPFD_Rocks_1");
        Assert.InRange(rocks.childCount, 1, 4);
        AssertRocksInFrontOrder(rocks);

        Click("Btn_RandomRocks");
        rocks = Find("/ForestDesigner/ROCKS/HPFD_Rocks_1");
        // A randomized rock piece has 3 to 5 parts, while a generated one has 1 to 4.
        Assert.InRange(rocks.childCount, 3, 5);
        AssertRocksInFrontOrder(rocks);
    }

    // One design set a group; each new rock is moved to the front, so the first one made, at z 0, is
    // the last child.
    static void AssertRocksInFrontOrder(Transform rocks)
    {
        // The first 10 characters, such as HPFD_RCK02, name the design, so all parts must share
        // one design.
        Assert.Single(Names(rocks).Select(name => name.Substring(0, 10)).Distinct());
        // With 3 rocks the children sit at z 2, 1 and 0.
        for (int i = 0; i < rocks.childCount; ++i)
            Assert.Equal(rocks.childCount - 1 - i, rocks.GetChild(i).localPosition.z);
    }

    [Fact]
    public void PreviousAndNextStepThroughTheGroupWrappingRound()
    {
        Open();
        Click("Btn_Trees", "Btn_GenTree", "Btn_GenTree", "Btn_GenTree");

        // After three Generates the page points at the first tree, so Next steps to 2, then 3,
        // then wraps back to 1, and both the label and the selection follow.
        foreach (string expected in new[] { "HPFD_Trees_2", "HPFD_Trees_3", "HPFD_Trees_1" })
        {
            Click("PosButton14");
            Assert.Contains("label " + expected, EditorHost.Drawn);
            Assert.Equal(expected, Selection.activeGameObject.name);
        }
        // Previous from the first tree wraps round to the last.
        Click("PosButton12");
        Assert.Contains("label HPFD_Trees_3", EditorHost.Drawn);
    }

    [Fact]
    public void ScaleSlidersScaleTheGroupAndTheRoot()
    {
        Open();
        Click("Btn_Rocks", "Btn_GenRocks");
        // The rocks page slider scales the ROCKS group in x and y and leaves z at 1.
        EditorHost.Send(window, sliderValue: 0.5f);
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), Find("/ForestDesigner/ROCKS").localScale);

        Click("Btn_Back", "Btn_Settings");
        EditorHost.Send(window, sliderValue: 0.25f);
        Assert.Equal(new Vector3(0.25f, 0.25f, 1), Find("ForestDesigner").localScale);

        Click("Btn_Back", "Btn_Rocks");
        // Coming back to the rocks page shows the group's 0.5 scale again rather than the root's
        // 0.25.
        Assert.Contains("slider 0.5", EditorHost.Drawn);
    }
}
