using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's record (UserData.Info), from the Data of user.php?do=GetUserinfo. A refresh
/// updates the same object, so the values only chat pushes set (Boss, TreeActStatus) stay.
/// </summary>
public class UserInfo
{
    public string UID { get; private set; }
    public string NickName { get; private set; }
    // The account name (the purchase report sends it) and the code a share invites friends with.
    public string UserName { get; private set; }
    // Head id: a card id, or "0" for the default head of the player's Sex ("0"/"1"); the settings screen sets it.
    public string Avatar { get; set; }
    public string Sex { get; private set; }
    public int Level { get; private set; }
    public int Exp { get; set; }
    // The experience of the current level's start and of the next level (-1 at the level cap, "MAX").
    public int PrevExp { get; set; }
    public int NextExp { get; set; }
    public int Energy { get; set; }
    public int Coins { get; set; }
    public int Cash { get; set; }
    public int Ticket { get; set; }
    // Achievement hint: -1 not yet, 2 show the hint, 1 and 0 after it (MainInterface, GameMenu).
    public int AchieveGuidStep { get; set; }
    public int HaveAchieve { get; private set; }
    // The tutorial steps done; their count is the step the beginner's battles are at.
    public List<string> FreshStep { get; private set; }
    // 0 or 2: the share and gift-code buttons are shown.
    public int showAD { get; private set; }
    public int NewEmail { get; private set; }
    public int SalaryCount { get; set; }
    public int FriendApplyNum { get; set; }
    public int MaxCard { get; private set; }
    // 1 for a paying player.
    public int Paid { get; private set; }
    // Whatever the server sends as "invite"; null without it.
    public JsonData invite { get; private set; }
    // The player's own code, put into the share texts.
    public string InviteCode { get; private set; }
    public bool Boss { get; set; }
    public int TreeActStatus { get; set; }
    // 0: one map button per map of the catalogue; otherwise that many buttons.
    public int MaxMapStageId { get; private set; }
    public int VipLevel { get; private set; }
    // The default deck's GroupId; also the PlayerPrefs key of its local name (ChangeCardGroupName).
    public string DefaultGroup { get; set; }
    // The cost a deck's cards may add up to.
    public int LeaderShip { get; private set; }
    public int HP { get; private set; }
    // The field of honor league's points.
    public int LeaguePoint { get; set; }
    // 1: the evolve screen is open to this player.
    public int ShowEvolve { get; private set; }

    // The player levels at which the deck's card slots and rune slots open, one entry a slot.
    static readonly int[] s_zn32CardSlotLevels = { 1, 1, 1, 3, 5, 8, 11, 15, 20, 25 };
    static readonly int[] s_zn32RuneSlotLevels = { 1, 10, 20, 30 };

    public UserInfo(JsonData data)
    {
        Update(data);
    }

    public void Update(JsonData data)
    {
        UID = data["Uid"].ToString();
        NickName = data["NickName"].ToString();
        UserName = data.Contains("UserName") ? data["UserName"].ToString() : string.Empty;
        Avatar = data["Avatar"].ToString();
        Sex = data["Sex"].ToString();
        Level = Int(data, "Level");
        Exp = Int(data, "Exp");
        PrevExp = Int(data, "PrevExp");
        NextExp = data["NextExp"].ToString() == "MAX" ? -1 : Int(data, "NextExp");
        Energy = Int(data, "Energy");
        Coins = Int(data, "Coins");
        Cash = Int(data, "Cash");
        Ticket = Int(data, "Ticket");
        AchieveGuidStep = Int(data, "AchieveGuidStep");
        HaveAchieve = Int(data, "HaveAchieve");
        showAD = Int(data, "showAD");
        NewEmail = Int(data, "NewEmail");
        SalaryCount = Int(data, "SalaryCount");
        FriendApplyNum = Int(data, "FriendApplyNum");
        MaxCard = Int(data, "MaxCard");
        Paid = Int(data, "Paid");
        MaxMapStageId = Int(data, "MaxMapStageId");
        VipLevel = Int(data, "VipLevel");
        InviteCode = data["InviteCode"].ToString();

        List<string> steps = new List<string>();
        JsonData freshStep = data["FreshStep"];
        for (int i = 0; i < freshStep.Count; i++)
        {
            steps.Add(freshStep[i].ToString());
        }
        FreshStep = steps;

        invite = data.Contains("invite") ? data["invite"] : null;
        DefaultGroup = data["DefaultGroup"].ToString();
        LeaderShip = Int(data, "LeaderShip");
        ShowEvolve = Int(data, "ShowEvolve");
        HP = Int(data, "HP");
        LeaguePoint = Int(data, "LeaguePoint");
    }

    // The card slots open at that level.
    public static int CardSlotThatLevel(int level)
    {
        return System.Array.FindAll(s_zn32CardSlotLevels, l => l <= level).Length;
    }

    // The level that opens the next card slot, 0 when all are open.
    public static int CardNextSlotLevel(int level)
    {
        return System.Array.Find(s_zn32CardSlotLevels, l => l > level);
    }

    public static int RuneSlotThatLevel(int level)
    {
        return System.Array.FindAll(s_zn32RuneSlotLevels, l => l <= level).Length;
    }

    static int Int(JsonData data, string key)
    {
        return int.Parse(data[key].ToString());
    }
}
