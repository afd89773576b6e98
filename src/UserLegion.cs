using LitJson;

/// <summary>
/// The player's legion, from the Data of legion.php?do=GetUserLegion: {LegionId (0 = none),
/// LegionName, Duty (1 = leader), StrengExpAdd (strengthening bonus, percent)}.
/// </summary>
public class UserLegion
{
    public int LegionID { get; private set; }
    public string LegionName { get; private set; }
    public int Duty { get; private set; }
    public int StrengExpAdd { get; private set; }

    public UserLegion(JsonData data)
    {
        LegionID = int.Parse(data["LegionId"].ToString());
        LegionName = data["LegionName"].ToString();
        Duty = int.Parse(data["Duty"].ToString());
        StrengExpAdd = int.Parse(data["StrengExpAdd"].ToString());
    }
}
