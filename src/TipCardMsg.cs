using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card panel of the detail pop-up ("CommonWindows/TiptopCardDetails"), the card counterpart
/// of TipRuneMsg: name, stars, frame, level, attack and HP at that level, cost, wait, skills and
/// the experience towards the next level. setCardID replaces whatever the panel showed before.
/// </summary>
public class TipCardMsg : MonoBehaviour
{
    public UILabel m_labName;
    public StarNumManager m_StarNumManager;
    public UITexture m_uitexCardTex;
    public UISprite m_sprFrame;
    public UISprite m_Level1;
    public UILabel m_labAttack;
    public UILabel m_labHp;
    public UILabel m_labCost;
    public UILabel m_labWait;
    public UILabel m_labEvolution;
    public UILabel m_labWashTime;
    public GameObject m_Skills;
    public GameObject m_SkillElement;
    public float m_f32Height = 46;
    public GameObject m_ExpFrame;
    public UILabel m_labeOutExpNum;
    public UISprite m_uisprExpRed;

    List<GameObject> m_listSkillIcons = new List<GameObject>();

    /// <summary>
    /// The skill icon prefab is a template: when it sits under this panel it stays hidden.
    /// </summary>
    void Awake()
    {
        if (m_SkillElement != null && m_SkillElement.transform.parent == transform)
        {
            m_SkillElement.SetActive(false);
        }
    }

    public void setCardID(string id, int level, int exp)
    {
        setCardID(id, level, exp, 0, 0, 0);
    }

    /// <summary>
    /// evolve: times evolved (each raises the level cap by one); skillNew: the skill id an
    /// evolution added (0 for none); wash: times the card's skill was rerolled.
    /// </summary>
    public void setCardID(string id, int level, int exp, int evolve, int skillNew, int wash)
    {
        CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
        if (info == null)
        {
            DebugLog.LogWarning("TipCardMsg: card " + id + " not found");
            return;
        }
        SetText(m_labName, info.CardName);
        m_StarNumManager.setStarNum(info.Star);
        if (m_sprFrame != null)
        {
            m_sprFrame.spriteName = CardDataBase.GetCardFrameMiddle(info.Race, evolve > 0);
        }
        if (m_Level1 != null)
        {
            m_Level1.spriteName = "num_" + level;
        }
        int[] attack = info.AttackArray;
        SetText(m_labAttack, (attack != null && level >= 0 && level < attack.Length ? attack[level] : info.Attack).ToString());
        int[] hp = info.HpArray;
        SetText(m_labHp, hp != null && level >= 0 && level < hp.Length ? hp[level].ToString() : string.Empty);
        SetText(m_labCost, info.Cost.ToString());
        SetText(m_labWait, info.Wait);
        ShowCount(m_labEvolution, evolve);
        ShowCount(m_labWashTime, wash);

        foreach (GameObject icon in m_listSkillIcons)
        {
            Destroy(icon);
        }
        m_listSkillIcons.Clear();
        AddSkills(info.Skill);
        AddSkills(info.LockSkill1);
        AddSkills(info.LockSkill2);
        if (skillNew != 0)
        {
            AddSkills(skillNew.ToString());
        }

        ShowExp(info.ExpArray, exp, level, CardInfo.m_cn32EvolveLevel + evolve);
        ResourceSystem.Load(Common.GetCardImgPath(id), delegate(UnityEngine.Object asset)
        {
            if (m_uitexCardTex != null)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            }
        });
    }

    public void showExp(bool bShow)
    {
        m_ExpFrame.SetActive(bShow);
        m_labeOutExpNum.gameObject.SetActive(bShow);
    }

    /// <summary>
    /// A skill field may hold several ids joined by '_'; unknown ids are skipped.
    /// </summary>
    void AddSkills(string skills)
    {
        if (string.IsNullOrEmpty(skills))
        {
            return;
        }
        foreach (string skillId in skills.Split('_'))
        {
            SkillData skill = string.IsNullOrEmpty(skillId) ? null : Singleton<SkillDataBase>.Instance.GetSkillData(skillId);
            if (skill == null)
            {
                continue;
            }
            GameObject go = m_SkillElement != null ? (GameObject)Instantiate(m_SkillElement) : new GameObject();
            go.name = "Skill_" + m_listSkillIcons.Count;
            go.transform.parent = m_Skills != null ? m_Skills.transform : transform;
            go.transform.localPosition = new Vector3(-20, -m_f32Height * m_listSkillIcons.Count, 0);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            CardSkillElement element = go.GetComponent<CardSkillElement>();
            if (element == null)
            {
                element = go.AddComponent<CardSkillElement>();
            }
            if (element.m_SkillName != null && element.m_Icon != null)
            {
                element.setSkill(skill.Name, skill.SkillCategory);
            }
            m_listSkillIcons.Add(go);
        }
    }

    /// <summary>
    /// Progress within the level from the cumulative experience table; "max" at the level cap of
    /// the card's evolution or at the end of the table.
    /// </summary>
    void ShowExp(int[] expArray, int exp, int level, int levelCap)
    {
        if (expArray == null || level < 0 || level >= levelCap || level + 1 >= expArray.Length)
        {
            SetText(m_labeOutExpNum, "max");
            if (m_uisprExpRed != null)
            {
                m_uisprExpRed.fillAmount = 1f;
            }
            return;
        }
        int have = exp - expArray[level];
        int need = expArray[level + 1] - expArray[level];
        if (have < 0)
        {
            have = 0;
        }
        SetText(m_labeOutExpNum, have + "/" + need);
        if (m_uisprExpRed != null)
        {
            m_uisprExpRed.fillAmount = need > 0 ? (float)have / need : 1f;
        }
    }

    static void ShowCount(UILabel label, int count)
    {
        if (label != null)
        {
            label.text = count.ToString();
            label.gameObject.SetActive(count > 0);
        }
    }

    static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}
