/*
 * Drives the client through its map screens by sending UI messages to game objects and waiting
 * through World until screens appear. It then checks the shown text, the player's totals in
 * UserData and the form fields the client sent to the test server. The helpers chain together:
 * OpenMap taps the hub's map button and then a map, and Stages finds that map's stage buttons.
 * OpenStage taps a stage and clicks through message boxes until its detail panel exists, and
 * WaitForRound waits until a battle pauses for the player or ends. Tests that swap in other data
 * through World.WithData read requests from that server, and the others read World.Server.
 */
using GameServer;
using UnityEngine;
using Xunit;

// The map, a stage and its fight, exploring, strategy records, the maze and a battle's rounds.
public class MapTests : GameTest
{
    // From the hub's map button to that map shown.
    static GameObject OpenMap(string mapId)
    {
        World.ToHub().SendMessage("OnButtonMap");
        // Both conditions must hold: MapUI present and Loading gone. Only then are the grid's map
        // buttons looked up by path.
        World.Until(() => World.Ui("MapUI") != null && World.Ui("Loading") == null);
        GameObject map = World.Ui("MapUI");
        // The button name is the fixed prefix plus mapId, so "1" gives
        // "m_pobjGrid/m_pobjButtonMapPrefab001".
        GameObject.Find("m_pobjGrid/m_pobjButtonMapPrefab00" + mapId).SendMessage("OnClick");
        return map;
    }

    // The shown map's stage buttons.
    static GameObject Stages(GameObject map)
    {
        World.Frames(1);
        // The child is "Map_" plus SelectMapID, read one frame after the tap, so map 2 gives
        // "Map_2". If no such child exists, Transform.Find returns null and reading .gameObject
        // throws.
        return map.transform.Find("Map_" + map.GetComponent<MapUI>().SelectMapID).gameObject;
    }

    /// <summary>
    /// Returns the DetailUI whose name ends in "(Clone)", the suffix Unity gives to instantiated
    /// copies. Array.Find returns null when there is none, which is what OpenStage loops on.
    /// </summary>
    static DetailUI Panel(GameObject map)
    {
        return System.Array.Find(map.GetComponentsInChildren<DetailUI>(), panel => panel.name.EndsWith("(Clone)"));
    }

    // A tap on the stage's button, through its story lines, to its panel.
    static GameObject OpenStage(GameObject map, string stageId)
    {
        Stages(map).transform.Find("Stage_" + stageId).SendMessage("OnClick");
        // Each pass waits for either a story box or the panel, and clicks a box if one is up. Any
        // number of story lines is therefore passed. With no story, the first wait ends on the
        // panel.
        while (Panel(map) == null)
        {
            World.Until(() => World.Ui("Alpha_MsgBox") != null || Panel(map) != null);
            if (World.Ui("Alpha_MsgBox") != null)
            {
                World.Ui("Alpha_MsgBox").SendMessage("OnClick");
            }
        }
        return Panel(map).gameObject;
    }

    static BattleGround WaitForRound()
    {
        World.Until(() => World.Ui("BattleGround") != null);
        BattleGround battle = World.Ui("BattleGround").GetComponent<BattleGround>();
        // Ends either when the battle waits for manual control or when the result box is already
        // up, so a fight that finishes early does not hang here.
        World.Until(() => battle.IsWaitingManualControl || World.Ui("Battle_NewResult_MsgBox") != null, 30);
        return battle;
    }

    static void CloseBoxes(string name)
    {
        // Clicks at most 10 boxes and stops as soon as none is open. Two frames after each click
        // give the next box time to appear. A chain longer than 10 leaves the rest open.
        for (int i = 0; i < 10 && World.Ui(name) != null; i++)
        {
            World.Ui(name).SendMessage("OnClick");
            World.Frames(2);
        }
    }

    [Fact]
    public void MapShowsItsStarsAndStagesAndAStageOpensAfterItsPrologue()
    {
        GameObject map = OpenMap("1");
        // Map 1 in the default data shows 6 of 10 stars, 180, and stage Old Mill at 2/3.
        Assert.Contains("6 / 10", World.Text(map));
        Assert.Contains("180", World.Text(map));
        Assert.Contains("Old Mill 2/3", World.Text(Stages(map)));

        GameObject.Find("m_pobjGrid/m_pobjButtonMapPrefab002").SendMessage("OnClick");
        Assert.Contains("1 / 6", World.Text(map));
        // The key is the player's UID followed by "_LastDialogue". Removing it makes stage 5's
        // prologue box come up on the next tap, as the next lines expect.
        PlayerPrefs.DeleteKey(UserData.Instance.Info.UID + "_LastDialogue");
        Stages(map).transform.Find("Stage_5").SendMessage("OnClick");
        World.Until(() => World.Ui("Alpha_MsgBox") != null);
        Assert.Contains("The hill chief blocks the road east.", World.Text(World.Ui("Alpha_MsgBox")));
        // OpenStage taps Stage_5 again while the prologue box is still up, then clicks through the
        // remaining lines to the panel.
        GameObject panel = OpenStage(map, "5");
        Assert.Contains("Win the battle", World.Text(panel));

        // A second stage while one is open: nothing.
        map.GetComponent<MapUI>().LoadStage("4");
        World.Frames(2);
        // Exactly one cloned panel must remain, which is still stage 5's.
        Assert.Single(map.GetComponentsInChildren<DetailUI>(), panel => panel.name.EndsWith("(Clone)"));
    }

    [Fact]
    public void WeakerDeckWarnsThenTheFightsResultIsAppliedToThePlayer()
    {
        World.WithData(World.TestData("weakdeck"), server =>
        {
            // The key starts with the test player's UID 10001. Deleting it lets the weaker-deck
            // warning show in this run.
            PlayerPrefs.DeleteKey("10001_warningStarAndNum");
            GameObject map = OpenMap("1");
            GameObject panel = OpenStage(map, "2");
            Assert.Contains("5", World.Text(panel));
            panel.SendMessage("OnStartBattle");
            Assert.Contains("weaker than your best cards", World.Text(World.Ui("Agree_Cancel_MsgBox")));
            // Cancel on the warning still leads into the battle, as the round waited for below
            // shows.
            World.Ui("Agree_Cancel_MsgBox").SendMessage("OnCancelButton");

            BattleGround battle = WaitForRound();
            // The stage detail id goes to the server before the first manual pause.
            Assert.Equal("2", World.Sent(server, "mapstage", "EditUserMapStages").Form["MapStageDetailId"]);
            battle.OnAutoBattle();
            World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
            // An auto round sends an empty "stage" and isManual "0". Compare the manual test,
            // which sends the placed UUIDs and "1".
            Assert.Equal("", World.Sent(server, "mapstage", "Battle").Form["stage"]);
            Assert.Equal("0", World.Sent(server, "mapstage", "Battle").Form["isManual"]);
            Assert.Contains("Stage goal reached: Win within 26 rounds", World.Text(World.Ui("Battle_NewResult_MsgBox")));

            World.Ui("Battle_NewResult_MsgBox").SendMessage("OnSureButton");
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            Assert.Contains("New card: Shield Knight", World.Text(World.Ui("Alpha_MsgBox")));
            CloseBoxes("Alpha_MsgBox");
            // The totals below come from the weakdeck data after the result and every reward box
            // are closed. The map's stars go from 6 to 7.
            Assert.Contains("7 / 10", World.Text(map));
            Assert.Equal(25, UserData.Instance.Info.Energy);
            Assert.Equal(25950, UserData.Instance.Info.Coins);
            Assert.Equal(3430, UserData.Instance.Info.Exp);
        });
    }

    [Fact]
    public void ALostFightsBoxGivesTheTipOfTheLevelToEarn()
    {
        World.WithData(World.TestData("lostfight"), server =>
        {
            OpenStage(OpenMap("1"), "2").SendMessage("OnStartBattle");
            // No cards are placed, so the manual round sends none and this data set yields a lost
            // fight.
            WaitForRound().OnManualBattle();
            World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
            Assert.Contains("Tip: Higher-star cards have stronger skills.", World.Text(World.Ui("Battle_NewResult_MsgBox")));
        });
    }

    [Fact]
    public void BossFirstClearClearsTheMapAndTheShareClaimsTheClearAward()
    {
        GameObject map = OpenMap("2");
        OpenStage(map, "5").SendMessage("OnStartBattle");
        WaitForRound().OnAutoBattle();
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
        World.Ui("Battle_NewResult_MsgBox").SendMessage("OnSureButton");
        World.Until(() => World.Ui("SoftBlogMsgBox") != null || World.Ui("Alpha_MsgBox") != null);
        // Reward boxes can come before the share box. Each pass clears Alpha boxes, and at most 10
        // passes are tried before the share box must be up.
        for (int i = 0; i < 10 && World.Ui("SoftBlogMsgBox") == null; i++)
        {
            CloseBoxes("Alpha_MsgBox");
            World.Frames(2);
        }
        Assert.Contains("You cleared Misty Hills!", World.Text(World.Ui("SoftBlogMsgBox")));
        // Clearing here means the wait below sees only requests sent after the share tap.
        World.Server.ClearRequests();
        World.Ui("SoftBlogMsgBox").SendMessage("OnShareButton");
        World.Until(() => System.Linq.Enumerable.Any(World.Server.Requests, r => r.Path.EndsWith("/user.php")));
        // The clear award is sent with MapStageId "2", the map's id, even though the boss is stage
        // 5.
        Assert.Equal("2", World.Sent("mapstage", "AwardClear").Form["MapStageId"]);
        Assert.Contains("Hill Chief 1/3", World.Text(Stages(map)));
    }

    [Fact]
    public void ExploreOnceFindsAThiefAndTenTimesAThiefBoss()
    {
        GameObject map = OpenMap("1");
        int coins = UserData.Instance.Info.Coins;
        OpenStage(map, "2").SendMessage("OnExplore");
        World.Until(() => World.Ui("ThieveWar") != null);
        Assert.Contains("Elite thief LEVEL.3", World.Text(World.Ui("ThieveWar")));
        Assert.Contains("Coins +80", World.Text(World.Ui("Alpha_MsgBox")));
        Assert.Equal(coins + 80, UserData.Instance.Info.Coins);
        // The default data gives Energy 26 after one explore.
        Assert.Equal(26, UserData.Instance.Info.Energy);
        World.Ui("ThieveWar").SendMessage("OnReturn");
        CloseBoxes("Alpha_MsgBox");
        // Closes the stage so that a new one can open; the first test shows that a load while a
        // stage is open does nothing.
        map.GetComponent<MapUI>().CloseStage();
        World.Frames(1);

        World.WithData(World.TestData("exploreten"), server =>
        {
            GameObject panel = OpenStage(map, "1");
            Assert.True(panel.GetComponent<StageUI>().m_Button_ExploreTen.gameObject.activeSelf);
            panel.SendMessage("OnExploreTen");
            World.Until(() => World.Ui("Ok_Save_Cancel_MsgBox") != null);
            World.Ui("Ok_Save_Cancel_MsgBox").SendMessage("OnOkButton");
            World.Until(() => World.Ui("ThiefBossMainView") != null);
            // The ten-times explore sends OneKey "1", costs 12 energy, and sets the thief boss id
            // from the reply.
            Assert.Equal("1", World.Sent(server, "mapstage", "Explore").Form["OneKey"]);
            Assert.Equal(42, ThiefBossModel.Instance.BossId);
            Assert.Contains("Energy -12", World.Text(World.Ui("Alpha_MsgBox")));
        });
    }

    [Fact]
    public void StrategyRecordsListAndOneIsReplayed()
    {
        GameObject map = OpenMap("1");
        OpenStage(map, "2").SendMessage("OnShowGuide");
        World.Until(() => World.Ui("StageRecord") != null && World.Ui("Loading") == null);
        // Stage 2's strategy request carries Star "2".
        Assert.Equal("2", World.Sent("mapstage", "GetStrategy").Form["Star"]);
        ButtonStageRecord[] rows = World.Ui("StageRecord").GetComponentsInChildren<ButtonStageRecord>();
        Assert.Equal(2, rows.Length);
        Assert.Contains("Brave Tom", World.Text(rows[0].gameObject));

        rows[0].SendMessage("OnClick");
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
        // The record id goes as a query argument, not a form field.
        Assert.Equal("77", World.Sent("mapstage", "ShowStrategy").QueryArgs["StrategyId"]);
        World.Ui("Battle_NewResult_MsgBox").SendMessage("OnSureButton");
        World.Until(() => World.Ui("BattleGround") == null);
        // Once the replay's result is closed and the battle is gone, the record list is shown
        // again.
        Assert.NotNull(World.Ui("StageRecord"));
    }

    [Fact]
    public void MazeShowsItsFloorEntersResetsAndClearsAtOnce()
    {
        GameObject map = OpenMap("1");
        GameObject maze = OpenStage(map, "6");
        // The floor label is read only after loading ends.
        World.Until(() => World.Ui("Loading") == null);
        Assert.Contains("Floor 3", World.Text(maze));
        maze.SendMessage("OnStartMaze");
        Assert.Equal(3, World.Ui("MazeShow").GetComponent<MazeShow>().Floor);
        // Closes MazeShow so the maze panel gets the next messages.
        UISystem.Instance.Backward(World.Ui("MazeShow"));

        maze.SendMessage("OnResetMaze");
        World.Until(() => World.Ui("OK_MsgBox") != null);
        Assert.Contains("Old Tower has been reset.", World.Text(World.Ui("OK_MsgBox")));
        // Reset sends MapStageId "1", the map's id, not stage 6.
        Assert.Equal("1", World.Sent("maze", "Reset").Form["MapStageId"]);
        // Waits out the reset's loading before the next tap.
        World.Until(() => World.Ui("Loading") == null);

        int cash = UserData.Instance.Info.Cash;
        maze.SendMessage("OnWholeTower");
        Assert.Contains("50 gems", World.Text(World.Ui("Agree_Cancel_Buy_MsgBox")));
        World.Ui("Agree_Cancel_Buy_MsgBox").SendMessage("OnAgreeButton");
        World.Until(() => World.Ui("Alpha_MsgBox") != null);
        // Buying the whole tower takes 50 from Cash, as its confirm box says.
        Assert.Equal(cash - 50, UserData.Instance.Info.Cash);
        Assert.Contains("Coins +450", World.Text(World.Ui("Alpha_MsgBox")));
        Assert.Contains("Exp +60", World.Text(World.Ui("Alpha_MsgBox")));
    }

    [Fact]
    public void ManualRoundSendsThePlacedCardsAndTheResultBoxOpensTheStore()
    {
        GameObject map = OpenMap("1");
        OpenStage(map, "2").SendMessage("OnStartBattle");
        World.Until(() => World.Ui("BattleGround") != null && World.Ui("Loading") == null);
        // Clearing after the battle has loaded scopes the check below to requests made from here
        // on.
        World.Server.ClearRequests();
        BattleGround battle = World.Ui("BattleGround").GetComponent<BattleGround>();
        battle.OnManualBattle();    // before the round has played: nothing is sent
        battle = WaitForRound();
        // Neither the early OnManualBattle nor the first round may have sent a mapstage Battle
        // request.
        Assert.DoesNotContain(World.Server.Requests, r => r.Path.EndsWith("/mapstage.php") && r.QueryArgs["do"] == "Battle");

        // Each tapped waiting card appends its UUID and a comma to ManualCards in tap order,
        // giving "atk_1,atk_2,".
        battle.m_pobjAttacker.GetCard("atk_1").m_pobjWaitingCard.SendMessage("OnClick");
        battle.m_pobjAttacker.GetCard("atk_2").m_pobjWaitingCard.SendMessage("OnClick");
        World.Until(() => battle.m_pobjAttacker.ManualCards == "atk_1,atk_2,");
        battle.OnManualBattle();
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
        // The manual round sends the placed list as "stage", trailing comma included, with
        // isManual "1".
        Assert.Equal("atk_1,atk_2,", World.Sent("mapstage", "Battle").Form["stage"]);
        Assert.Equal("1", World.Sent("mapstage", "Battle").Form["isManual"]);
        // The defender's HP label reads 0 after the round.
        Assert.Equal("0", battle.m_pobjDefender.m_pobjLabelHP.GetComponent<UILabel>().text);
        // The round's record brings in atk_1 only: atk_2 is back in the waiting row alone.
        Assert.Equal(new[] { "atk_1" }, battle.m_pobjAttacker.m_listBattleCards.ConvertAll(c => c.UUID));
        Assert.Null(battle.m_pobjAttacker.GetCard("atk_2").m_pobjBattleCard);

        World.Ui("Battle_NewResult_MsgBox").SendMessage("OnStore");
        // The store opens and the battle screen is gone.
        World.Until(() => World.Ui("UIStore") != null && World.Ui("BattleGround") == null);
    }
}
