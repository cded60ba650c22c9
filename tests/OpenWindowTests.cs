using System.Linq;
using UnityEditor;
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
}
