/*
 * Checks that user-data replies reach open layers whether they succeed or fail; the failing data
 * folder makes the thieves request fail.
 */
using Xunit;

public class UserDataTests : GameTest
{
    [Fact]
    public void RepliesReachTheOpenLayersOnFailureToo()
    {
        TestScreen screen = TestScreen.Open();
        UserData.Instance.RequestUserInfo();
        World.Until(() => screen.got.Contains("OnGetUserInfo True"));
        // The user-info reply is also stored in UserData.Instance.Info.
        Assert.Equal("Tester", UserData.Instance.Info.NickName);
        Assert.Equal(25800, UserData.Instance.Info.Coins);

        // A failed reply reaches them as well.
        World.WithData(World.TestData("failing"), server =>
        {
            UserData.Instance.RequestThieves();
            World.Until(() => screen.got.Contains("OnGetThieves False"));
        });
        UISystem.Instance.Backward(screen.gameObject);
        // An Alpha_MsgBox is left after the failure and is dismissed before the test ends.
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");
        World.Frames(1);
    }
}
