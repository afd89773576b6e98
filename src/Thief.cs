using LitJson;

/// <summary>
/// A thief found while exploring, built from its JSON entry (the thief list and the explore
/// reply's ThievesInfo).
/// </summary>
public class Thief
{
    JsonData m_pobjData;

    public Thief(JsonData info)
    {
        m_pobjData = info;
    }
}
