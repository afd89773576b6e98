/*
 * Drives the country war map against the legion data and two other data folders. Chat pushes are
 * fed to it by encoding a Protocol packet and handing it to ChatCenter as if it came from the
 * socket. The tests check entry from the hub and the arena, the map's points, buffs and cooldown
 * sales, leaving, a fight started by the server, and how pushes update the labels and end the war.
 */
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

// The country war: entering it from the hub and the arena, its map (CountryWar/CountryWar) and the pushes ChatCenter hands on.
public class CountryWarTests : GameTest
{
    static string Ui(string id)
    {
        return Singleton<LanguageSystem>.Instance.IDTable.GetUIString(id);
    }

    // From the hub's notice button to the loaded map.
    static GameObject OpenMap()
    {
        World.ToHub().transform.Find("CountryWarNotice").SendMessage("OnClick");
        World.Until(() => World.Ui("CountryWar") != null && World.Ui("Loading") == null);
        return World.Ui("CountryWar");
    }

    static void Push(int type, string content)
    {
        // Encode followed by ReadPacket over a MemoryStream gives the same bytes a socket read
        // would, so OnServerToTarget parses a real push with no chat server involved.
        Protocol.ServerToTarget push = new Protocol.ServerToTarget { m_n32MessageType = type, content = content };
        ChatCenter.Instance.SendMessage("OnServerToTarget", Protocol.ReadPacket(new MemoryStream(push.Encode())));
    }

    [Fact]
    public void TheHubsNoticeEntersTheWarFromLevel18()
    {
        // With the default data the notice is refused with the openCountryWarByLevel text, and the
        // box must be dismissed before the next part.
        World.ToHub().transform.Find("CountryWarNotice").SendMessage("OnClick");
        Assert.Contains(Ui("openCountryWarByLevel"), World.Text(World.Ui("Alpha_MsgBox")));
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");

        World.WithData(LegionTests.LegionData, server =>
        {
            GameObject map = OpenMap();
            // The map loads from a ShowForceMap request with Type 1.
            Assert.Equal("1", World.Sent(server, "forcefight", "ShowForceMap").Form["Type"]);
            Assert.Contains("Attacking Crossroads", World.Text(map));

            // The faction channel and its lines carry the faction's name.
            ChatUI chat = map.GetComponent<CountryWarInterface>().chatuiscript;
            Assert.Equal("Kingdom", chat.m_pobjChannel.text);
            // A channel line to Country_1 goes straight into ChatCenter, and the map's chat shows
            // it under the faction name, Kingdom.
            Protocol.ServerToChannel line = new Protocol.ServerToChannel { m_n32MessageType = (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTC_CHANNEL_CHAT, src_id = "10002", src_name = "Mira", dst_name = "Country_1", content = "To the bridge" };
            ChatCenter.Instance.SendMessage("OnServerToChannel", Protocol.ReadPacket(new MemoryStream(line.Encode())));
            World.Until(() => chat.m_pobjLastMessage.GetComponent<NGUIHTML>().html.StartsWith("[Kingdom]"));
        });
    }

    [Fact]
    public void TheArenaEntersByTheWarsState()
    {
        World.WithData(LegionTests.LegionData, server =>
        {
            World.ToHub().SendMessage("OnClickArenan");
            World.Ui("NewArena").SendMessage("OnClickCountryBattle");
            World.Until(() => World.Ui("CountryWar") != null);
            // The legion data's war state opens the map after GetForceStatus with NewVersion 1,
            // while the warking data below opens CountryKing and no map.
            Assert.Equal("1", World.Sent(server, "forcefight", "GetForceStatus").Form["NewVersion"]);
        });
        World.WithData(World.TestData("warking"), server =>
        {
            World.ToHub().SendMessage("OnClickArenan");
            World.Ui("NewArena").SendMessage("OnClickCountryBattle");
            World.Until(() => World.Ui("CountryKing") != null);
            Assert.Null(World.Ui("CountryWar"));
        });
    }

    [Fact]
    public void TheMapShowsPointsLivesAndBuffsAndSellsTheCooldownAndBuffs()
    {
        World.WithData(LegionTests.LegionData, server =>
        {
            GameObject map = OpenMap();
            CountryWarInterface war = map.GetComponent<CountryWarInterface>();
            // The two points take their look from the map data: point 14 has the sample sprite and
            // point 13 a fire effect.
            Assert.Equal("country_point_sample", map.transform.Find("map/WarPoint_14").GetComponent<WarPoint>().m_pobjBg.spriteName);
            Assert.NotNull(map.transform.Find("map/WarPoint_13/fx_country_fire"));
            Assert.Equal("Iron Skin", war.bufflab[0].text);
            // The cooldown label reaches 02:00, and its group shows while the cooldown runs.
            World.Until(() => war.m_pobjCDTime.text == "02:00");
            Assert.True(war.lefttimegroup.gameObject.activeSelf);

            // A point next to the player's side offers its menu.
            map.transform.Find("map/WarPoint_14").SendMessage("clickHandle", map);
            Assert.Equal("Old Mill", map.transform.Find("map/WarPoint_14/ActionMenu").GetComponent<CountryFourMenu>().m_pobjName.text);

            // Buying off the cooldown costs 30; cash lands at 470, so the player starts with 500,
            // and the cooldown group then hides.
            map.SendMessage("OnCdBtn");
            Assert.Contains("30", World.Text(World.Ui("Agree_Cancel_Buy_MsgBox")));
            World.Ui("Agree_Cancel_Buy_MsgBox").SendMessage("OnAgreeButton");
            World.Until(() => war.m_pobjCashPoint.text == "470");
            Assert.False(war.lefttimegroup.gameObject.activeSelf);

            // The blank buff panels start open: the first tap closes the panel, the second opens it alone.
            map.SendMessage("OnGongClick");
            map.SendMessage("OnGongClick");
            Assert.True(war.Buffplane[0].activeSelf && !war.Buffplane[1].activeSelf);
            // gongHandle buys buff 4 for 50 cash, 470 down to 420; quantiGongHandle2 costs 20000,
            // which m_pobjGiftPoint shows as 130000.
            map.SendMessage("gongHandle");
            World.Until(() => war.m_pobjCashPoint.text == "420");
            ReceivedRequest buff = World.Sent(server, "forcefight", "AddBuff");
            Assert.Equal("4", buff.Form["BuffId"]);
            Assert.Equal("50", buff.Form["Cost"]);
            map.SendMessage("quantiGongHandle2");
            World.Until(() => war.m_pobjGiftPoint.text == "130000");
            Assert.Equal("20000", World.Sent(server, "forcefight", "AddBuff").Form["Cost"]);

            // The map is polled every 15 s.
            server.ClearRequests();
            // Clearing first makes the next recorded request a new one, which is the poll;
            // Requests gives a fresh snapshot on each read.
            World.Until(() => server.Requests.Count > 0);
            World.Sent(server, "forcefight", "GoCountryWar");
        });
    }

    [Fact]
    public void LeavingAsksFirstOutsideTheCooldown()
    {
        World.WithData(LegionTests.LegionData, server =>
        {
            GameObject map = OpenMap();
            // In the cooldown the map closes at once.
            map.SendMessage("OnBackButton");
            World.Until(() => World.Ui("CountryWar") == null);

            map = OpenMap();
            // Sending OnBuyCDsOk straight to the interface ends the cooldown, so OnBackButton now
            // asks with LeftCountrywryMainView, and agreeing sends QuitFight for point 13.
            map.GetComponent<CountryWarInterface>().SendMessage("OnBuyCDsOk");
            map.SendMessage("OnBackButton");
            Assert.Contains(Ui("LeftCountrywryMainView"), World.Text(World.Ui("Agree_Cancel_MsgBox")));
            World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
            World.Until(() => World.Ui("CountryWar") == null);
            Assert.Equal("13", World.Sent(server, "forcefight", "QuitFight").Form["point_id"]);
        });
    }

    [Fact]
    public void TheServersFightNoticeRunsTheFightAndReturnsToTheMap()
    {
        World.WithData(LegionTests.LegionData, server =>
        {
            GameObject map = OpenMap();
            map.transform.Find("map/WarPoint_14").SendMessage("clickHandle", map);
            // A SCTS_SERVER_NOTIFICATION with content forcefight starts the fight: the game
            // fetches GetFightData, hides the map and shows the result, here 30 in
            // m_pobjLabelRongyu.
            Push((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_SERVER_NOTIFICATION, "forcefight");
            World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
            World.Sent(server, "forcefight", "GetFightData");
            Assert.False(map.activeSelf);
            Assert.Equal("30", World.Ui("Battle_NewResult_MsgBox").GetComponent<Battle_NewResult_MsgBox>().m_pobjLabelRongyu.text);
            World.Ui("Battle_NewResult_MsgBox").SendMessage("OnSureButton");
            // After the result the battle ground closes and the map shows again, and its polling
            // resumes with GoCountryWar.
            World.Until(() => World.Ui("BattleGround") == null && map.activeSelf);
            server.ClearRequests();
            World.Until(() => server.Requests.Count > 0);
            World.Sent(server, "forcefight", "GoCountryWar");
        });
    }

    [Fact]
    public void ChatPushesUpdateTheMapAndTheWarsEndClosesIt()
    {
        World.WithData(LegionTests.LegionData, server =>
        {
            GameObject map = OpenMap();
            CountryWarInterface war = map.GetComponent<CountryWarInterface>();
            // Type 203 carries the player's numbers, and the null fields do not stop the others
            // from showing; a later push with only battle_win sets the kill label to 6.
            Push(203, "{\"user_medal\": 55, \"user_cd\": null, \"user_life\": 1, \"battle_dead\": null, \"battle_win\": 4}");
            Assert.Equal("55", war.m_pobjRongyuPoint.text);
            Assert.Equal("4", war.m_pobjKillPoint.text);
            Push(203, "{\"battle_win\": 6}");
            Assert.Equal("6", war.m_pobjKillPoint.text);
            // Type 206 hands a point to a force: point 14 going to force 1 turns its sprite to
            // bingyuan_1.
            Push(206, "[{\"point_id\": 14, \"new_force_id\": 1}]");
            Assert.Equal("bingyuan_1", map.transform.Find("map/WarPoint_14").GetComponent<WarPoint>().m_pobjBg.spriteName);
            // Type 205's value for force 1, 1500, lands in m_pobjBingPoint, and type 208's number
            // goes straight to m_pobjGiftPoint.
            Push(205, "{\"1\": 1500, \"2\": 900, \"3\": 800, \"4\": 1100}");
            Assert.Equal("1500", war.m_pobjBingPoint.text);
            Push(208, "99999");
            Assert.Equal("99999", war.m_pobjGiftPoint.text);

            // forcefightover shows CountryWarMainViewOver, asks GetForceStatus again and closes
            // the map even before the box is dismissed.
            Push((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_SERVER_NOTIFICATION, "forcefightover");
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            Assert.Contains(Ui("CountryWarMainViewOver"), World.Text(World.Ui("Alpha_MsgBox")));
            World.Sent(server, "forcefight", "GetForceStatus");
            World.Until(() => World.Ui("CountryWar") == null);
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");
        });
    }
}
