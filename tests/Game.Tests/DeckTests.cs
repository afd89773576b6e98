/*
 * Drives the deck screens inside a running game world. Each test reaches the hub, opens the deck
 * slot layer and sends widgets the messages a tap would send. It then polls with World.Until until
 * the UI or UserData changes, and checks the form and query of the requests the server recorded.
 * Tests that need other player data run inside World.WithData and read requests from the server it
 * passes in. The rest read from World.Server with the default data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Decks: the deck slots screen, the deck editor, the default deck's name, card details and locks.
public class DeckTests : GameTest
{
    // The deck slots, opened as the stage screen's fight warning opens them; the slot rows once built.
    static NewCardGroupItem[] OpenDeckSlots(int count)
    {
        UISystem.Instance.CreateLayer("CardGroup/NewOneCardGroup");
        // The rows are built after the layer exists, so the test polls until exactly count rows
        // are present. An expected count that differs from the data keeps this wait polling.
        World.Until(() => World.Ui("NewOneCardGroup").GetComponentsInChildren<NewCardGroupItem>().Length == count);
        // Sorting by id makes array index follow slot id order, whatever the order of the children
        // in the hierarchy.
        return World.Ui("NewOneCardGroup").GetComponentsInChildren<NewCardGroupItem>().OrderBy(i => i.id).ToArray();
    }

    static bool Shown(Component c)
    {
        // activeSelf is the object's own flag, so a marker counts as shown even while a parent
        // object is inactive.
        return c.gameObject.activeSelf;
    }

    [Fact]
    public void DeckSlotsShowTheDecksSetTheDefaultAndSellASlot()
    {
        World.WithData(World.TestData("veteran"), server =>
        {
            World.ToHub();
            NewCardGroupItem[] slots = OpenDeckSlots(6);
            // In the veteran data only the first slot carries the selected marker before anything
            // is tapped.
            Assert.True(Shown(slots[0].ui_Sprite_Selected) && !Shown(slots[1].ui_Sprite_Selected));
            Assert.Contains("60", World.Text(World.Ui("NewOneCardGroup").transform.Find("m_UICardUserInfo").gameObject));

            // Selecting an empty slot raises a box mentioning "empty" instead of changing the
            // default. The box is dismissed before the next selection.
            slots[2].SendMessage("OnSelected");
            Assert.Contains("empty", World.Text(World.Ui("Alpha_MsgBox")));
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");

            slots[1].SendMessage("OnSelected");
            // The test waits for UserData first because the default only changes once the server's
            // reply comes back on a later frame. Only after that is the sent GroupId read.
            World.Until(() => UserData.Instance.Info.DefaultGroup == "502");
            Assert.Equal("502", World.Sent(server, "card", "SetDefalutGroup").Form["GroupId"]);
            // The selected marker moves to the new default and leaves the old one.
            Assert.True(Shown(slots[1].ui_Sprite_Selected) && !Shown(slots[0].ui_Sprite_Selected));

            // The sixth slot is locked. Tapping it opens a buy box quoting 50, and agreeing sends
            // BuyCardGroup and leaves Cash at 70.
            Assert.True(Shown(slots[5].ui_Sprite_Lock));
            slots[5].SendMessage("OnClick");
            Assert.Contains("50", World.Text(World.Ui("Agree_Cancel_Buy_MsgBox")));
            World.Ui("Agree_Cancel_Buy_MsgBox").SendMessage("OnAgreeButton");
            World.Until(() => UserData.Instance.Info.Cash == 70);
            World.Sent(server, "card", "BuyCardGroup");
        });
    }

    [Fact]
    public void TheWarDeckFirstTakesTheFirstSlot()
    {
        World.WithData(World.TestData("wardeck"), server =>
        {
            World.ToHub();
            NewCardGroupItem[] slots = OpenDeckSlots(2);
            // With the wardeck data the first row shows the b1 number sprite, which pushes group
            // 502 into the second row.
            Assert.Equal("b1", slots[0].ui_Sprite_Num.spriteName);
            Assert.Equal("502", slots[1].data["GroupId"].ToString());
        });
    }

    [Fact]
    public void DeckEditorFiltersSortsEquipsAndSavesADeck()
    {
        World.ToHub();
        NewCardGroupItem[] slots = OpenDeckSlots(2);
        // Tapping a slot opens the CardsRunesSet editor. Opening it already sends SetDefalutGroup
        // for that slot's group, 501 here.
        slots[0].SendMessage("OnClick");
        GameObject editor = World.Ui("CardsRunesSet");
        World.Until(() => editor.GetComponentsInChildren<UICardElement>().Length == 8);
        Assert.Equal("501", World.Sent("card", "SetDefalutGroup").Form["GroupId"]);

        // Picking Element1 in the star filter narrows the eight cards to three. World.Frames(1)
        // lets the grid rebuild before it is counted.
        editor.SendMessage("OnGUIClickStar");
        World.Ui("SelectGroup").transform.Find("m_grid/Element1").SendMessage("OnClick");
        World.Frames(1);
        Assert.Equal(3, editor.GetComponentsInChildren<UICardElement>().Length);
        editor.SendMessage("OnGUIClickSoft");
        World.Ui("SelectGroup").transform.Find("m_grid/Element1").SendMessage("OnClick");
        World.Frames(1);
        // After the OnGUIClickSoft choice the three remaining cards must come in exactly this
        // order.
        Assert.Equal(new[] { "1001", "1002", "1008" }, editor.GetComponentsInChildren<UICardElement>().Select(c => c.ID));

        UICardPlaceMain place = editor.GetComponentInChildren<UICardPlaceMain>();
        Tap(editor, "CardElement_1008");
        // Tapping a card in the list places it, and the placement panel then shows its name and
        // level.
        Assert.Contains("Swamp Lurker Lv.0", World.Text(place.gameObject));
        editor.SendMessage("OnGUIClickStar");
        // Element0 of the star filter brings back the cards hidden by the earlier choice, so 1004
        // and 1006 can be tapped.
        World.Ui("SelectGroup").transform.Find("m_grid/Element0").SendMessage("OnClick");
        World.Frames(1);
        Tap(editor, "CardElement_1004");
        Tap(editor, "CardElement_1006");
        // 1006 is not taken into the deck even though it was tapped.
        Assert.False(place.FindCard("1006"));
        place.transform.Find("m_grid/Slot02").SendMessage("OnClick");
        // Tapping Slot02 on the placement panel removes 1001 from the deck.
        Assert.False(place.FindCard("1001"));
        Assert.Equal("64/60", place.m_labCost.text);

        // Requests are cleared first so the two that the wait counts can only come from the save.
        World.Server.ClearRequests();
        editor.SendMessage("NetSSetCardGroup");
        World.Until(() => World.Ui("CardsRunesSet") == null && World.Server.Requests.Count >= 2);
        // The saved deck lists card ids joined by underscores in deck order, and runes the same
        // way, under the group id 501.
        ReceivedRequestCheck(World.Sent("card", "SetCardGroup"), "501", "1007_1005_1003_1002_1008_1004", "2001_2002");
        World.Sent("card", "SetDefalutGroup");
    }

    static void ReceivedRequestCheck(GameServer.ReceivedRequest sent, string group, string cards, string runes)
    {
        // A missing GroupId key is read as null, so passing null for group expects the form to
        // have no GroupId at all.
        Assert.Equal(group, sent.Form.ContainsKey("GroupId") ? sent.Form["GroupId"] : null);
        Assert.Equal(cards, sent.Form["Cards"]);
        Assert.Equal(runes, sent.Form["Runes"]);
    }

    static void Tap(GameObject editor, string element)
    {
        // Transform.Find returns null for a name not under m_parentCardLoop, so a wrong element
        // name fails with a NullReferenceException rather than an assertion.
        editor.transform.Find("m_parentCardLoop/" + element).SendMessage("OnClick");
    }

    [Fact]
    public void ANewDeckStartsEmptyIsCancelledThenSavedWithoutAnId()
    {
        World.WithData(World.TestData("veteran"), server =>
        {
            World.ToHub();
            // Pass 0 picks two cards and cancels, and pass 1 reopens the same empty slot. The
            // check that no card is preselected in pass 1 shows the cancelled picks were not kept.
            for (int pass = 0; pass < 2; pass++)
            {
                OpenDeckSlots(6)[2].SendMessage("OnClick");
                GameObject editor = World.Ui("CardsRunesSet");
                World.Until(() => editor.GetComponentsInChildren<UICardElement>().Length == 8);
                Assert.DoesNotContain(editor.GetComponentsInChildren<UICardElement>(), c => c.m_objSelect.activeSelf);
                Tap(editor, "CardElement_1008");
                Tap(editor, "CardElement_1006");
                if (pass == 0)
                {
                    editor.SendMessage("OnGUICancel");
                    World.Frames(1);
                    Assert.Null(World.Ui("CardsRunesSet"));
                    // Backing out of the slot layer lets the next OpenDeckSlots create a fresh one
                    // and wait for its six rows.
                    UISystem.Instance.Backward(World.Ui("NewOneCardGroup"));
                    continue;
                }
                editor.SendMessage("OnGUIGetUserRunes");
                // Runes are only listed after OnGUIGetUserRunes, so the test waits for all three
                // before tapping one.
                World.Until(() => editor.GetComponentsInChildren<UIRuneElement>().Length == 3);
                Tap(editor, "RuneElement_2003");
                editor.SendMessage("NetSSetCardGroup");
                World.Until(() => World.Ui("CardsRunesSet") == null);
            }
            // Exactly one SetCardGroup means the cancelled pass sent nothing. The saved one
            // carries no GroupId because the slot had no deck yet.
            Assert.Single(server.Requests, r => r.Query.StartsWith("do=SetCardGroup"));
            ReceivedRequestCheck(World.Sent(server, "card", "SetCardGroup"), null, "1008_1006", "2003");
            Assert.False(World.Sent(server, "card", "SetCardGroup").Form.ContainsKey("Defence"));
        });
    }

    [Fact]
    public void RenamingTheDefaultDeckKeepsTheNameAndRefusesAnEmptyOne()
    {
        World.ToHub();
        OpenDeckSlots(2);
        GameObject rename = World.Ui("NewOneCardGroup").transform.Find("ChangeCardGroupName").gameObject;
        ChangeCardGroupName dialog = rename.GetComponent<ChangeCardGroupName>();
        // Removing the saved name under the deck id's key makes Init show My Deck.
        PlayerPrefs.DeleteKey("501");
        dialog.Init();
        Assert.Equal("My Deck", dialog.oldName.text);

        dialog.newNameInput.text = "";
        rename.SendMessage("OnClickConfirm");
        World.Frames(1);
        // An empty name writes nothing and keeps the dialog. The later check relies on Unity's
        // overloaded == to report a destroyed component as null.
        Assert.False(PlayerPrefs.HasKey("501"));
        Assert.True(dialog != null);

        dialog.newNameInput.text = "Vanguard";
        rename.SendMessage("OnClickConfirm");
        // Unity destroys objects at the end of the frame, so one frame passes before the dialog is
        // checked as gone.
        World.Frames(1);
        Assert.Equal("Vanguard", PlayerPrefs.GetString("501"));
        Assert.True(dialog == null);
    }

    [Fact]
    public void CardDetailsFromTheEditorLockAndUnlockTheCard()
    {
        World.ToHub();
        OpenDeckSlots(2)[0].SendMessage("OnClick");
        GameObject editor = World.Ui("CardsRunesSet");
        World.Until(() => editor.GetComponentsInChildren<UICardElement>().Length == 8);
        editor.transform.Find("m_parentCardLoop/CardElement_1002").SendMessage("OnClick");
        // OnGUIClickDefDetails opens TiptopCardDetails for the card tapped just before, here 1002.
        editor.SendMessage("OnGUIClickDefDetails");
        TiptopCardDetails details = World.Ui("TiptopCardDetails").GetComponent<TiptopCardDetails>();
        Assert.Contains("Forest Archer", World.Text(details.gameObject));

        details.SendMessage("OnGUIClickLock");
        // Locking is only reflected once the server replies. The card then enters cardLockList,
        // the lock and unlock buttons swap, and the editor's element shows its lock mark.
        World.Until(() => UserData.Instance.cardLockList.ContainsKey("1002"));
        Assert.Equal("1002", World.Sent("card", "LockCard").Form["UserCardId"]);
        Assert.True(details.m_BtnUnlock.gameObject.activeSelf && !details.m_Btnlock.gameObject.activeSelf);
        Assert.True(editor.transform.Find("m_parentCardLoop/CardElement_1002").GetComponent<UICardElement>().m_objLock.activeSelf);

        details.SendMessage("OnGUIClickunLock");
        // Unlocking sends UnlockCard with the same UserCardId and removes the card from
        // cardLockList.
        World.Until(() => !UserData.Instance.cardLockList.ContainsKey("1002"));
        Assert.Equal("1002", World.Sent("card", "UnlockCard").Form["UserCardId"]);
    }
}
