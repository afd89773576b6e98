using System.Collections.Generic;
using LitJson;

/// <summary>
/// The skill catalogue, kept like the card catalogue (CardDataBase): loaded from the on-device
/// cache on construction and replaced by Refresh from card.php?do=GetAllSkill (Data.Skills).
/// </summary>
public class SkillDataBase : CachedDataBase<SkillDataBase>
{
    Dictionary<string, SkillData> m_dictSkills = new Dictionary<string, SkillData>();

    public SkillDataBase() : base("AllSkills", "Skills")
    {
    }

    // Null for an unknown id.
    public SkillData GetSkillData(string skillID)
    {
        SkillData skill;
        if (skillID != null && m_dictSkills.TryGetValue(skillID, out skill))
        {
            return skill;
        }
        return null;
    }

    protected override string RequestPath
    {
        get { return "card.php?do=GetAllSkill"; }
    }

    protected override void Init(JsonData skills)
    {
        m_dictSkills.Clear();
        for (int i = 0; i < skills.Count; i++)
        {
            SkillData skill = new SkillData(skills[i]);
            m_dictSkills[skill.SkillId] = skill;
        }
    }
}
