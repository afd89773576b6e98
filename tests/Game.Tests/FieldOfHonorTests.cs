using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The field of honor league (Arena/FieldOfHonor/FieldOfHonorMainView), entered from the arena hub by a level 40 player.
public class FieldOfHonorTests : GameTest
{
    static readonly string League = Path.Combine(Path.GetDirectoryName(StandInServer.DefaultDataDir()), "data-league");

    // From the hub through the arena hub's button to the league's overview.
    static FieldOfHonorMainView Enter()
    {
        // ToHub goes from the logo scene through login to the loaded hub, so every entry starts a
        // fresh sign-in.
        World.ToHub().SendMessage("OnClickArenan");
        World.Ui("NewArena").SendMessage("OnClickFieldOfHonor");
        FieldOfHonorMainView main = World.Ui("FieldOfHonorMainView").GetComponent<FieldOfHonorMainView>();
        // Waits until the next-league label reads "4", which only happens once the league's info
        // reply has been shown; callers rely on the views being filled when this returns.
        World.Until(() => main.m_SignView.m_Label_Next.text == "4");
        return main;
    }

    // Entered as the level 40 player of data-league; the league's own requests then go to the shared data.
    static FieldOfHonorMainView Open()
    {
        FieldOfHonorMainView main = null;
        // WithData runs the body before it returns, so main is set by then; after it returns the
        // proxy points back at the shared server.
        World.WithData(League, server => main = Enter());
        return main;
    }

    static string Label(Component parent, string path)
    {
        // Find returns null for a missing path, so a wrong path fails the test with a null
        // reference rather than a false assertion.
        return parent.transform.Find(path).GetComponent<UILabel>().text;
    }

    static FieldOfHonorGuessView Bracket(FieldOfHonorMainView main)
    {
        // The key is deleted before every bracket opening, so each test using the bracket starts
        // without whatever an earlier test in this process stored under it.
        PlayerPrefs.DeleteKey("FieldOfHonorBattleKey3_1_10001");
        main.SendMessage("OnGuessClick");
        return main.m_GuessView;
    }

    [Fact]
    public void OverviewShowsBothLeaguesWithTheirCountdowns()
    {
        FieldOfHonorMainView main = Open();
        // Clearing here makes the check at 58 cover only requests made while the countdowns tick.
        World.Server.ClearRequests();
        FieldOfHonorSignView sign = main.m_SignView;
        Assert.Equal("3", sign.m_Label_Current.text);
        Assert.Equal("Players of level 40 and above", sign.m_Label_NextNeed.text);
        Assert.Equal("20:00", sign.m_Label_UpTime4.text);
        Assert.Equal("120", main.m_Label_Cash.text);
        Assert.Equal("1500", main.m_Label_FieldMoney.text);
        Assert.Equal("01:30:00", sign.m_Label_NextLeftTime.text);
        // After 55 frames the sign-up countdown has dropped by exactly one second, from 01:30:00
        // to 01:29:59.
        World.Frames(55);
        Assert.Equal("01:29:59", sign.m_Label_NextLeftTime.text);
        Assert.Equal("00:59:59", sign.m_Label_GuessLeftTimes.text);
        // Countdowns that are still running must not ask the server for the league info again.
        Assert.DoesNotContain(World.Server.Requests, r => r.Query.StartsWith("do=GetInfo"));

        World.WithData(World.TestData("honor-none"), server =>
        {
            // With honor-none in front, the info reply reports the feature closed: a message box
            // opens, and one frame later the league view has been removed.
            main.SendMessage("OnGetInfo");
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            Assert.Contains("This feature is not open yet.", World.Text(World.Ui("Alpha_MsgBox")));
            World.Frames(1);
            Assert.Null(World.Ui("FieldOfHonorMainView"));
        });
    }

    static int Used(string[] slots)
    {
        // Null or empty ids mark free slots; for example {"1007", "", null, "1005"} counts 2.
        return slots.Count(id => !string.IsNullOrEmpty(id));
    }

    [Fact]
    public void RegistersADeckForTheNextLeague()
    {
        FieldOfHonorMainView main = Open();
        main.m_SignView.SendMessage("OnNextClick");
        GameObject layer = World.Ui("FieldOfHonorCardsRunesSet");
        FieldOfHonorUICardsRunesSet deck = layer.GetComponent<FieldOfHonorUICardsRunesSet>();
        // Waits for the stored deck of three cards to arrive before editing it.
        World.Until(() => Used(deck.m_UICardPlaceMain.GetEquipCards()) == 3);
        Assert.Equal(1, Used(deck.m_UIRunePlaceMain.GetEquipRunes()));
        // Clicking card 1002 in the card list equips it into the next free slot, which raises the
        // count from 3 to 4.
        layer.transform.Find("m_parentCardLoop/CardElement_1002").SendMessage("OnClick");
        Assert.Equal(4, Used(deck.m_UICardPlaceMain.GetEquipCards()));

        World.Server.ClearRequests();
        layer.SendMessage("NetSSetCardGroup");
        World.Until(() => World.Ui("FieldOfHonorCardsRunesSet") == null);
        // Cards are sent joined by underscores in slot order, with the newly added 1002 last.
        Assert.Equal("1007_1005_1001_1002", World.Sent("fieldofhonor", "Sign").Form["Cards"]);
        Assert.Equal("2001", World.Sent("fieldofhonor", "Sign").Form["Runes"]);
        // A successful sign-up closes the editor and then asks for the league info again.
        World.Until(() => World.Server.Requests.Any(r => r.Query.StartsWith("do=GetInfo")));
    }

    [Fact]
    public void ADeckWithoutCardsIsNotSent()
    {
        FieldOfHonorMainView main = Open();
        main.m_SignView.SendMessage("OnNextClick");
        GameObject layer = World.Ui("FieldOfHonorCardsRunesSet");
        FieldOfHonorUICardsRunesSet deck = layer.GetComponent<FieldOfHonorUICardsRunesSet>();
        World.Until(() => Used(deck.m_UICardPlaceMain.GetEquipCards()) == 3);
        // Unequipping all three cards leaves the deck empty, so the send below is refused locally.
        foreach (string id in new[] { "1007", "1005", "1001" })
        {
            layer.SendMessage("OnGUIUnEquipCard", id);
        }
        World.Server.ClearRequests();
        layer.SendMessage("NetSSetCardGroup");
        Assert.Contains("Put at least one card in the deck.", World.Text(World.Ui("Alpha_MsgBox")));
        Assert.DoesNotContain(World.Server.Requests, r => r.Query.StartsWith("do=Sign"));
    }

    [Fact]
    public void OnceSignUpHasClosedTheRegisteredDeckIsShown()
    {
        // honor-closed comes before data-league, so its closed-sign-up replies win; WithData adds
        // the shared data behind both.
        World.WithData(World.TestData("honor-closed") + Path.PathSeparator + League, server =>
        {
            // Enter, not Open, because this body already runs inside the data override.
            FieldOfHonorSignView sign = Enter().m_SignView;
            World.Until(() => sign.m_Label_NextLeftTime.text == "Sign-up closed");
            World.Frames(2);
            Assert.Equal("Sign-up closed", sign.m_Label_NextLeftTime.text);

            // A countdown that runs out asks once for fresh data; its sign-up-over reply stays shown.
            sign.m_Label_Next.text = string.Empty;
            sign.setTime(1);
            World.Until(() => sign.m_Label_Next.text == "4");
            World.Frames(2);
            Assert.Equal("Sign-up closed", sign.m_Label_NextLeftTime.text);
            // With sign-up closed, the next-league button opens the registered deck's viewer
            // instead of the deck editor.
            sign.SendMessage("OnNextClick");
            World.Frames(2);
            FieldOfHonorSeeCardGroupView view = World.Ui("FieldOfHonorSeeCardView").GetComponent<FieldOfHonorSeeCardGroupView>();
            Assert.Equal("League 4 deck", view.m_RoundLabel.text);
            Assert.Equal("7", Label(view.m_UICardGroupElements[0].transform, "unlock/_lv"));
            Assert.Equal("6", Label(view.m_UICardGroupElements[1].transform, "unlock/_lv"));
            // The third card element has its level label hidden.
            Assert.False(view.m_UICardGroupElements[2].transform.Find("unlock/_lv").gameObject.activeSelf);
            Assert.Equal("Tester", view.m_UICardUserInfo.m_labName.text);
        });
    }

    [Fact]
    public void TheBracketShowsTheRoundsAndBrowsesPastLeagues()
    {
        FieldOfHonorGuessView guess = Bracket(Open());
        Assert.Equal("League 3", guess.m_Label_Info.text);
        Assert.Equal("Aria", Label(guess.m_HeaderList[0].transform, "Label"));
        // The black overlay is hidden on the first header and shown on the second.
        Assert.False(guess.m_HeaderList[0].transform.Find("black").gameObject.activeSelf);
        Assert.True(guess.m_HeaderList[1].transform.Find("black").gameObject.activeSelf);
        Assert.Equal("btn2_7", guess.m_ButtonList[0].transform.Find("Background").GetComponent<UISprite>().spriteName);
        Assert.Equal("btn2_8", guess.m_ButtonList[4].transform.Find("Background").GetComponent<UISprite>().spriteName);
        // The seventh bracket button is hidden.
        Assert.False(guess.m_ButtonList[6].gameObject.activeSelf);

        // Going left requests the previous league through LastInfo with LeagueId 2.
        guess.SendMessage("OnLeft");
        World.Until(() => guess.m_Label_Info.text == "League 2");
        Assert.Equal(2, int.Parse(World.Sent("fieldofhonor", "LastInfo").Form["LeagueId"]));
        Assert.Equal("Bram", Label(guess.m_HeaderList[8].transform, "Label"));
        Assert.True(guess.m_Right.gameObject.activeSelf);
        // Going right back to league 3 needs no wait: the label switches within the message call.
        guess.SendMessage("OnRight");
        Assert.Equal("League 3", guess.m_Label_Info.text);
        // The bet logs of league 3 are still held by the modal singleton after browsing.
        Assert.Equal("Aria", FieldOfHonorModal.Instance.BetLogs[0]["WinnerNick"].ToString());
    }

    [Fact]
    public void BetsOnASemiFinalAndShowsTheLatestBetsResult()
    {
        FieldOfHonorMainView main = Open();
        FieldOfHonorGuessView guess = Bracket(main);
        FieldofHonorGuessResultView result = guess.resultView;
        // Opening the bracket also shows the result of the latest bet.
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal("League 3: your quarter-final bet", result.m_Label_CurrentInfo.text);
        Assert.Equal("Aria", result.m_label_UserName.text);
        Assert.Equal("1.80", result.m_Label_GuessRate.text);
        Assert.Equal("title4_2", result.m_Sprite_SuccessOrFail.spriteName);

        guess.SendMessage("OnGuess1_3");
        FieldOfHonorGuessDetailView detail = World.Ui("FieldOfHonorGuessDetailView").GetComponent<FieldOfHonorGuessDetailView>();
        Assert.Equal("Aria", detail.m_Label_NameUp.text);
        Assert.Equal("Dara", detail.m_Label_NameDown.text);
        Assert.Equal("1.72", detail.m_Label_RateUp.text);
        detail.SendMessage("OnGuessUp");
        FieldOfHonorGuessDetailSmallView stake = detail.m_smallView;
        Assert.Equal("Stake: 100", stake.m_Label_UseMoney.text);
        stake.slider.sliderValue = 0.5f;
        stake.SendMessage("OnSliderChange");
        Assert.Equal("Stake: 425", stake.m_Label_UseMoney.text);
        Assert.Equal("694", stake.m_Label_WillGetMoney.text);
        stake.SendMessage("OnOk");
        // Waits for the bet reply, which sets the shown league points to 1300.
        World.Until(() => main.m_Label_FieldMoney.text == "1300");
        // Betting on the upper player sends that player's id as Winner.
        Assert.Equal("20001", World.Sent("fieldofhonor", "Guess").Form["Winner"]);
        Assert.Equal("425", World.Sent("fieldofhonor", "Guess").Form["LeaguePoint"]);
        Assert.True(guess.m_HeaderList[0].transform.Find("Sprite1").gameObject.activeSelf);

        detail.SendMessage("OnBack");
        World.Frames(1);
        // Setting league points below 200 directly in user data makes the next bet refuse with a
        // message and open no detail view.
        UserData.Instance.Info.LeaguePoint = 150;
        guess.SendMessage("OnGuess2_3");
        Assert.Contains("Betting needs at least 200 league points.", World.Text(World.Ui("Alpha_MsgBox")));
        Assert.Null(World.Ui("FieldOfHonorGuessDetailView"));
    }

    [Fact]
    public void ReplaysALeagueMatchToItsResult()
    {
        FieldOfHonorMainView main = Open();
        FieldOfHonorGuessView guess = Bracket(main);
        guess.resultView.SendMessage("OnSeeBattleData");
        // The replay plays out over many frames, so the wait allows 30 seconds for the result box.
        World.Until(() => World.Ui("Battle_NewResult_MsgBox") != null, 30);
        Assert.Equal("7001", World.Sent("fieldofhonor", "ShowRecord").Form["BattleId"]);
        Assert.Equal("3", World.Sent("fieldofhonor", "ShowRecord").Form["LeagueId"]);
        Assert.Contains("Aria", World.Text(World.Ui("BattleGround")));
        Assert.Contains("Bram", World.Text(World.Ui("BattleGround")));
    }

    [Fact]
    public void ListsMyBetRecords()
    {
        FieldOfHonorMainView main = Open();
        // The bracket is opened first, and the record list is opened afterwards.
        Bracket(main);
        main.SendMessage("OnReCord");
        FieldOfHonorRecordView records = World.Ui("FieldOfHonorRecordView").GetComponent<FieldOfHonorRecordView>();
        Assert.Equal("League 3", records.m_Label_Info.text);
        Assert.Equal("Aria", Label(records.m_GameObjectItem[0].transform, "LabelName"));
        Assert.Equal("342", Label(records.m_GameObjectItem[0].transform, "ResultOver/LabelReward"));
        Assert.Equal("title4_2", records.m_GameObjectItem[0].transform.Find("SpriteSuccess").GetComponent<UISprite>().spriteName);
        // Only one record exists, so the second row stays hidden.
        Assert.False(records.m_GameObjectItem[1].activeSelf);
    }

    [Fact]
    public void ThePubSpinsForFreeThenForGems()
    {
        FieldOfHonorMainView main = Open();
        main.SendMessage("OnPubClick");
        FieldOfHonorPubView pub = main.m_PubView;
        World.Until(() => pub.m_Label_LeftTimes.text == "Free spins: 1");
        pub.SendMessage("OnDo");
        World.Until(() => World.Ui("Alpha_MsgBox") != null, 30);
        Assert.Contains("You won 300 league points!", World.Text(World.Ui("Alpha_MsgBox")));
        // A free spin is sent with New set to 1.
        Assert.Equal("1", World.Sent("fieldofhonor", "PubDo").Form["New"]);
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");
        // The shown league points are 1800 after dismissing the box: 1500 plus the 300 won.
        Assert.Equal("1800", main.m_Label_FieldMoney.text);

        World.WithData(World.TestData("honor-nospin"), server =>
        {
            // The pause message makes the pub refresh, now from honor-nospin, which reports no
            // free spins left.
            pub.SendMessage("OnApplicationPause", true);
            World.Until(() => pub.m_Label_LeftTimes.text == "Free spins: 0");
            pub.SendMessage("OnDo");
            GameObject box = World.Ui("Agree_Cancel_Buy_MsgBox");
            Assert.Contains("Spin for 20 gems?", World.Text(box));
            box.SendMessage("OnAgreeButton");
            World.Until(() => World.Ui("Alpha_MsgBox") != null, 30);
            // That request reached the override server, so it is looked up there rather than on
            // the shared one.
            Assert.Equal("1", World.Sent(server, "fieldofhonor", "PubDo").Form["UseCash"]);
            Assert.Contains("You won 50 gems!", World.Text(World.Ui("Alpha_MsgBox")));
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");
            // 120 gems, minus 20 for the spin, plus 50 won, gives 150.
            Assert.Equal("150", main.m_Label_Cash.text);
        });
    }

    [Fact]
    public void TheShopListsRefreshesAndSells()
    {
        FieldOfHonorMainView main = Open();
        main.SendMessage("OnShopClick");
        FieldOfHonorShopView shop = main.m_ShopView;
        // Waits for the shop's refresh count of 3, which arrives with its listing.
        World.Until(() => shop.m_Label_LeftTime.text == "3");
        FieldOfHonorShopItemView[] rows = shop.m_UITable.GetComponentsInChildren<FieldOfHonorShopItemView>();
        Assert.Equal(new[] { "Royal Paladin", "Frost Hydra", "Ember Imp" }, rows.Select(r => r.m_Label_CardName.text));

        main.SendMessage("OnBuy");
        // Buying with nothing selected only shows a message.
        Assert.Contains("Please choose an item first.", World.Text(World.Ui("Alpha_MsgBox")));
        rows[0].SendMessage("OnSelected");
        main.SendMessage("OnBuy");
        Assert.Contains("Buy Royal Paladin with league points?", World.Text(World.Ui("Agree_Cancel_MsgBox")));
        World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
        // Buying Royal Paladin takes the shown league points from 1500 to 1100.
        World.Until(() => main.m_Label_FieldMoney.text == "1100");
        Assert.Equal("31", World.Sent("fieldofhonor", "ShopBuy").Form["GoodsId"]);
        Assert.True(rows[0].m_Sprite_HasBuy.gameObject.activeSelf);

        // The first refresh asks no confirmation and lowers the count to 2; the second asks to pay
        // 100 league points.
        main.SendMessage("OnReSet");
        World.Until(() => shop.m_Label_LeftTime.text == "2");
        main.SendMessage("OnReSet");
        Assert.Contains("Refresh the shop for 100 league points?", World.Text(World.Ui("Agree_Cancel_MsgBox")));
        World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
        World.Until(() => main.m_Label_FieldMoney.text == "1400");
        Assert.Equal("Elder Treant", shop.m_UITable.GetComponentInChildren<FieldOfHonorShopItemView>().m_Label_CardName.text);

        main.SendMessage("OnBuyAll");
        World.Until(() => main.m_Label_FieldMoney.text == "450");
        World.Until(() => shop.m_Label_LeftTime.text == "3");
    }
}
