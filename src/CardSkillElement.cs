/*
 * Shows a skill's name and picks its icon sprite from the type number, e.g. type 3 gives
 * rune_skill_3.
 */
using UnityEngine;

public class CardSkillElement : MonoBehaviour {
    public UISprite m_Icon;
    public UILabel m_SkillName;

    public void setSkill(string name,int type)
    {
        m_SkillName.text = name;
        string iconName = "rune_skill_"+type;
        m_Icon.spriteName = iconName;
    }
}
