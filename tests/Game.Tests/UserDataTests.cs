using System;
using System.IO;
using GameServer;
using Xunit;

public class UserDataTests : GameTest
{
    [Fact]
    public void RepliesReachTheOpenLayersOnFailureToo()
    {
        TestScreen screen = TestScreen.Open();
        UserData.Instance.RequestUserInfo();
        World.Until(() => screen.got.Contains("OnGetUserInfo True"));
        Assert.Equal("Tester", UserData.Instance.Info.NickName);
        Assert.Equal(25800, UserData.Instance.Info.Coins);

        // A server with no data answers every request with a failure.
        string empty = Directory.CreateTempSubdirectory().FullName;
        Running bare = StandInServer.Start(empty, 0);
        string proxy = Environment.GetEnvironmentVariable("http_proxy");
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + bare.Port);
        try
        {
            UserData.Instance.RequestThieves();
            World.Until(() => screen.got.Contains("OnGetThieves False"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("http_proxy", proxy);
            bare.Stop();
        }
        UISystem.Instance.Backward(screen.gameObject);
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");
        World.Frames(1);
    }
}
