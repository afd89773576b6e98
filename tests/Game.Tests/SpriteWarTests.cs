/*
 * Drives the sprite war screens from the hub and checks the labels, the model's values and the
 * requests sent. Home taps the hub button and waits for the attempts label to fill. Map goes
 * through Home and sends OnFight. Box reads a box's text and then closes it with the message that
 * box type answers to. Fight waits for the battle to pause for the player, sends the chosen round
 * message, and returns the result box's text after closing it. Only the gnome test swaps in other
 * data.
 */
using UnityEngine;
using Xunit;

// The sprite war event, entered through its button on the hub: home, map, attempts, a boss fought, ranking, gnomes.
public class SpriteWarTests : GameTest
{
    static SpriteWarMainView Home()
    {
        World.ToHub().transform.Find("SpriteWarButton").SendMessage("OnClick");
        SpriteWarMainView home = World.Ui("SpriteWarMainView").GetComponent<SpriteWarMainView>();
        // A non-empty attempts label is taken as the sign that the info reply has been shown.
        World.Until(() => home.m_Label_LeftTimes.text != "");
        return home;
    }

    static SpriteWarMapView Map()
    {
        Home().SendMessage("OnFight");
        SpriteWarMapView map = World.Ui("SpriteWarMapView").GetComponent<SpriteWarMapView>();
        // Same wait as in Home, on the map's attempts label.
        World.Until(() => map.m_Label_Times.text != "");
        return map;
    }

    static string Box(string name)
    {
        GameObject box = World.Ui(name);
        string text = World.Text(box);
        // The text is read before the click, since the click closes the box. Result boxes answer
        // OnSureButton, and the others answer OnClick.
        box.SendMessage(name == "Battle_NewResult_MsgBox" ? "OnSureButton" : "OnClick");
        return text;
    }

    // Plays a battle to its result box: the first round, then the player's manual or auto round.
    static string Fight(string round)
    {
        BattleGround battle = World.Ui("BattleGround").GetComponent<BattleGround>();
        World.Until(() => battle.IsWaitingManualControl);
        // Round is "OnManualBattle" or "OnAutoBattle".
        battle.SendMessage(round);
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null);
        return Box("Battle_NewResult_MsgBox");
    }

    [Fact]
    public void HomeShowsCardsAttemptsTaskCountdownAndRewards()
    {
        SpriteWarMainView home = Home();
        // The first info request sends isNew "1".
        Assert.Equal("1", World.Sent("spritewar", "GetInfo").Form["isNew"]);
        Assert.Equal("5", home.m_Label_LeftTimes.text);
        Assert.Equal("2 / 5", home.m_Label_FinishTimes.text);
        Assert.Equal("Defeat 5 bosses of the frozen plain", home.m_Label_Condition.text);
        Assert.Equal("2 d 7 h ", home.m_Label_LeftTime.text);
        Assert.Equal(1, SpriteWarModel.Instance.TimeType);
        Assert.Contains("Elder Treant", World.Text(home.m_GameObject_Card2));
        // Card 2's object holds exactly 4 UISprites in the default data.
        Assert.Equal(4, home.m_GameObject_Card2.GetComponentsInChildren<UISprite>().Length);

        home.SendMessage("OnGetReward");
        string rewards = World.Text(home.m_GameObject_Tips.gameObject);
        Assert.Contains("X5000", rewards);
        Assert.Contains("X1", rewards);
        // setTime(46) shows "0 : 45", and TimeType moves from 1 to 3.
        home.setTime(46);
        Assert.Equal("0 : 45", home.m_Label_LeftTime.text);
        Assert.Equal(3, SpriteWarModel.Instance.TimeType);
    }

    [Fact]
    public void MapMarksTheBossesAndOnlyTheNextLivingOneOpens()
    {
        SpriteWarMapView map = Map();
        Assert.Equal("1", World.Sent("spritewar", "GetMapInfo").Form["isNew"]);
        // BossId 4 is the model's current boss.
        Assert.Equal(4, SpriteWarModel.Instance.BossId);
        Transform points = map.m_GameObject_BingYuan.transform.Find("Point");
        // The thief button stays hidden while bosses remain; the cleared data set shows it.
        Assert.False(map.m_ShowThieve.activeSelf);

        // Point 10 is defeated, point 5 is not yet open, and point 7 opens the boss view.
        points.Find("SpriteWarPoint10").SendMessage("OnClickO");
        Assert.Contains("already been defeated", Box("Alpha_MsgBox"));
        points.Find("SpriteWarPoint5").SendMessage("OnClickO");
        Assert.Contains("not open yet", Box("Alpha_MsgBox"));
        points.Find("SpriteWarPoint7").SendMessage("OnClickO");
        Assert.NotNull(World.Ui("SpriteWarBossView"));
    }

    [Fact]
    public void BuyingAnAttemptAsksFirstThenPays()
    {
        SpriteWarMapView map = Map();
        // Clearing here makes the Single check below count only the BuyNum sent by these taps, so
        // Cancel must send nothing.
        World.Server.ClearRequests();
        map.SendMessage("OnAdd");
        Assert.Contains("20 gems", World.Text(World.Ui("Agree_Cancel_Buy_MsgBox")));
        World.Ui("Agree_Cancel_Buy_MsgBox").SendMessage("OnCancelButton");
        map.SendMessage("OnAdd");
        World.Ui("Agree_Cancel_Buy_MsgBox").SendMessage("OnAgreeButton");
        World.Until(() => map.m_Label_Times.text == "6");
        // Cash ends at 100 after paying 20 gems.
        Assert.Equal(100, UserData.Instance.Info.Cash);
        Assert.Single(World.Server.Requests, r => r.Query.StartsWith("do=BuyNum"));
        // The home screen's attempts label shows 6 too.
        Assert.Equal("6", World.Ui("SpriteWarMainView").GetComponent<SpriteWarMainView>().m_Label_LeftTimes.text);
    }

    [Fact]
    public void BossShowsItsCardsAndIsFoughtToTheRewards()
    {
        Map().m_GameObject_BingYuan.transform.Find("Point/SpriteWarPoint7").SendMessage("OnClickO");
        SpriteWarBossInfo boss = World.Ui("SpriteWarBossView").GetComponent<SpriteWarBossInfo>();
        World.Until(() => boss.m_Label_Num.text != "");
        Assert.Equal("4", World.Sent("spritewar", "GetBossInfo").Form["bossNum"]);
        Assert.Equal("3200/5000", boss.m_Label_Num.text);
        // 3200 / 5000 = 0.64, compared to 3 decimals.
        Assert.Equal(0.64f, boss.m_Sprite_Red.fillAmount, 3);
        Assert.True(boss.GameObject_cardList[1].transform.Find("Sprite11").gameObject.activeSelf);
        // Sprite11 is active on card 1 and not on card 0.
        Assert.False(boss.GameObject_cardList[0].transform.Find("Sprite11").gameObject.activeSelf);

        boss.SendMessage("OnFight");
        string result = Fight("OnManualBattle");
        Assert.Contains("600", result);
        Assert.Equal("1", World.Sent("spritewar", "Battle").Form["isManual"]);
        // The battle id is built from boss 4.
        Assert.Equal("sw-boss-4", World.Sent("spritewar", "ManualBattle").Form["battleid"]);
        // Attempts drop from 5 to 4 once the fight's boxes start.
        World.Until(() => World.Ui("Alpha_MsgBox") != null && boss.m_label_Times.text == "4");
        Assert.Contains("Coins +600", Box("Alpha_MsgBox"));
        // The second box is closed unchecked.
        Box("Alpha_MsgBox");
        Assert.Contains("Frost Hydra", Box("Alpha_MsgBox"));
        Assert.Contains("Gems +15", Box("Alpha_MsgBox"));
        Assert.Contains("5-star card Frost Hydra", World.Text(World.Ui("SoftBlogMsgBox")));
    }

    [Fact]
    public void RankingShowsHuntersByAttemptsAndByDamage()
    {
        Home().SendMessage("OnRank");
        GameObject ranking = World.Ui("SpriteWarMemberView");
        SpriteWarMember screen = ranking.GetComponent<SpriteWarMember>();
        // The attempts list has 3 rows, and the damage list below has 2.
        World.Until(() => screen.m_objGrids.transform.childCount == 3);
        // Each row reads name, level and count on separate lines.
        Assert.Contains("Frostbane\nLevel.30\n42", World.Text(screen.m_objGrids.transform.Find("000").gameObject));
        ranking.SendMessage("OnClickBattleHurt");
        World.Frames(1);
        Assert.Equal(2, screen.m_objGrids.transform.childCount);
        Assert.Contains("Tester\nLevel.12\n98000", World.Text(screen.m_objGrids.transform.Find("000").gameObject));
        ranking.SendMessage("OnClickBack");
        World.Frames(1);
        // Back closes the ranking view.
        Assert.Null(World.Ui("SpriteWarMemberView"));
    }

    [Fact]
    public void GnomesListedAfterTheLastBossAndOneIsFought()
    {
        World.WithData(World.TestData("spritewar-cleared"), server =>
        {
            SpriteWarMapView map = Map();
            // With every boss beaten, the thief button shows.
            Assert.True(map.m_ShowThieve.activeSelf);
            map.SendMessage("OnShowThieve");
            SpriteWarThieveList list = World.Ui("SpriteWarThieveList").GetComponent<SpriteWarThieveList>();
            World.Until(() => list.m_Thieveparent.transform.childCount == 2);
            Assert.Contains("Gnomes return in 00:59:59", list.m_Label_LeftTimes.text);
            list.m_Thieveparent.transform.Find("SpriteWarThieve_0").SendMessage("OnClick");
            // Row 0 opens no gnome view.
            Assert.Null(World.Ui("SpriteWarThieve"));
            list.m_Thieveparent.transform.Find("SpriteWarThieve_1").SendMessage("OnClick");
            SpriteWarThieve gnome = World.Ui("SpriteWarThieve").GetComponent<SpriteWarThieve>();
            Assert.Equal("Lv.15", gnome.m_Level.text);
            Assert.Equal("300/1200", gnome.m_Battle.text);

            gnome.SendMessage("OnFight");
            Assert.Contains("300", Fight("OnAutoBattle"));
            // The gnome from row SpriteWarThieve_1 is sent as gnomeNum "2".
            Assert.Equal("2", World.Sent(server, "spritewar", "ThieveBattle").Form["gnomeNum"]);
            Assert.Equal("0", World.Sent(server, "spritewar", "ThieveManualBattle").Form["isManual"]);
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            // Attempts read 4 after the gnome fight.
            Assert.Equal("4", list.m_Label_Times.text);
            Assert.Contains("Tickets +1", Box("Alpha_MsgBox"));
            Assert.Contains("Gems +5", Box("Alpha_MsgBox"));
            Assert.Contains("Coins", Box("Alpha_MsgBox"));
            World.Frames(1);
            // Three boxes follow the fight, and none remains after they close.
            Assert.Null(World.Ui("Alpha_MsgBox"));
        });
    }
}
