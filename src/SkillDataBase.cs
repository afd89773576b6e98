using System.Collections.Generic;
using LitJson;

/// <summary>
/// The skill catalogue, kept like the card catalogue (CardDataBase): loaded from the on-device
/// cache on construction and replaced by Refresh from card.php?do=GetAllSkill (Data.Skills).
/// </summary>
public class SkillDataBase : Singleton<SkillDataBase>
{
    const string m_cstrSkillDatasKey = "AllSkills";

    private bool m_bLoaded = false;
    Dictionary<string, SkillData> m_dictSkills = new Dictionary<string, SkillData>();
    HttpClient.OnResponse m_pfunOnUpdated;

    public bool IsLoaded
    {
        get { return m_bLoaded; }
    }

    public SkillDataBase()
    {
        if (DataBaseStorage.HasKey(m_cstrSkillDatasKey))
        {
            JsonData skills = JsonMapper.ToObject(DataBaseStorage.GetString(m_cstrSkillDatasKey));
            if (skills.IsArray && skills.Count > 0)
            {
                InitSkillDatas(skills);
                m_bLoaded = true;
            }
        }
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

    // The callbacks gathered until the reply all get it once, on failure too.
    public void Refresh(HttpClient.OnResponse callback)
    {
        m_pfunOnUpdated += callback;
        HttpClient.Instance.Request("card.php?do=GetAllSkill", null, NetRGetAllSkill);
    }

    void NetRGetAllSkill(Response ret)
    {
        if (ret.Success)
        {
            JsonData skills = ret.Data["Skills"];
            InitSkillDatas(skills);
            m_bLoaded = true;
            if (skills.IsArray && skills.Count > 0)
            {
                DataBaseStorage.SetString(m_cstrSkillDatasKey, skills.ToJson());
            }
        }

        if (m_pfunOnUpdated != null)
        {
            HttpClient.OnResponse callbacks = m_pfunOnUpdated;
            m_pfunOnUpdated = null;
            callbacks(ret);
        }
    }

    void InitSkillDatas(JsonData skills)
    {
        m_dictSkills.Clear();
        for (int i = 0; i < skills.Count; i++)
        {
            SkillData skill = new SkillData(skills[i]);
            m_dictSkills[skill.SkillId] = skill;
        }
    }
}
