using LitJson;

/// <summary>
/// One skill of the skill catalogue: {SkillId, Name, Desc, SkillCategory}.
/// </summary>
public class SkillData
{
    public string SkillId { get { return m_pobjData["SkillId"].ToString(); } }
    public string Name { get { return m_pobjData["Name"].ToString(); } }
    public string Desc { get { return m_pobjData["Desc"].ToString(); } }
    // The icon kind CardSkillElement.setSkill shows.
    public int SkillCategory { get { return int.Parse(m_pobjData["SkillCategory"].ToString()); } }
    // The evolution rank that unlocks the skill (the evolve screen colours it by rank).
    public int EvoRank { get { return int.Parse(m_pobjData["EvoRank"].ToString()); } }

    JsonData m_pobjData;

    public SkillData(JsonData data)
    {
        m_pobjData = data;
    }
}
