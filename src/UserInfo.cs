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
    public int Level { get; private set; }
    public int Exp { get; private set; }
    public int Energy { get; private set; }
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
    public bool Boss { get; set; }
    public int TreeActStatus { get; set; }
    // "0" or "1"; Avatar is a card id, "0" for the default head.
    public string Sex { get; private set; }
    public string Avatar { get; set; }
    public int HP { get; private set; }
    public int LeaderShip { get; private set; }
    // The field of honor league's points.
    public int LeaguePoint { get; set; }

    // The level that opens each deck slot (cards, runes).
    static readonly int[] s_zn32CardSlotLevel = { 1, 1, 1, 5, 10, 15, 20, 25, 30, 40 };
    static readonly int[] s_zn32RuneSlotLevel = { 1, 10, 20, 35 };

    public UserInfo(JsonData data)
    {
        Update(data);
    }

    public void Update(JsonData data)
    {
        UID = data["Uid"].ToString();
        NickName = data["NickName"].ToString();
        Level = Int(data, "Level");
        Exp = Int(data, "Exp");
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

        List<string> steps = new List<string>();
        JsonData freshStep = data["FreshStep"];
        for (int i = 0; i < freshStep.Count; i++)
        {
            steps.Add(freshStep[i].ToString());
        }
        FreshStep = steps;

        invite = data.Contains("invite") ? data["invite"] : null;
        Sex = data["Sex"].ToString();
        Avatar = data["Avatar"].ToString();
        HP = Int(data, "HP");
        LeaderShip = Int(data, "LeaderShip");
        LeaguePoint = Int(data, "LeaguePoint");
    }

    // The card slots open at that level.
    public static int CardSlotThatLevel(int level)
    {
        return Array.FindAll(s_zn32CardSlotLevel, l => l <= level).Length;
    }

    // The level that opens the next card slot, 0 when all are open.
    public static int CardNextSlotLevel(int level)
    {
        return Array.Find(s_zn32CardSlotLevel, l => l > level);
    }

    public static int RuneSlotThatLevel(int level)
    {
        return Array.FindAll(s_zn32RuneSlotLevel, l => l <= level).Length;
    }

    static int Int(JsonData data, string key)
    {
        return int.Parse(data[key].ToString());
    }
}
