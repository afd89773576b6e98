/*
 * Fills a rune detail panel from RuneDataBase and SkillDataBase. setRuneID looks up the rune by id
 * and sets the name, level sprite, stars, condition text, property label and experience bar. It
 * spawns one skill row for each resolvable skill id in the rune's LockSkill field for that level,
 * and the rune texture loads asynchronously. The outer labels end up showing the last skill that
 * resolved. showExp separately toggles the experience widgets.
 */
using System;
using UnityEngine;

public class TipRuneMsg : MonoBehaviour
{
    public UILabel m_labName;
    public StarNumManager m_StarNumManager;
    public UITexture m_uitexRuneTex;
    public UILabel m_labelLevel;
    public UISprite m_property;
    public GameObject m_Skills;
    public GameObject m_SkillElement;


    //--外面的card Photo and 详细信息的lab
    public UILabel m_labeOutCondition;
    public UILabel m_labeOutExpNum;
    public UILabel m_labeOutLevel;
    public UILabel m_labeOutRuneName;
    public StringIDLabel m_labeOutRuneProperty;
    public UILabel m_labeOutSkillName;
    public UILabel m_labeOutSkillTxt;
    public UISprite m_uisprExpRed;
    public GameObject m_ExpFrame;
    public StringIDLabel m_Stxt1;
    public StringIDLabel m_Stxt2;

    /// <summary>
    /// Counts the skill rows spawned so far; each new row's y is m_f32Height times this count, so
    /// with the default height of 46 the rows sit at 0, 46 and 92. The count is only ever
    /// incremented.
    /// </summary>
    private int m_n32SkillNum = 0;
    public float m_f32Height = 46;
    public UISprite m_Level1;

    private string m_n32ID;
    /// <summary>
    /// Wraps the skill text and condition labels at 360 and gives the two static captions their
    /// string IDs.
    /// </summary>
    void Awake()
    {
        m_labeOutSkillTxt.lineWidth = 360;
        m_labeOutCondition.lineWidth = 360;
        m_Stxt1.stringID = "种族:";
        m_Stxt2.stringID = "发动条件";
    }

    public void setRuneID(string id, int level, int exp)
    {
        // The id is stored before the null check. An unknown id returns here and leaves every
        // widget showing whatever it showed before.
        RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(id);
        m_n32ID = id;

        if (info == null)
        {
            return;
        }

        // The sprite name is "rune" plus the raw Property string, so Property "2" gives "rune2".
        // setProperty below uses a different mapping.
        m_property.spriteName = "rune" + info.Property;

        //--外面的name
        m_labName.text = info.RuneName;

        //--外面的等级
        m_labelLevel.text = level.ToString();
        // The numeric level label is hidden. The level is shown only through the m_Level1 sprite,
        // for example "num_3" for level 3.
        m_labelLevel.gameObject.SetActive(false);

        m_Level1.spriteName = "num_" + level;

        //--设置star icon amount
        m_StarNumManager.setStarNum(info.Star);

        //--设置技能的Icon
        setCardSkill(id, level);

        // Levels 0 to 4 select LockSkill1 to LockSkill5. Any other level keeps the LockSkill1
        // result from this first assignment.
        SkillData skilldata = getLevelSkill(info.LockSkill1);
        if (level == 0)
        {
            skilldata = getLevelSkill(info.LockSkill1);
        }
        else if (level == 1)
        {
            skilldata = getLevelSkill(info.LockSkill2);
        }
        else if (level == 2)
        {
            skilldata = getLevelSkill(info.LockSkill3);
        }
        else if (level == 3)
        {
            skilldata = getLevelSkill(info.LockSkill4);
        }
        else if (level == 4)
        {
            skilldata = getLevelSkill(info.LockSkill5);
        }

        // The template is passed to GetUIString as a key. FillString then replaces $0, $1 and $2
        // with the condition, the skill name and SkillTimes.
        string strTemp = "$0时,发动$1(每局最多发动$2次)";

        string[] strPara = new string[3];
        strPara[0] = info.Condition;
        // A null skilldata (no known skill in the LockSkillN field for this level) leaves the
        // skill name empty.
        strPara[1] = skilldata != null ? skilldata.Name : string.Empty;
        strPara[2] = info.SkillTimes.ToString();
        string CardID = Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString(strTemp), strPara);
        m_labeOutCondition.text = CardID;

        string Rarity;
        Rarity = info.Property;
        string rarityIcon = "g_qua";
        // Property values "1" to "4" each map to a quality string ID. Any other value keeps the
        // initial "g_qua", the same as "1".
        switch (Rarity)
        {
            case ("1"):
                rarityIcon = "g_qua";
                break;
            case ("2"):
                rarityIcon = "w_qua";
                break;
            case ("3"):
                rarityIcon = "wi_qua";
                break;
            case ("4"):
                rarityIcon = "f_qua";
                break;
        }
        m_labeOutRuneProperty.stringID = rarityIcon;
        // The bar shows "max" and is full once level+1 reaches RuneInfo.m_cn32MaxLevel. Otherwise
        // exp is treated as a cumulative total measured against the ExpArray thresholds. For
        // example, with ExpArray {0,100,300}, level 1 and exp 150, the label reads "50/200" and
        // the fill is 0.25. When exp is 0, the first threshold span is shown whatever the level.
        if (level+1 >= RuneInfo.m_cn32MaxLevel)
        {
            m_labeOutExpNum.text = "max";
            m_uisprExpRed.fillAmount = 1;
        }
        else if (exp == 0)
        {
            m_labeOutExpNum.text = "0/" + (info.ExpArray[1] - info.ExpArray[0]);
            m_uisprExpRed.fillAmount = 0;
        }
        else
        {
            m_labeOutExpNum.text = (exp - info.ExpArray[level]) + "/" + (info.ExpArray[level+1] - info.ExpArray[level]);
            m_uisprExpRed.fillAmount = (float)((float)(exp - info.ExpArray[level]) / (float)(info.ExpArray[level+1] - info.ExpArray[level]));
        }
        // The callback checks the texture field first because the panel can be destroyed before
        // loading finishes; Unity's overloaded == reports destroyed objects as null.
        ResourceSystem.Load(Common.GetRuneIconPath(info.RuneId),
            delegate(UnityEngine.Object asset)
            {
                if (m_uitexRuneTex == null)
                {
                    return;
                }
                m_uitexRuneTex.mainTexture = asset as Texture;
            });
    }

    /// <summary>
    /// Only logs the pause state; returning on pause has no further effect.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
        if (pause)
        {
            return;
        }
    }

    /// <summary>
    /// Hides or shows the experience frame and its number label together.
    /// </summary>
    public void showExp(bool bShow)
    {
        m_ExpFrame.SetActive(bShow);
        m_labeOutExpNum.gameObject.SetActive(bShow);
    }


    #region private
    /// <summary>
    /// Maps "1" to "4" onto "rune2" to "rune5", one step higher than the raw value; any other value
    /// leaves the sprite unchanged.
    /// </summary>
    private void setProperty(string property)
    {
        switch (property)
        {
            case "1": m_property.spriteName = "rune2"; break;
            case "2": m_property.spriteName = "rune3"; break;
            case "3": m_property.spriteName = "rune4"; break;
            case "4": m_property.spriteName = "rune5"; break;
            default: break;
        }
    }

    /// <summary>
    /// Splits the ids on '_' and returns the last one that SkillDataBase resolves. For "a_b" where
    /// only "a" resolves, it returns a's data. Null or empty input returns null.
    /// </summary>
    private SkillData getLevelSkill(string ids)
    {
        SkillData result = null;
        if (string.IsNullOrEmpty(ids))
        {
            return null;
        }
        string[] skillArray = ids.Split('_');
        for (int i = 0; i < skillArray.Length; i++)
        {
            SkillData data = Singleton<SkillDataBase>.Instance.GetSkillData(skillArray[i]);
            if (data != null)
            {
                result = data;
            }
        }
        return result;
    }
    /// <summary>
    /// Only the LockSkill field that matches the level is processed. Each id gets an icon row and
    /// also overwrites the outer labels, so the last resolvable id wins there.
    /// </summary>
    private void setCardSkill(string id, int level)
    {
        RuneInfo info  = Singleton<RuneDataBase>.Instance.GetRuneForID(id);
        string[] skillArray = null;
        if (level == 0 && !string.IsNullOrEmpty(info.LockSkill1))
        {
            skillArray = info.LockSkill1.Split('_');
            for (int i = 0; i < skillArray.Length; i++)
            {
                addSkillIcon(skillArray[i]);
                setOutside(info, skillArray[i], level);
            }
        }
        if (level == 1 && !string.IsNullOrEmpty(info.LockSkill2))
        {
            skillArray = info.LockSkill2.Split('_');
            for (int i = 0; i < skillArray.Length; i++)
            {
                addSkillIcon(skillArray[i]);
                setOutside(info, skillArray[i], level);
            }
        }
        if (level == 2 && !string.IsNullOrEmpty(info.LockSkill3))
        {
            skillArray = info.LockSkill3.Split('_');
            for (int i = 0; i < skillArray.Length; i++)
            {
                addSkillIcon(skillArray[i]);
                setOutside(info, skillArray[i], level);
            }
        }
        if (level == 3 && !string.IsNullOrEmpty(info.LockSkill4))
        {
            skillArray = info.LockSkill4.Split('_');
            for (int i = 0; i < skillArray.Length; i++)
            {
                addSkillIcon(skillArray[i]);
                setOutside(info, skillArray[i], level);
            }
        }
        if (level == 4 && !string.IsNullOrEmpty(info.LockSkill5))
        {
            skillArray = info.LockSkill5.Split('_');
            for (int i = 0; i < skillArray.Length; i++)
            {
                addSkillIcon(skillArray[i]);
                setOutside(info, skillArray[i], level);
            }
        }
    }

    /// <summary>
    /// Unresolved ids are skipped and use no row slot. Scale is reset to one after reparenting
    /// under m_Skills, and x is fixed at -20.
    /// </summary>
    private void addSkillIcon(string id)
    {
        SkillData info = Singleton<SkillDataBase>.Instance.GetSkillData(id);
        if (info != null)
        {
            GameObject go = Instantiate(m_SkillElement) as GameObject;
            go.transform.parent = m_Skills.transform;
            go.transform.localPosition = new Vector3(-20, m_f32Height * m_n32SkillNum, 0);
            go.transform.localScale = Vector3.one;
            CardSkillElement cardSkill = go.GetComponent<CardSkillElement>();
            cardSkill.setSkill(info.Name, info.SkillCategory);
            m_n32SkillNum++;
        }
    }

    /// <summary>
    /// Overwrites the outer rune name, skill name, description and level labels; an unresolved id
    /// leaves the previous text in place.
    /// </summary>
    private void setOutside(RuneInfo info, string id, int level)
    {
        SkillData skillInfo = Singleton<SkillDataBase>.Instance.GetSkillData(id);
        if (skillInfo != null)
        {
            m_labeOutRuneName.text = info.RuneName;
            m_labeOutSkillName.text = skillInfo.Name;
            m_labeOutSkillTxt.text = skillInfo.Desc;
            m_labeOutLevel.text = level.ToString();
        }
    }
    #endregion
}
