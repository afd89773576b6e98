/*
 * Checks HttpClient against the test server. Replies come through the callback on a later frame,
 * and a request path is resolved against the game host with query arguments added. A server-side
 * failure raises a box with the server's text and still calls back. Transport failures raise a
 * single box carrying the http_io UI string.
 */
using UnityEngine;
using Xunit;

public class HttpClientTests : GameTest
{
    [Fact]
    public void RequestGoesToTheGameHostAndAnswersOnALaterFrame()
    {
        World.Server.ClearRequests();
        Response reply = null;
        HttpClient.Instance.Request("user.php?do=GetUserinfo", null, r => reply = r);
        // The callback has not run when Request returns, so the reply only shows up after frames
        // pass.
        Assert.Null(reply);
        World.Until(() => reply != null);

        Assert.True(reply.Success);
        Assert.False(reply.NetError);
        Assert.Equal("Tester", (string)reply.Data["NickName"]);
        // ClearRequests at the start makes this request the first one recorded.
        GameServer.ReceivedRequest sent = World.Server.Requests[0];
        Assert.Equal(new System.Uri(GameClient.Instance.m_strHost).Host, sent.Host);
        Assert.Equal("/user.php", sent.Path);
        Assert.Equal("GetUserinfo", sent.QueryArgs["do"]);
        // The do argument comes from the given path, while phpp is added by the client.
        Assert.Equal("ANDROID_ARC", sent.QueryArgs["phpp"]);
    }

    [Fact]
    public void FailedReplyShowsTheServersMessageAndStillReachesTheCaller()
    {
        Response reply = null;
        HttpClient.Instance.Request("nothing.php?do=Missing", new WWWForm(), r => reply = r);
        World.Until(() => reply != null);

        // The server had no data for this path, so the reply fails without counting as a network
        // error. Its message appears in the box.
        Assert.False(reply.Success);
        Assert.False(reply.NetError);
        GameObject box = World.Ui("Alpha_MsgBox");
        Assert.Contains("no data for nothing.php?do=Missing", World.Text(box));
        box.SendMessage("OnClick");
        World.Frames(1);
    }

    [Fact]
    public void TransportFailureShowsOneNetworkErrorBox()
    {
        int replies = 0;
        HttpClient.Instance.RequestUrl("http://master.studio.example/missing.bin", null, r => { replies++; Assert.True(r.NetError); });
        HttpClient.Instance.RequestUrl("http://master.studio.example/missing.bin", null, r => replies++);
        // Both callbacks must run for the two identical failing URLs, yet after one dismissal no
        // Alpha_MsgBox remains.
        World.Until(() => replies == 2);

        GameObject box = World.Ui("Alpha_MsgBox");
        Assert.Contains(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("http_io"), World.Text(box));
        box.SendMessage("OnClick");
        World.Frames(1);
        Assert.Null(World.Ui("Alpha_MsgBox"));
    }

    [Fact]
    public void AnErrorWithNoBoxLeavesLaterErrorsShown()
    {
        // The elsewhere data makes GetUserinfo fail, and its box is dismissed inside WithData. A
        // later transport failure on the default data must still raise the http_io box.
        World.WithData(World.TestData("elsewhere"), server =>
        {
            Response reply = null;
            HttpClient.Instance.Request("user.php?do=GetUserinfo", null, r => reply = r);
            World.Until(() => reply != null);
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");
            World.Frames(1);
        });
        bool failed = false;
        HttpClient.Instance.RequestUrl("http://master.studio.example/missing.bin", null, r => failed = true);
        World.Until(() => failed);
        GameObject box = World.Ui("Alpha_MsgBox");
        Assert.Contains(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("http_io"), World.Text(box));
        box.SendMessage("OnClick");
    }
}
