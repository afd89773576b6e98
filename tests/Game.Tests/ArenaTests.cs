using UnityEngine;
using Xunit;

// The arena hub, a free battle and the thieves.
public class ArenaTests : GameTest
{
    [Fact]
    public void FreeBattleListsOpponentsAndOnePickedIsFought()
    {
        World.ToHub().SendMessage("OnClickArenan");
        GameObject arena = World.Ui("NewArena");
        arena.SendMessage("OnClickFieldOfHonor");    // level 12: not yet open
        Assert.Contains("opens at level 40", World.Text(World.Ui("Alpha_MsgBox")));
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");

        arena.SendMessage("OnClickFreeBattle");
        // Both conditions matter: the FreeBattle panel can already exist while Loading still
        // covers it, and its rows are read only once loading has ended.
        World.Until(() => World.Ui("FreeBattle") != null && World.Ui("Loading") == null);
        FreeBattleTarget[] rows = World.Ui("FreeBattle").GetComponentsInChildren<FreeBattleTarget>();
        Assert.Equal(2, rows.Length);
        Assert.Contains("Rival Ann", World.Text(rows[0].gameObject));
        Assert.Contains("66%", World.Text(rows[0].gameObject));
        Assert.Contains("--", World.Text(rows[1].gameObject));

        // Selecting the second row makes its player, 10003, the Competitor that the FreeFight
        // request carries.
        rows[1].OnClickRecord();
        World.Ui("FreeBattle").SendMessage("OnClickFight");
        World.Until(() => World.Ui("BattleGround") != null && World.Ui("Loading") == null);
        Assert.Equal("10003", World.Sent("arena", "FreeFight").Form["Competitor"]);
        World.Ui("BattleGround").GetComponent<BattleGround>().OnManualBattle();    // finished: a skip
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null);
        World.Ui("Battle_NewResult_MsgBox").SendMessage("OnSureButton");
        World.Until(() => World.Ui("Alpha_MsgBox") != null);
        Assert.Contains("Royal Paladin chip x1", World.Text(World.Ui("Alpha_MsgBox")));
    }

    [Fact]
    public void ThievesListBuysOffTheCooldownAndFightsTheSelectedThief()
    {
        World.ToHub().SendMessage("OnClickThieveWar");
        World.Until(() => World.Ui("ThieveList") != null && World.Ui("Loading") == null);
        GameObject list = World.Ui("ThieveList");
        ThieveElement[] rows = list.GetComponentsInChildren<ThieveElement>();
        Assert.Equal(2, rows.Length);
        Assert.Contains("[ffff00]250[-]/900", World.Text(rows[0].gameObject));
        Assert.Equal("thieveListback1", rows[0].m_sprBackground.spriteName);
        Assert.Contains("00:10:00", World.Text(list.GetComponent<ThieveList>().m_labelCDTime.gameObject));

        int cash = UserData.Instance.Info.Cash;
        list.SendMessage("OnBuyTime");
        // NowTime reaching 0 marks the bought-off cooldown; the BuyCoolTime request carries Type 1
        // and takes 10 cash.
        World.Until(() => list.GetComponent<ThieveList>().m_labelCDTime.NowTime == 0);
        Assert.Equal("1", World.Sent("user", "BuyCoolTime").Form["Type"]);
        Assert.Equal(cash - 10, UserData.Instance.Info.Cash);

        // Choosing the second row and then the first again sets the second row's background back
        // to bar1, and the fight goes to the first row's thief, 7001.
        rows[1].SendMessage("OnClick");
        rows[0].SendMessage("OnClick");    // back to the first one
        Assert.Equal("bar1", rows[1].m_sprBackground.spriteName);
        int coins = UserData.Instance.Info.Coins;
        list.SendMessage("OnFight");
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
        Assert.Equal("7001", World.Sent("arena", "ThievesFight").Form["UserThievesId"]);
        Assert.Equal("???", World.Ui("BattleGround").GetComponent<BattleGround>().m_pobjDefender.m_pobjLabelHP.GetComponent<UILabel>().text);
        World.Ui("Battle_NewResult_MsgBox").SendMessage("OnSureButton");
        World.Until(() => World.Ui("BattleGround") == null);
        // The 300 coins are checked only after the battle ground has closed.
        Assert.Equal(coins + 300, UserData.Instance.Info.Coins);
    }
}
