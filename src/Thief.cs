using LitJson;

/// <summary>
/// A thief found while exploring, built from its JSON entry (the thief list and the explore
/// reply's ThievesInfo): {UserThievesId, Type (1 mystic, else elite), TypeId (its level), HP, HPMax,
/// Round (attacks so far), NickName (the finder), LastAttackerName, Avatar, Sex (the finder's head),
/// Status (2 already taken), FleeTime (seconds until it flees)}.
/// </summary>
public class Thief
{
    JsonData m_pobjData;

    public Thief(JsonData info)
    {
        m_pobjData = info;
    }

    public string ID { get { return m_pobjData["UserThievesId"].ToString(); } }
    public int Type { get { return Int("Type"); } }
    public string TypeID { get { return m_pobjData["TypeId"].ToString(); } }
    public int HP { get { return Int("HP"); } }
    public int HPMax { get { return Int("HPMax"); } }
    public int Round { get { return Int("Round"); } }
    public string NickName { get { return m_pobjData["NickName"].ToString(); } }
    public string LastAttackerName { get { return m_pobjData["LastAttackerName"].ToString(); } }
    public string Avatar { get { return m_pobjData["Avatar"].ToString(); } }
    public string Sex { get { return m_pobjData["Sex"].ToString(); } }
    public int Status { get { return Int("Status"); } }
    public int FleeTime { get { return Int("FleeTime"); } }

    int Int(string key)
    {
        return int.Parse(m_pobjData[key].ToString());
    }
}
