/*
 * Opens the hub's small screens and the game menu's screens by sending their handler messages,
 * then checks what they show, the user data they change and the requests they send. MenuScreen
 * waits until the layer exists and the Loading layer is gone, so list data has arrived before a
 * test reads it. Some steps swap in the failing data set with World.WithData to check the error
 * path. After the block, the same screen object is used again against the default data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The hub's and the game menu's small screens: salary awards, event rankings, notice buttons, update notes, settings,
// avatar, nickname and ranked fight records.
public class HubScreensTests : GameTest
{
    static GameObject MenuScreen(string handler, string layer)
    {
        // ToHub returns the hub object, which receives OnMenu to open GameMenuNEW before the
        // handler picks a screen.
        World.ToHub().SendMessage("OnMenu");
        World.Ui("GameMenuNEW").SendMessage(handler);
        World.Until(() => World.Ui(layer) != null && World.Ui("Loading") == null);
        return World.Ui(layer);
    }

    [Fact]
    public void SalaryAwardsAreListedThenClaimedIntoThePurse()
    {
        World.ToHub().transform.Find("AwardHint").SendMessage("OnClick");
        // The text containing 4/100 marks the award list as loaded. Only then is the list read and
        // the purse recorded.
        World.Until(() => World.Ui("AwardInterface") != null && World.Text(World.Ui("AwardInterface")).Contains("4/100"));
        GameObject awards = World.Ui("AwardInterface");
        Assert.Contains("Card Swamp Lurker * 1", World.Text(awards));
        UserInfo info = UserData.Instance.Info;
        // The purse is read before claiming so the later check compares against these values.
        int coins = info.Coins, cash = info.Cash, tickets = info.Ticket;

        World.WithData(World.TestData("failing"), server =>
        {
            awards.SendMessage("OnClickReceive");
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            // A failed claim leaves coins untouched.
            Assert.Equal(coins, info.Coins);
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");
            World.Frames(1);
        });

        awards.SendMessage("OnClickReceive");
        World.Until(() => World.Ui("Alpha_MsgBox") != null);
        Assert.Contains("claimed", World.Text(World.Ui("Alpha_MsgBox")));
        // A successful claim adds 500 coins, 20 cash and 2 tickets, and resets SalaryCount to 0.
        Assert.Equal(new[] { coins + 500, cash + 20, tickets + 2, 0 }, new[] { info.Coins, info.Cash, info.Ticket, info.SalaryCount });
    }

    [Fact]
    public void EventRankingsShowTheirTabsThePlayersRowAndATabsTop()
    {
        World.ToHub().SendMessage("OnClickActionRank");
        World.Until(() => World.Ui("ActionRankView") != null && World.Ui("ActionRankView").GetComponentsInChildren<ActionRankItemView>().Length == 4);
        GameObject view = World.Ui("ActionRankView");
        ActionRankView ranks = view.GetComponent<ActionRankView>();
        // Single throws unless exactly one row shows the mine marker, and that row must carry the
        // player's name.
        ActionRankItemView mine = view.GetComponentsInChildren<ActionRankItemView>().Single(r => r.m_spriteMine.gameObject.activeSelf);
        Assert.Equal("Tester", mine.m_labelName.text);
        // The Boss tab is shown and the SpriteWarsLegion tab is hidden for this data.
        Assert.True(ranks.m_ActionRank_Btn_Boss.gameObject.activeSelf);
        Assert.False(ranks.m_ActionRank_Btn_SpriteWarsLegion.gameObject.activeSelf);

        view.SendMessage("OnBossClick");
        Assert.Contains("48000", World.Text(view));
        view.SendMessage("OnClickTop");
        // OnClickTop sends GetActionRankTop with the current tab's Type and replaces the rows with
        // three.
        World.Until(() => World.Ui("Loading") == null && view.GetComponentsInChildren<ActionRankItemView>().Length == 3);
        Assert.Equal("Boss", World.Sent("rank", "GetActionRankTop").Form["Type"]);

        World.WithData(World.TestData("failing"), server =>
        {
            view.SendMessage("OnClickTop");
            // When the top list fails, the whole rank view closes.
            World.Until(() => World.Ui("ActionRankView") == null);
        });
    }

    [Fact]
    public void NoticeButtonsOpenTheirScreensThroughTheHub()
    {
        GameObject hub = World.ToHub();
        // Each pair holds a hub child name and the layer its click must create. Each layer is
        // checked right after the click, with no wait.
        string[][] buttons = { new[] { "ThieveNotice", "ThieveList" }, new[] { "ThiefBossNotice", "ThiefBossListView" }, new[] { "WorldTreeButton", "WorldTreeMainView" } };
        foreach (string[] button in buttons)
        {
            hub.transform.Find(button[0]).SendMessage("OnClick");
            Assert.NotNull(World.Ui(button[1]));
        }
    }

    [Fact]
    public void UpdateNotesAreListedAndOneIsRead()
    {
        GameObject notes = MenuScreen("OnClickUpdateRecord", "Menu_UpdateRecord");
        World.Until(() => World.Text(notes).Contains("Version 1.7.4"));
        // Tapping record 001 swaps the list for its title and body. The first OnClickBack returns
        // to the list and the second closes the screen.
        notes.transform.Find("m_objListGrids/001").SendMessage("OnClickRecord");
        UpdateRecordInterface screen = notes.GetComponent<UpdateRecordInterface>();
        Assert.Equal("Version 1.7.4", screen.m_objTitle.text);
        Assert.Equal("Avatars can be chosen from any card you own.\r\n\r\nSeveral battle replays were fixed.", screen.m_objDetailContent.text);
        notes.SendMessage("OnClickBack");
        Assert.True(screen.m_objUpdateList.activeSelf);
        notes.SendMessage("OnClickBack");
        World.Frames(1);
        Assert.Null(World.Ui("Menu_UpdateRecord"));
    }

    [Fact]
    public void SettingsAreKeptForTheNextVisitAndTheAvatarIsSavedOnLeaving()
    {
        GameObject settings = MenuScreen("OnClickSetting", "Menu_Set");
        settings.SendMessage("OnBGMOff");
        settings.SendMessage("OnAutoBattleOn");
        settings.SendMessage("OnAutoRecordOff");
        World.Server.ClearRequests();
        // Requests are cleared before OnClear so the wait below only sees requests sent while
        // leaving.
        settings.SendMessage("OnClear");
        settings.SendMessage("OnRetrun");
        World.Until(() => World.Server.Requests.Any(r => r.Query.StartsWith("do=EditAvatar")) && World.Server.Requests.Any(r => r.Query.StartsWith("do=GetUserinfo")));
        // Leaving the settings sends EditAvatar with 0 and refreshes the user info.
        Assert.Equal("0", World.Sent("user", "EditAvatar").Form["Avatar"]);

        Menu_SetInterface again = MenuScreen("OnClickSetting", "Menu_Set").GetComponent<Menu_SetInterface>();
        // Reopening shows each changed option with the sprite for its new state, and the music
        // volume pref is saved as 0.
        Assert.Equal(new[] { "guanhong", "kaihong", "guanhong" }, new[] { again.m_pobjBGMOff.spriteName, again.m_pobjAutoBattleOn.spriteName, again.m_pobjAutoRecordOff.spriteName });
        Assert.Equal(0f, PlayerPrefs.GetFloat("BGMVolume", 1f));
        // These three messages switch the options back.
        again.SendMessage("OnBGMOn");
        again.SendMessage("OnAutoBattleOff");
        again.SendMessage("OnAutoRecordOn");
    }

    [Fact]
    public void AnOwnedCardIsPickedAsTheAvatarAndSaved()
    {
        GameObject settings = MenuScreen("OnClickSetting", "Menu_Set");
        settings.SendMessage("OnClickChangeHeader");
        World.Until(() => World.Ui("Loading") == null && settings.GetComponentsInChildren<HeaderPrefab>().Length == 13);
        Transform grid = settings.transform.Find("m_objHeadersSetPrefab(Clone)/m_objGrids");
        // Picking header 3_1_0000000003 leaves the avatar at 0, while 2_1_0000000002 sets it to 2.
        grid.Find("3_1_0000000003").SendMessage("OnClickHeader");
        Assert.Equal("0", UserData.Instance.Info.Avatar);
        grid.Find("2_1_0000000002").SendMessage("OnClickHeader");
        Assert.Equal("2", UserData.Instance.Info.Avatar);

        World.Server.ClearRequests();
        settings.SendMessage("OnRetrun");
        // OnRetrun is sent twice, and EditAvatar is only awaited after both. The saved avatar is
        // the last one picked.
        settings.SendMessage("OnRetrun");
        World.Until(() => World.Server.Requests.Any(r => r.Query.StartsWith("do=EditAvatar")));
        Assert.Equal("2", World.Sent("user", "EditAvatar").Form["Avatar"]);
    }

    [Fact]
    public void TheNicknameIsFilteredThenChanged()
    {
        GameObject settings = MenuScreen("OnClickSetting", "Menu_Set");
        settings.SendMessage("OnClickChangeName");
        GameObject panel = settings.transform.Find("m_objNameSetPrefab(Clone)").gameObject;
        panel.GetComponent<NameChangePrefab>().newNameInput.text = "Bad#Name";
        panel.SendMessage("OnClickConfirm");
        // A name with # raises the box holding the filter message looked up by its UI string id.
        Assert.Contains(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("敏感字"), World.Text(World.Ui("Alpha_MsgBox")));
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");

        World.Server.ClearRequests();
        // Typing stops at 12 characters in English.
        panel.GetComponent<NameChangePrefab>().newNameInput.text = "IronbladeTheBold";
        panel.SendMessage("OnClickConfirm");
        // A valid name first asks for agreement. The GetUserinfo refresh that follows marks the
        // end of the change, and only one ChangeNick may be sent.
        World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
        World.Until(() => World.Server.Requests.Any(r => r.Query.StartsWith("do=GetUserinfo")));
        Assert.Equal("IronbladeThe", World.Sent("user", "ChangeNick").Form["NickName"]);
        Assert.Equal(1, World.Server.Requests.Count(r => r.Query.StartsWith("do=ChangeNick")));
    }

    [Fact]
    public void ARankedFightRecordIsReplayedToItsResult()
    {
        GameObject records = MenuScreen("OnClickFightRecords", "Menu_FightRecords");
        World.Until(() => World.Text(records).Contains("Moonfern"));
        // A colour code in square brackets precedes the rank change of -2 in the record's text.
        Assert.Contains("[0077ff]-2", World.Text(records));
        World.NoneThrown(typeof(BattleRecords));
        records.transform.Find("m_objGrids/000").SendMessage("OnClickPlay");
        // Replays run over many frames, so this wait is given 30 instead of the default.
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
        Assert.Equal("youwin", World.Ui("Battle_NewResult_MsgBox").GetComponent<Battle_NewResult_MsgBox>().m_pobjSpriteWinSmall.spriteName);
        Assert.Equal("0", World.Ui("BattleGround").GetComponent<BattleGround>().m_pobjDefender.m_pobjLabelHP.GetComponent<UILabel>().text);
        // The record's BattleId travels in the query of ShowRankRecord, not in a form.
        Assert.Equal("9001", World.Sent("record", "ShowRankRecord").QueryArgs["BattleId"]);
    }
}
