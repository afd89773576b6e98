using LitJson;

/// <summary>
/// A read-only view over one rune of the rune catalogue. Like CardInfo, the getters read the JSON
/// on every call and throw when a key is missing; the star count is "Color", as for cards.
/// </summary>
public class RuneInfo
{
    public string RuneId { get { return m_pobjData["RuneId"].ToString(); } }
    public string RuneName { get { return m_pobjData["RuneName"].ToString(); } }
    public int Star { get { return int.Parse(m_pobjData["Color"].ToString()); } }
    // The element, "1".."4".
    public string Property { get { return m_pobjData["Property"].ToString(); } }
    public int BaseExp { get { return int.Parse(m_pobjData["BaseExp"].ToString()); } }
    // Coins the rune sells for.
    public int Price { get { return int.Parse(m_pobjData["Price"].ToString()); } }
    // The skill ids ('_'-joined) that the rune casts at level 0..4.
    public string LockSkill1 { get { return m_pobjData["LockSkill1"].ToString(); } }
    public string LockSkill2 { get { return m_pobjData["LockSkill2"].ToString(); } }
    public string LockSkill3 { get { return m_pobjData["LockSkill3"].ToString(); } }
    public string LockSkill4 { get { return m_pobjData["LockSkill4"].ToString(); } }
    public string LockSkill5 { get { return m_pobjData["LockSkill5"].ToString(); } }
    public string Condition { get { return m_pobjData["Condition"].ToString(); } }
    public string SkillTimes { get { return m_pobjData["SkillTimes"].ToString(); } }
    // Cumulative experience per level.
    public int[] ExpArray { get { return m_zn32ExpArray; } }

    // Levels 0..4, one per LockSkill.
    public static int m_cn32MaxLevel = 5;
    // Strengthening price per experience point by star (star 1 first), as CardInfo.m_zn32CardBaseChg.
    public static readonly int[] m_zn32RuneBaseChg = { 5, 6, 8, 12, 25 };

    JsonData m_pobjData;
    int[] m_zn32ExpArray = new int[0];

    public RuneInfo(JsonData data)
    {
        m_pobjData = data;
        if (m_pobjData.Contains("ExpArray") && m_pobjData["ExpArray"].Count > 0)
        {
            m_zn32ExpArray = new int[m_pobjData["ExpArray"].Count];
            for (int i = 0; i < m_zn32ExpArray.Length; i++)
            {
                // Null or empty entries are left at 0.
                JsonData exp = m_pobjData["ExpArray"][i];
                if (exp != null && !string.IsNullOrEmpty(exp.ToString()))
                {
                    m_zn32ExpArray[i] = int.Parse(exp.ToString());
                }
            }
        }
    }
}
