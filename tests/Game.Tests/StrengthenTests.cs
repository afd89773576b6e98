using System.Linq;
using UnityEngine;
using Xunit;

// The strengthen room from the hub: enhancing a card or a rune with the picker, and selling.
public class StrengthenTests : GameTest
{
    static GameObject OpenRoom()
    {
        World.ToHub().SendMessage("OnClickStrength");
        // The room is returned without waiting; callers wait on the screens they open from it.
        return World.Ui("StrengthenNewMainInterface");
    }

    // The picker the screen opened, once its list is in; then a tap on each element named.
    static GameObject Pick(GameObject screen, string opener, params string[] elements)
    {
        screen.SendMessage(opener);
        GameObject picker = World.Ui("SelectInterface");
        // Waits until loading has gone and at least one card or rune element exists, so the taps
        // below find their targets.
        World.Until(() => World.Ui("Loading") == null && picker.GetComponentsInChildren<MonoBehaviour>().Any(c => c is UICardElement || c is UIRuneElement));
        foreach (string element in elements)
        {
            // Elements are named CardElement_<id> or RuneElement_<id> under m_parentGrid.
            picker.transform.Find("m_parentGrid/" + element).SendMessage("OnClick");
        }
        // The picker stays open; callers confirm it with OnGUIClickOk.
        return picker;
    }

    [Fact]
    public void CardIsPickedPreviewedAndStrengthenedWithTheAiMaterials()
    {
        GameObject room = OpenRoom();
        room.SendMessage("OnClickEvolve");
        // Evolving needs level 45, so it is refused with a box here.
        Assert.Contains("level 45", World.Text(World.Ui("Alpha_MsgBox")));
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");

        room.SendMessage("OnClickCardStrengthen");
        GameObject screen = World.Ui("CardRuneMsg");
        World.Until(() => World.Ui("Loading") == null);
        screen.SendMessage("OnClickSelectMaterial");
        // Picking materials before a target card is refused with a prompt.
        Assert.Contains("Choose a card", World.Text(World.Ui("Alpha_MsgBox")));
        World.Ui("Alpha_MsgBox").SendMessage("OnClick");

        Pick(screen, "OnClickSelectCard", "CardElement_1001").SendMessage("OnGUIClickOk");
        CardRuneMsg msg = screen.GetComponent<CardRuneMsg>();
        Assert.Equal("Lv.5", msg.m_uilabLevel.text);
        GameObject picker = Pick(screen, "OnClickSelectMaterial");
        // m_AI chooses the materials itself; the picker then shows 12/200 and one card selected.
        picker.transform.Find("m_AI").SendMessage("OnClick");
        SelectInterface select = picker.GetComponent<SelectInterface>();
        Assert.Equal("12/200", select.m_labeExpNum.text);
        Assert.Equal("Selected: 1", select.m_stringIDLab2.text);
        picker.SendMessage("OnGUIClickOk");
        // The strengthen price is 60 coins.
        Assert.Equal("60", msg.m_uilabPrice.text);

        World.Server.ClearRequests();
        screen.SendMessage("OnButtonPreview");
        World.Until(() => World.Ui("StrengthenResult") != null);
        // The preview sends the card m_AI chose, 1008, as the material.
        Assert.Equal("1008", World.Sent("streng", "CardPreview").Form["UserCardId2"]);
        GameObject result = World.Ui("StrengthenResult");
        Assert.Contains("Militia Recruit", World.Text(result));
        result.SendMessage("OnClickStreng");
        // 25800 - 60 = 25740 marks the strengthen reply as applied.
        World.Until(() => UserData.Instance.Info.Coins == 25740);
        Assert.Equal("1001", World.Sent("streng", "Card").Form["UserCardId1"]);
        Assert.Contains("12/200", World.Text(result));
        // The card's stored experience is updated from the reply to 412.
        Assert.Equal(412, UserData.Instance.Cards.GetUserCardInfo("1001").Exp);
    }

    [Fact]
    public void RuneIsStrengthenedAndItsDetailsShown()
    {
        World.WithData(World.TestData("spare"), server =>
        {
            OpenRoom().SendMessage("OnClickRuneStrengthen");
            GameObject screen = World.Ui("CardRuneMsg");
            World.Until(() => World.Ui("Loading") == null);
            Pick(screen, "OnClickSelectCard", "RuneElement_2001").SendMessage("OnGUIClickOk");
            Pick(screen, "OnClickSelectMaterial", "RuneElement_2004").SendMessage("OnGUIClickOk");
            // The rune strengthen price is 240 coins.
            Assert.Equal("240", screen.GetComponent<CardRuneMsg>().m_uilabPrice.text);

            screen.SendMessage("OnGUIClickDefDetails");
            Assert.Contains("Stone Rune", World.Text(World.Ui("TiptopCardDetails")));
            // The details box is closed through UISystem directly rather than with a tap.
            UISystem.Instance.DestroyMessageBox(World.Ui("TiptopCardDetails"));

            screen.SendMessage("OnButtonStrengthen");
            World.Until(() => World.Ui("StrengthenResult") != null);
            // Sent is given the test's own server, since the requests went to it and not to the
            // shared one.
            Assert.Equal("2004", World.Sent(server, "streng", "Rune").Form["UserRuneId2"]);
            Assert.Contains("40/200", World.Text(World.Ui("StrengthenResult")));
            // 25800 - 240 = 25560.
            Assert.Equal(25560, UserData.Instance.Info.Coins);
        });
    }

    [Fact]
    public void SellingAnEvolvedOrHighStarCardAsksFirst()
    {
        World.WithData(World.TestData("spare"), server =>
        {
            OpenRoom().SendMessage("OnClickSell");
            GameObject screen = World.Ui("SellInterface");
            World.Until(() => World.Ui("Loading") == null);
            Pick(screen, "OnSelectCard", "CardElement_1009", "CardElement_1010").SendMessage("OnGUIClickOk");
            SellMsg sell = screen.GetComponent<SellMsg>();
            // Two evolved or high-star cards sell for 700 together.
            Assert.Equal("700", sell.m_uilabPrice.text);

            // Selling them asks for confirmation first; a cancel sends nothing.
            screen.SendMessage("OnSell");
            World.Ui("Input_Agree_Cancel_MsgBox").SendMessage("OnCancelButton");
            screen.SendMessage("OnSell");
            World.Ui("Input_Agree_Cancel_MsgBox").SendMessage("OnAgreeButton");
            // 25800 + 700 = 26500 once the sale reply is in.
            World.Until(() => UserData.Instance.Info.Coins == 26500);
            // Only one sale request exists, so the cancelled try sent none.
            Assert.Single(server.Requests, r => r.Query.StartsWith("do=SaleCardRunes"));
            // Card ids are joined by underscores in a single form field.
            Assert.Equal("1009_1010", World.Sent(server, "card", "SaleCardRunes").Form["Cards"]);
            // The price resets to 0 because the sold cards are no longer selected.
            Assert.Equal("0", sell.m_uilabPrice.text);
        });
    }
}
