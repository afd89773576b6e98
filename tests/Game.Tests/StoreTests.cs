/*
 * Drives the card-pack store end to end through the shared World. Each test walks from the hub
 * into the store with OpenStore, then acts on screens by sending them the handler names their
 * scripts answer. Results are checked two ways: in the shown labels, which World.Text joins with a
 * newline after each one (hence the "\n" in expected strings), and in the requests the test server
 * recorded. Tests that need other player data run inside World.WithData with a data folder of
 * their own.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The card-pack store from the hub, its purchases and fragments, and the recharge screens.
public class StoreTests : GameTest
{
    static GameObject OpenStore()
    {
        // ToHub starts again from the logo scene, so each call begins from a freshly loaded hub.
        World.ToHub().SendMessage("OnShop");
        // Waiting for the overlay to go as well means the goods reply has been applied before the
        // caller reads any element.
        World.Until(() => World.Ui("UIStore") != null && World.Ui("Loading") == null);
        return World.Ui("UIStore");
    }

    // The old goods in the server's order: Bronze, Silver, Gold, Magic.
    static GameObject Goods(GameObject store, int i)
    {
        // m_UITable holds these older goods only; the featured Legend Pack sits in m_UIGrid
        // instead, as the first test reads it.
        return store.transform.Find("m_UITable").GetChild(i).gameObject;
    }

    /// <summary>
    /// Dismisses one card detail box after another until none is left, since each card a pull shows
    /// needs its own tap.
    /// </summary>
    static void TapThroughCards()
    {
        // World.Ui returns the newest active box of that name, so the lookup is repeated on every
        // pass rather than kept in a variable.
        while (World.Ui("TiptopCardDetails") != null)
        {
            World.Ui("TiptopCardDetails").SendMessage("OnClick");
            // Sixty frames pass between taps so the box has moved on before the loop checks again.
            World.Frames(60);
        }
    }

    [Fact]
    public void StoreListsGoodsWithPricesDiscountsAndFreePullCountdowns()
    {
        GameObject store = OpenStore();
        // World.Sent fails the test outright if no NewGetGoods request reached shop.php, so this
        // also proves the goods were asked for.
        Assert.Equal("new", World.Sent("shop", "NewGetGoods").Form["version"]);
        GameObject legend = store.transform.Find("m_UIGrid").GetChild(0).gameObject;
        // The name and price labels come out in turn, each followed by a newline, so one Contains
        // checks both at once.
        Assert.Contains("Legend Pack\n100\n", World.Text(legend));
        Assert.Contains("Free pulls today: 1/3", World.Text(Goods(store, 0)));
        Assert.Contains("Silver Pack\n40\n", World.Text(Goods(store, 1)));
        // The 20% discount shows in the same Silver element as its 40 price.
        Assert.Contains("20% off", World.Text(Goods(store, 1)));
        // Only the start of the countdown is matched, so the assertion holds whatever the rest of
        // the time reads.
        Assert.Contains("Free pull in 0", World.Text(Goods(store, 2)));
        // The Magic goods shows icon_piece_1 in the sprite slot named for gold.
        Assert.Equal("icon_piece_1", Goods(store, 3).GetComponent<UIStoreElement>().m_spriteGold.spriteName);
        // The featured icon texture arrives later than the labels, so it is waited for rather than
        // asserted.
        World.Until(() => legend.GetComponent<UIStoreElement>().m_texIcon.mainTexture != null);
    }

    [Fact]
    public void BuyingAPackPaysFromTheReplyAndNotEnoughGemsOffersARecharge()
    {
        GameObject store = OpenStore();
        // Tapping first matters: OnGUIBuy acts on the goods last selected, here the featured pack.
        store.transform.Find("m_UIGrid").GetChild(0).SendMessage("OnClick");
        store.SendMessage("OnGUIBuy");
        Assert.Contains("Buy Legend Pack?", World.Text(World.Ui("Agree_Cancel_MsgBox")));
        World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
        // The details box only appears once the buy reply has come back, so it marks the purchase
        // as done.
        World.Until(() => World.Ui("TiptopCardDetails") != null);
        Assert.Equal("1", World.Sent("shop", "NewBuyGoods").Form["GoodsId"]);
        // The cash comes from the reply, and the store's cash label is refreshed to the same 90.
        Assert.Equal(90, UserData.Instance.Info.Cash);
        Assert.Equal("90", store.GetComponent<UIStore>().m_labelCash.text);

        // 90 gems left for a 100-gem pack.
        store.SendMessage("OnGUIBuy");
        // The box appears with no wait in between, so the balance is checked in the client before
        // any request is sent.
        Assert.Contains("You don't have enough gems", World.Text(World.Ui("Cancel_Buy_MsgBox")));
        World.Ui("Cancel_Buy_MsgBox").SendMessage("OnCancelButton");

        // Bronze still has free pulls today (1/3 in the first test), so buying it goes through
        // NewFreeBuy.
        Goods(store, 0).SendMessage("OnClick");
        store.SendMessage("OnGUIBuy");
        // Waits on the raw query because no box marks this request's arrival, and Sent would fail
        // at once if it were not there yet.
        World.Until(() => World.Server.Requests.Any(r => r.Query.StartsWith("do=NewFreeBuy")));
        // Bronze's goods id is 2, where the featured pack's was 1.
        Assert.Equal("2", World.Sent("shop", "NewFreeBuy").Form["GoodsId"]);
    }

    [Fact]
    public void BoughtCardsAreTappedThroughThenListedSharedAndBoughtAgain()
    {
        GameObject store = OpenStore();
        Goods(store, 3).SendMessage("OnClick");
        store.SendMessage("OnGUIBuy");
        // The Magic goods is paid in magic tickets, which the confirm text names.
        Assert.Contains("magic tickets", World.Text(World.Ui("Agree_Cancel_MsgBox")));
        World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
        World.Until(() => World.Ui("TiptopCardDetails") != null);
        // The first card shown is Swamp Lurker; TapThroughCards then dismisses it and every one
        // after it.
        Assert.Contains("Swamp Lurker", World.Text(World.Ui("TiptopCardDetails")));
        TapThroughCards();

        // After the last card the continue-buy screen sums up the draw.
        GameObject again = World.Ui("UIStoreContinueBuy");
        // Drawn cards are grouped by name with a count: one Storm Dragon and two Swamp Lurker.
        Assert.Contains("Storm Dragon\nx1\n", World.Text(again));
        Assert.Contains("Swamp Lurker\nx2\n", World.Text(again));
        // A 5-star draw also opens a share box whose text carries the player's invite code.
        Assert.Contains("5-star card Storm Dragon! Join me with invite code TST10001", World.Text(World.Ui("SoftBlogMsgBox")));
        Assert.NotNull(World.Ui("SoftBlogMsgBox").GetComponent<TwitterShare>());
        World.Ui("SoftBlogMsgBox").SendMessage("OnShareButton");
        World.Frames(1);
        // The share button closes the box within one frame.
        Assert.Null(World.Ui("SoftBlogMsgBox"));

        // Clearing the log means the request checked next can only come from the repeat purchase.
        World.Server.ClearRequests();
        again.SendMessage("OnGUIContinueBuy");
        World.Until(() => World.Ui("TiptopCardDetails") != null);
        // Buying again sends a fresh NewBuyGoods for the same goods, id 5.
        Assert.Equal("5", World.Sent("shop", "NewBuyGoods").Form["GoodsId"]);
        // OnGUIRetrun closes the continue-buy screen, gone one frame later.
        again.SendMessage("OnGUIRetrun");
        World.Frames(1);
        Assert.Null(World.Ui("UIStoreContinueBuy"));
    }

    [Fact]
    public void APlayerOfLevel15OrMoreTapsOnThroughTheCardsOrSkipsTheRest()
    {
        // The veteran data gives a player of level 15 or more, which changes the card box's
        // button.
        World.WithData(World.TestData("veteran"), server =>
        {
            GameObject store = OpenStore();
            Goods(store, 3).SendMessage("OnClick");
            store.SendMessage("OnGUIBuy");
            World.Ui("Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
            World.Until(() => World.Ui("TiptopCardDetails") != null);
            TiptopCardDetails details = World.Ui("TiptopCardDetails").GetComponent<TiptopCardDetails>();
            // For such a player the box's button shows the skip sprite.
            Assert.Equal("skip", details.m_BtnSkip.GetComponentInChildren<UISprite>().spriteName);
            // A tap still moves on within the same box, now showing Shield Knight.
            details.SendMessage("OnClick");
            World.Frames(60);
            Assert.Contains("Shield Knight", World.Text(details.gameObject));
            // Skip dismisses all remaining cards at once and leads straight to the continue-buy
            // screen.
            details.SendMessage("OnGUIClickSkip");
            World.Until(() => World.Ui("UIStoreContinueBuy") != null && World.Ui("TiptopCardDetails") == null);
        });
    }

    [Fact]
    public void FragmentSlotsTellHowEachIsGot()
    {
        // Opens the fragment screen from the store before its reply has arrived.
        OpenStore().SendMessage("OnGUIFragment");
        GameObject fragments = World.Ui("MagicCardFragment");
        // A tap before the reply shows no tip.
        fragments.transform.Find("m_MagicCards2").SendMessage("OnClick");
        Assert.False(fragments.GetComponent<MagicCardFragment>().m_tipText.gameObject.activeSelf);
        // Once loading has gone the fragment reply is in and taps show tips.
        World.Until(() => World.Ui("Loading") == null);
        fragments.transform.Find("m_MagicCards2").SendMessage("OnClick");
        // Slot m_MagicCards2 shows fragment 3 and m_MagicCards1 fragment 2; each tip says whether
        // it is owned and where it is won.
        Assert.Contains("Fragment 3 (owned): a reward of the events.", World.Text(fragments));
        fragments.transform.Find("m_MagicCards1").SendMessage("OnClick");
        Assert.Contains("Fragment 2 (not owned yet): won in the arena.", World.Text(fragments));
    }

    [Fact]
    public void RechargeListsGemPacksAndBillingNeverPays()
    {
        // IOSPw_payitemIndex is static and outlives screens, so it is reset to -1 here; the
        // "choose an item first" check below relies on that.
        Recharge.IOSPw_payitemIndex = -1;
        OpenStore().SendMessage("OnGUIRecharge");
        GameObject recharge = World.Ui("Recharge");
        Transform grid = recharge.transform.Find("m_ExUIMenuGroups/m_GridGoods");
        // Both the four gem packs and the activity banner load after the screen opens, so both are
        // awaited.
        World.Until(() => grid.childCount == 4 && recharge.GetComponentInChildren<ActivityPrefab>().m_texBanner.mainTexture != null);
        // Each pack lists name, gems, price and bonus: 320 gems for 4.99 USD with 160 more.
        Assert.Contains("320 Gems\n320\n4.99 USD\n+160\n", World.Text(grid.Find("2_Goods").gameObject));

        recharge.SendMessage("OnBuy");
        Assert.Contains("Please choose an item first.", World.Text(World.Ui("Alpha_MsgBox")));
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");

        grid.Find("2_Goods").SendMessage("OnClick");
        // Selection is exclusive: the tapped pack shows its highlight and the others hide theirs.
        Assert.True(grid.Find("2_Goods/m_spriteSelect").gameObject.activeSelf);
        Assert.False(grid.Find("1_Goods/m_spriteSelect").gameObject.activeSelf);
        World.Server.ClearRequests();
        recharge.SendMessage("OnBuy");
        // Billing needs an Android device; here the call throws, the engine logs it and goes on,
        // so the test reads the exception instead of catching it.
        Assert.Contains("not running on an Android device", EngineLoop.Exceptions.Last().Message);
        World.Frames(10);
        // No deposit request follows, and the cash stays at 120.
        Assert.DoesNotContain(World.Server.Requests, r => r.Path.Contains("deposit"));
        Assert.Equal(120, UserData.Instance.Info.Cash);

        // What the billing plugin would call after a purchase: the report to the pay server.
        recharge.SendMessage("signature", "sig");
        // The signature must come before PurchaseFinished, which sends the report using it.
        recharge.SendMessage("PurchaseFinished", "signed");
        World.Until(() => World.Server.Requests.Any(r => r.Path.EndsWith("/deposit_google_new.php")));
        ReceivedRequest report = World.Server.Requests.First(r => r.Path.EndsWith("/deposit_google_new.php"));
        // The report carries a=2 in the query and a JSON callPara with the product id and the user
        // name.
        Assert.Equal("2", report.QueryArgs["a"]);
        Assert.Contains("\"productId\":\"gems_320\"", report.Form["callPara"]);
        Assert.Contains("\"userName\":\"tester\"", report.Form["callPara"]);
    }

    [Fact]
    public void CardTopUpChecksItsFieldsAndThePassportRefusesIt()
    {
        World.ToHub().SendMessage("OnMenu");
        World.Ui("GameMenuNEW").SendMessage("OnClickVIP");
        GameObject recharge = World.Ui("NewRecharge");
        NewRecharge screen = recharge.GetComponent<NewRecharge>();
        World.Until(() => recharge.transform.Find("m_ExUIMenuGroups/m_GridGoods").childCount == 3);
        Assert.Contains("Month Card", World.Text(recharge.transform.Find("m_ExUIMenuGroups/RechargeMonthGoods").gameObject));
        recharge.transform.Find("m_ExUIMenuGroups/m_GridGoods/1_Goods").SendMessage("OnClick");
        Assert.Equal(1, NewRecharge.IOSPw_payitemIndex);

        recharge.SendMessage("OnYiBaoPayOk");
        Assert.Equal("Enter the card's value", screen.m_InputValue.defaultText);
        screen.m_InputValue.text = "50";
        recharge.SendMessage("OnYiBaoPayOk");
        Assert.Equal("Enter the card number", screen.m_InputAcc.defaultText);
        screen.m_InputAcc.text = "1234567890";
        screen.m_InputPwd.text = "9999";
        recharge.SendMessage("OnYiBaoPayOk");
        World.Until(() => World.Ui("Alpha_MsgBox") != null);
        Assert.Contains("Network error", World.Text(World.Ui("Alpha_MsgBox")));
        Assert.Equal(120, UserData.Instance.Info.Cash);
    }

    [Fact]
    public void RechargeAwardsAreListedFromTheWelfareReply()
    {
        OpenStore().SendMessage("OnGUIRecharge");
        World.Ui("Recharge").SendMessage("OnAward");
        GameObject awards = World.Ui("StoreAward");
        World.Until(() => World.Ui("Loading") == null);
        Assert.Contains("50 Gems\nRecharge 100 gems in total\n", World.Text(awards.transform.Find("m_objGrid/001").gameObject));
        Assert.Contains("Rune: Spark Rune\nRecharge 500 gems in total\n", World.Text(awards.transform.Find("m_objGrid/002").gameObject));
        awards.SendMessage("OnClickClose");
        World.Frames(1);
        Assert.Null(World.Ui("StoreAward"));
    }
}
