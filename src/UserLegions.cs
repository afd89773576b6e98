using LitJson;

/// <summary>
/// The raw legion data (UserData.Legions), the Data of legion.php?do=GetUserLegion; a player in a
/// legion finds it under "MyLegion": {Force ("1".."4"), Name, Slogan, ...}.
/// </summary>
public class UserLegions
{
    public JsonData m_pobjData;

    public UserLegions(JsonData data)
    {
        m_pobjData = data;
    }
}
