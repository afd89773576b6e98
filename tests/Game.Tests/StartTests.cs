/*
 * Walks the program's start through the client's screens and checks the requests sent, the saved
 * PlayerPrefs and the screens reached. World.ToHub runs the full sign-in to the hub, and
 * World.ToLogin stops at login. Some tests delete or set PlayerPrefs keys first to choose a path:
 * "loginedGame" decides between the server panel and the automatic passport login, and
 * Common.PatchVersion forces the update step. The new-player and full-bag tests swap in other data
 * through World.WithData.
 */
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

// The program's start: logo, sign-in, game login, the new player's name, the update step, the hub and the game menu.
public class StartTests : GameTest
{
    [Fact]
    public void LogoShowsTheVersionThenATapOpensLogin()
    {
        Application.LoadLevel("logo");
        // The logo screen must show its version text before the tap.
        World.Until(() => World.Ui("logo") != null && World.Text(World.Ui("logo")).Contains("Version 1.7.5"));
        World.Ui("logo").SendMessage("OnClick");
        World.Until(() => World.Ui("login") != null);
    }

    [Fact]
    public void ReturningPlayerSignsInThroughThePlatformAndReachesTheHub()
    {
        // Clearing first leaves only this sign-in's requests for World.Sent below.
        World.Server.ClearRequests();
        GameObject hub = World.ToHub();
        Assert.Contains("Tester", World.Text(hub.transform.Find("UserInfo").gameObject));
        ReceivedRequest plogin = World.Sent("mpassport", "plogin");
        Assert.Equal("master.studio.example", plogin.Host);
        Assert.Equal("10001", plogin.Form["uin"]);
        Assert.Equal("51", plogin.Form["gameId"]);
        // The game login sends the same uin as MUid.
        Assert.Equal("10001", World.Sent("login", "mpLogin").Form["MUid"]);
        Assert.Equal("t1.gameserver.example", World.Sent("user", "GetUserinfo").Host);
    }

    [Fact]
    public void NewPlayerStartsOnTheServerPanelThenNamesTheCharacter()
    {
        // The new player's data sits in "data-newplayer", next to the default data folder.
        string newPlayer = Path.Combine(Path.GetDirectoryName(StandInServer.DefaultDataDir()), "data-newplayer");
        World.WithData(newPlayer, server =>
        {
            // Without this key, login shows the server panel.
            PlayerPrefs.DeleteKey("loginedGame");
            World.ToLogin();
            // The start tap waits until the panel has reached a local z of -50.
            World.Until(() => GameObject.Find("PW/OpenAcrSeverPanel") != null && GameObject.Find("PW/OpenAcrSeverPanel").transform.localPosition.z == -50);
            GameObject.Find("PW/OpenAcrSeverPanel").SendMessage("OnClickStart");
            World.Until(() => World.Ui("SetNickUI") != null);

            GameObject nick = World.Ui("SetNickUI");
            SetNickInterface screen = nick.GetComponent<SetNickInterface>();
            // The name field comes prefilled.
            Assert.NotEqual("", screen.m_objName.text);
            nick.SendMessage("OnClickWoman");
            Assert.Equal("nichengnv", screen.m_objIconSex.spriteName);

            screen.m_objName.text = "Bastard";
            nick.SendMessage("OnClickStart");
            // A rejected name shows the language table's message for that key, and no EditNickName
            // is sent; the Single check below counts exactly one.
            Assert.Contains(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("敏感字"), World.Text(World.Ui("Alpha_MsgBox")));
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");

            screen.m_objName.text = "Ironblade";
            nick.SendMessage("OnClickStart");
            World.Until(() => World.Ui("MainInterface") != null);
            Assert.Null(World.Ui("SetNickUI"));
            ReceivedRequest named = World.Sent(server, "user", "EditNickName");
            Assert.Equal("Ironblade", named.Form["NickName"]);
            // Sex "1" follows the earlier OnClickWoman tap.
            Assert.Equal("1", named.Form["Sex"]);
            Assert.Single(server.Requests, r => r.Path.EndsWith("user.php") && r.QueryArgs["do"] == "EditNickName");
            // After naming, loginedGame is saved as "true".
            Assert.Equal("true", PlayerPrefs.GetString("loginedGame"));
        });
    }

    [Fact]
    public void SavedPassportLogsInByItself()
    {
        // The first run to the hub leaves a passport behind. With loginedGame set, the second run
        // logs in with PassportLogin.
        World.ToHub();
        PlayerPrefs.SetString("loginedGame", "true");
        World.Server.ClearRequests();
        World.ToHub();
        ReceivedRequest login = World.Sent("login", "PassportLogin");
        Assert.Equal("10001", login.Form["Uid"]);
        Assert.Equal("3f2a9c1e7b5d4068", login.Form["Key"]);
    }

    [Fact]
    public void UpdateStepRefreshesTheCatalogueAndRecordsTheVersionBeforeTheHub()
    {
        // Deleting the version key forces the update step on the next start.
        PlayerPrefs.DeleteKey(Common.PatchVersion);
        World.Server.ClearRequests();
        World.ToHub();
        Assert.NotNull(Singleton<CardDataBase>.Instance.GetCardForID("11"));
        Assert.True(PlayerPrefs.HasKey(Common.PatchVersion));
        int catalogue = -1, hub = -1;
        for (int i = 0; i < World.Server.Requests.Count; i++)
        {
            string query = World.Server.Requests[i].Query;
            // Keeps the first index of each request and stays -1 if it never comes.
            catalogue = query.StartsWith("do=GetAllCard") && catalogue < 0 ? i : catalogue;
            hub = query.StartsWith("do=GetWelfare") && hub < 0 ? i : hub;
        }
        // Fails if either request is missing or the catalogue comes after the hub's first request.
        // For example, with hub = -1 the range 0..-2 holds no value.
        Assert.InRange(catalogue, 0, hub - 1);
    }

    [Fact]
    public void HubLoadsItsRepliesShowsThePlayerAndOpensItsScreens()
    {
        GameObject hub = World.ToHub();
        Assert.NotNull(World.Ui("ActivityInterfaceEx"));
        string panel = World.Text(hub.transform.Find("UserInfo").gameObject);
        Assert.Contains("Lv.12", panel);
        Assert.Contains("25800", panel);
        // Each pair is a hub message and the layer it must open.
        string[][] buttons =
        {
            new[] { "OnShop", "UIStore" },
            new[] { "OnButtonMap", "MapUI" },
            new[] { "OnClickArenan", "NewArena" },
            new[] { "OnClickActionRank", "ActionRankView" },
            new[] { "OnSociety", "SocietyNewMainInterface" },
        };
        foreach (string[] button in buttons)
        {
            hub.SendMessage(button[0]);
            GameObject layer = World.Ui(button[1]);
            // The message name labels a failing button.
            Assert.True(layer != null, button[0]);
            // Closes each layer before the next button is tried.
            UISystem.Instance.Backward(layer);
            World.Frames(1);
        }
        hub.transform.Find("BossNotice").SendMessage("OnClick");
        Assert.NotNull(World.Ui("BossWar"));
    }

    [Fact]
    public void TooManyCardsOffersToSellOrStrengthen()
    {
        World.WithData(World.TestData("fullbag"), server =>
        {
            World.ToHub();
            // The hub counts the cards once the player's info is in: ask again in case the cards came first.
            UserData.Instance.RequestUserCards();
            // The full bag's box offers selling, which opens SellInterface.
            World.Until(() => World.Ui("Sell_Strength_Cancel_MsgBox") != null);
            World.Ui("Sell_Strength_Cancel_MsgBox").SendMessage("OnSellButton");
            Assert.NotNull(World.Ui("SellInterface"));
        });
    }

    [Fact]
    public void GameMenuCountsCardsSignsInToPlayGamesAndQuitsToTheLogo()
    {
        World.ToHub().SendMessage("OnMenu");
        GameObject menu = World.Ui("GameMenuNEW");
        // Waits for the language table's CurrentCard text filled with "8".
        World.Until(() => World.Text(menu).Contains(Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("CurrentCard"), "8")));

        World.Server.ClearRequests();
        menu.SendMessage("OnClickGoogleLogin");
        // The platform sign-in is followed by at least two requests, one of them the achievement
        // fetch.
        World.Until(() => World.Server.Requests.Count >= 2);
        World.Sent("achievement", "GetUserAchievement");
        Assert.True(Social.localUser.authenticated);

        menu.SendMessage("OnClickFightRecords");
        Assert.NotNull(World.Ui("Menu_FightRecords"));
        menu.SendMessage("OnExitGame");
        World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
        World.Until(() => World.Ui("logo") != null);
        // Quitting back to the logo removes the saved PassPort key.
        Assert.False(PlayerPrefs.HasKey("PassPort"));
    }

    [Fact]
    public void RepliesCarryAchievementNoticesAndNewerVersions()
    {
        // Reaches the hub with the default data before swapping in the news data.
        World.ToHub();
        World.WithData(World.TestData("news"), server =>
        {
            Response reply = null;
            // Any request's reply can carry notices and a newer version, so a plain test.php
            // request is enough.
            HttpClient.Instance.Request("test.php?do=News", null, r => reply = r);
            World.Until(() => reply != null);
            Assert.Contains("First Win", World.Text(World.Ui("NoticeUI")));
            Assert.NotNull(World.Ui("UpdateUI"));
            World.Until(() => World.Ui("UpdateUI") == null);
            // Once the update screen closes, the stored patch version is 7.
            Assert.Equal(7, PlayerPrefs.GetInt(Common.PatchVersion));
        });
    }
}
