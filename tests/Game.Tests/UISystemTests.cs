/*
 * Checks the layer stack. Opened layers share one parent and each gets OnLoad. Backward on the top
 * layer returns the one beneath and sends it OnRefresh. The loading overlay stays until every
 * owner has reported loaded.
 */
using UnityEngine;
using Xunit;

public class UISystemTests : GameTest
{
    [Fact]
    public void LayersStackAndTheOneUncoveredIsRefreshed()
    {
        TestScreen below = TestScreen.Open();
        TestScreen above = TestScreen.Open();
        Assert.Equal("TestScreen", above.name);
        Assert.Same(World.Ui("TestScreen").transform.parent, above.transform.parent);
        Assert.Equal(new[] { "OnLoad" }, above.got);

        // Backward removes the given layer, returns the one now on top, and sends it OnRefresh.
        Assert.Same(below.gameObject, UISystem.Instance.Backward(above.gameObject));
        Assert.Equal(new[] { "OnLoad", "OnRefresh" }, below.got);
        World.Frames(1);
        // Destruction lands after a frame, and Unity's overloaded == reports a destroyed object as
        // null.
        Assert.True(above == null);
        UISystem.Instance.Backward(below.gameObject);
        World.Frames(1);
    }

    [Fact]
    public void LoadingOverlayStaysUntilEveryOwnerIsLoaded()
    {
        TestScreen.holdLoading = true;
        TestScreen screen = TestScreen.Open();
        TestScreen.holdLoading = false;
        GameObject other = new GameObject("other");
        Assert.True(World.Ui("Loading").activeSelf);

        UISystem.Instance.ShowLoading(other);
        // Two ShowLoading calls for the same owner need two OnLoadOK calls, and the screen's own
        // hold is released separately.
        UISystem.Instance.ShowLoading(other);
        UISystem.Instance.OnLoadOK(screen.gameObject);
        Assert.NotNull(World.Ui("Loading"));
        UISystem.Instance.OnLoadOK(other);
        UISystem.Instance.OnLoadOK(other);
        Assert.Null(World.Ui("Loading"));

        UISystem.Instance.Backward(screen.gameObject);
        Object.Destroy(other);
        World.Frames(1);
    }
}
