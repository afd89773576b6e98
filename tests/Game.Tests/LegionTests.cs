/*
 * Opens the legion screens from the hub's society button and switches tabs by sending handler
 * names to LegionTab. It then drives create, emblem, faction, motto, rename, leave, kick, transfer
 * and war record flows. Most tests run on the legion data set, whose player leads a legion, and
 * check the requests that server recorded. Box reads a message box and dismisses or agrees to it,
 * which is how flows behind Agree_Cancel_MsgBox get confirmed. Ui looks up expected texts by UI
 * string id, so checks follow the loaded language.
 */
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

// The legion panels, from the hub's society button (Society/SocietyNewMainInterface) and its tab bar.
public class LegionTests : GameTest
{
    // A player of level 20 who leads the legion "Iron Wolves" (faction 1).
    public static string LegionData = Path.Combine(Path.GetDirectoryName(StandInServer.DefaultDataDir()), "data-legion");

    // The screen opens on the player's legion, or on the list for a player without one; then a tab is tapped.
    static GameObject Tab(string handler, string panel)
    {
        World.ToHub().SendMessage("OnSociety");
        // The society screen opens on the player's own legion when LegionID is non-zero and on the
        // legion list otherwise. The test waits for the matching one.
        World.Until(() => GameObject.Find(UserData.Instance.Legion.LegionID != 0 ? "MyLegionInterface(Clone)" : "legionListInterface(Clone)") != null);
        // The create button is shown exactly when the player has no legion.
        Assert.Equal(UserData.Instance.Legion.LegionID == 0, GameObject.Find("LegionTab").GetComponent<LegionTabControl>().m_objLegionCreatButton.activeSelf);
        GameObject.Find("LegionTab").SendMessage(handler);
        World.Frames(1);
        // GameObject.Find returns null if the tab did not build the panel within the one frame
        // waited.
        return GameObject.Find(panel + "(Clone)");
    }

    static string Box(string name)
    {
        // The text is read before the box is answered, because answering closes it.
        string text = World.Text(World.Ui(name));
        // Alpha_MsgBox only has OnClick, while any other name is answered with OnAgreeButton,
        // which confirms the action.
        World.Ui(name).SendMessage(name == "Alpha_MsgBox" ? "OnClick" : "OnAgreeButton");
        World.Frames(1);
        return text;
    }

    static string Ui(string id)
    {
        return Singleton<LanguageSystem>.Instance.IDTable.GetUIString(id);
    }

    [Fact]
    public void CreateALegionInAFactionThatIsNotFull()
    {
        GameObject panel = Tab("OnCreate", "CreatLegion");
        // Faction 2 is full once the settings have come.
        World.Until(() =>
        {
            // The choice is resent on each poll until the full-faction box appears.
            panel.SendMessage("onChooseCountryFun", GameObject.Find("CreatLegion(Clone)/shenlinBtn"));
            return World.Ui("Alpha_MsgBox") != null;
        });
        Assert.Contains(Ui("ThisCountryPeopleTooMuch"), Box("Alpha_MsgBox"));
        // This second choice is the faction sent later as Force 1.
        panel.SendMessage("onChooseCountryFun", GameObject.Find("CreatLegion(Clone)/bingyuanBtn"));

        CreatLegion creat = panel.GetComponent<CreatLegion>();
        creat.m_pobjInput.text = "Iron/Wolves";
        panel.SendMessage("onCreatLegionFun");
        // A slash in the name is refused with the filter message looked up by its UI string id.
        Assert.Contains(Ui("敏感字"), Box("Alpha_MsgBox"));

        creat.m_pobjInput.text = "Iron Wolves";
        creat.m_pobjInput2.text = "Stand together";
        World.Server.ClearRequests();
        panel.SendMessage("onCreatLegionFun");
        // Creating asks for confirmation first. Box agrees to it, and the player's own legion
        // panel then replaces the create panel.
        Assert.Contains(Ui("createLegionConfirm"), Box("Agree_Cancel_MsgBox"));
        World.Until(() => GameObject.Find("MyLegionInterface(Clone)") != null);
        ReceivedRequest create = World.Sent("legion", "Create");
        Assert.Equal("1", create.Form["Force"]);
        Assert.Equal("Iron Wolves", create.Form["Name"]);
        // Cash reads 20 once the legion is created.
        Assert.Equal(20, UserData.Instance.Info.Cash);
    }

    [Fact]
    public void ChangeTheEmblemAndTheFaction()
    {
        World.WithData(LegionData, server =>
        {
            GameObject my = Tab("OnMyLegion", "MyLegionInterface");
            my.SendMessage("OnClickBadge");
            // Opening the emblem picker hides the legion panel until the emblem is saved.
            Assert.False(my.activeSelf);
            ChangeBadgeInterface badges = UnityEngine.Object.FindObjectOfType(typeof(ChangeBadgeInterface)) as ChangeBadgeInterface;
            Assert.Equal(50, badges.m_objGrids.transform.childCount);
            GameObject.Find("badge0007").SendMessage("OnClick");
            badges.SendMessage("OnClickSave");
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            Assert.Contains(Ui("LegionBadgeModifiedSuccess"), Box("Alpha_MsgBox"));
            Assert.Equal("7", World.Sent(server, "legion", "Emblem").Form["Emblem"]);
            // The chosen badge0007 is sent as 7, and the panel's badge sprite becomes flag_7.
            Assert.Equal("flag_7", my.GetComponent<MyLegionInterface>().m_objBadge.GetComponent<UISprite>().spriteName);
            Assert.True(my.activeSelf);

            my.SendMessage("OnClickGroup");
            ChangeGroupInterface group = UnityEngine.Object.FindObjectOfType(typeof(ChangeGroupInterface)) as ChangeGroupInterface;
            // The price label fills in later, so the test waits for it before counting the three
            // faction entries.
            World.Until(() => group.pricesp.text == "50");
            Assert.Equal(3, group.m_objGrids.transform.childCount);
            group.m_objGrids.transform.GetChild(2).gameObject.SendMessage("OnClick");
            group.SendMessage("OnClickSave");
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            Assert.Equal("4", World.Sent(server, "legion", "ChangeForce").Form["Force"]);
            // The third entry is sent as Force 4, and the badge frame sprite becomes
            // legion_frame04.
            Assert.Equal("legion_frame04", my.GetComponent<MyLegionInterface>().m_objBadgeFrame.GetComponent<UISprite>().spriteName);
            Box("Alpha_MsgBox");
        });
    }

    [Fact]
    public void EditTheMottoAndRenameTheLegion()
    {
        World.WithData(LegionData, server =>
        {
            GameObject my = Tab("OnMyLegion", "MyLegionInterface");
            my.SendMessage("OnClickSlogan");
            ChangeSloganInterface slogan = UnityEngine.Object.FindObjectOfType(typeof(ChangeSloganInterface)) as ChangeSloganInterface;
            Assert.Equal("Stand together.", slogan.m_objSlogan.GetComponent<UILabel>().text);
            slogan.m_objSlogan.GetComponent<UIInput>().text = "you bastard";
            slogan.SendMessage("OnClickSure");
            // The rude motto is refused with the sensitive_filter text before anything is sent.
            Assert.Contains(Ui("sensitive_filter"), Box("Alpha_MsgBox"));
            slogan.m_objSlogan.GetComponent<UIInput>().text = "Hold the line.";
            slogan.SendMessage("OnClickSure");
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            Assert.Contains(Ui("LegionSloganUpdated"), Box("Alpha_MsgBox"));
            Assert.Equal("Hold the line.", World.Sent(server, "legion", "Slogan").Form["Slogan"]);

            my.GetComponent<MyLegionInterface>().m_pobjChangeNameButton.SendMessage("OnShowChangeLegionNameView");
            LegionNameChangeView rename = UnityEngine.Object.FindObjectOfType(typeof(LegionNameChangeView)) as LegionNameChangeView;
            Assert.Equal("Iron Wolves", rename.oldName.text);
            rename.SendMessage("OnClickConfirm");
            // Confirming without a new name raises the newNameInfo box.
            Assert.Contains(Ui("newNameInfo"), Box("Alpha_MsgBox"));
            rename.newNameInput.text = "Storm Riders";
            rename.SendMessage("OnClickConfirm");
            Assert.Contains(Ui("LegionNameSettingsInfo"), Box("Agree_Cancel_MsgBox"));
            // After the agree box is answered, the rename view destroys itself. Unity's overloaded
            // == makes the destroyed view compare equal to null.
            World.Until(() => rename == null);
            Assert.Equal("Storm Riders", World.Sent(server, "legion", "ChangeName").Form["Name"]);
        });
    }

    [Fact]
    public void TheLeaderLeavesAfterTheCountdown()
    {
        World.WithData(LegionData, server =>
        {
            GameObject my = Tab("OnMyLegion", "MyLegionInterface");
            my.SendMessage("OnClickExit");
            MemberExitInterface exit = UnityEngine.Object.FindObjectOfType(typeof(MemberExitInterface)) as MemberExitInterface;
            World.Frames(2);
            // Two frames after opening, the confirm button is still hidden, and the test waits for
            // the countdown to show it.
            Assert.False(exit.ClimeButton.activeSelf);
            World.Until(() => exit.ClimeButton.activeSelf);
            exit.SendMessage("OnClickSave");
            World.Until(() => exit == null);
            World.Sent(server, "legion", "Exit");
            LegionTabControl tabs = GameObject.Find("LegionTab").GetComponent<LegionTabControl>();
            Assert.True(tabs.m_objLegionCreatButton.activeSelf);
            Assert.False(tabs.m_objMyLegionButton.activeSelf);
            // Once the leader has left, the tabs offer create instead of my legion, and the list
            // shows its apply buttons.
            Assert.True(GameObject.Find("legionListInterface(Clone)").GetComponent<LegionListInterface>().m_objApplyButtons.activeSelf);
        });
    }

    [Fact]
    public void ExpelAMemberThenHandOverTheLead()
    {
        World.WithData(LegionData, server =>
        {
            GameObject list = Tab("OnMember", "LegionMemberInterface");
            World.Until(() => World.Text(list).Contains("Brimstone"));
            // The row object is passed with OnClickMember so the view opens for that member, row
            // 001 here.
            list.SendMessage("OnClickMember", GameObject.Find("m_objGrids/001"));
            MemberViewInterface view = UnityEngine.Object.FindObjectOfType(typeof(MemberViewInterface)) as MemberViewInterface;
            view.SendMessage("OnClickKick");
            MemberKickChangeInterface kick = UnityEngine.Object.FindObjectOfType(typeof(MemberKickChangeInterface)) as MemberKickChangeInterface;
            Assert.Contains("Ashfall", World.Text(kick.gameObject));
            server.ClearRequests();
            // OnClickSave is called directly on the component rather than sent as a message.
            kick.OnClickSave();
            World.Until(() => World.Ui("Alpha_MsgBox") != null && view == null);
            Assert.Contains(Ui("MakeOutTip"), Box("Alpha_MsgBox"));
            Assert.Equal("10002", World.Sent(server, "legion", "Out").Form["OutUid"]);
            // Requests were cleared before the kick, so a count above one means the member list
            // refresh followed Out.
            World.Until(() => server.Requests.Count > 1);
            World.Sent(server, "legion", "GetMembers");

            list.SendMessage("OnClickMember", GameObject.Find("m_objGrids/002"));
            view = UnityEngine.Object.FindObjectOfType(typeof(MemberViewInterface)) as MemberViewInterface;
            view.SendMessage("OnClickChange");
            kick = UnityEngine.Object.FindObjectOfType(typeof(MemberKickChangeInterface)) as MemberKickChangeInterface;
            kick.OnClickSave();
            // Handing over the lead closes the member list itself. The test waits for that and the
            // box together.
            World.Until(() => World.Ui("Alpha_MsgBox") != null && list == null);
            Assert.Contains(Ui("TransferAdmin"), Box("Alpha_MsgBox"));
            Assert.Equal("10003", World.Sent(server, "legion", "Transfer").Form["TransferUid"]);
        });
    }

    [Fact]
    public void TheMembersWarRecordMarksTheLeader()
    {
        World.WithData(LegionData, server =>
        {
            Tab("OnMember", "LegionMemberInterface").SendMessage("OnClickWarRecord");
            GameObject record = World.Ui("CountryWarZhanJi");
            World.Until(() => World.Ui("Loading") == null && World.Text(record).Contains("Brimstone"));
            Assert.Contains("2024-05-01-2024-05-07", World.Text(record));
            // Row 000 is the leader, with 12 wins and the leader mark shown. Row 001 must not
            // carry the mark.
            CountryWarZJPfbScript leader = record.transform.Find("m_objGrids/000").GetComponent<CountryWarZJPfbScript>();
            Assert.Equal("12", leader.m_labelWin.text);
            Assert.True(leader.m_juntuangzhanglog.gameObject.activeSelf);
            Assert.False(record.transform.Find("m_objGrids/001").GetComponent<CountryWarZJPfbScript>().m_juntuangzhanglog.gameObject.activeSelf);
        });
    }
}
