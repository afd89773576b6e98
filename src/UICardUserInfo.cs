using UnityEngine;

/// <summary>
/// The player panel of the deck screens: head, name, level, server, the deck's attack, health and
/// cost ("sum/leadership").
/// </summary>
public class UICardUserInfo : MonoBehaviour
{
    public UITexture m_texHead;
    public UILabel m_labName;
    public UILabel m_labLevel;
    public UILabel m_labServer;
    public UILabel m_labAttack;
    public UILabel m_labHp;
    public UILabel m_labCost;

    public int Attack
    {
        set { m_labAttack.text = value.ToString(); }
    }

    public int Hp
    {
        set { m_labHp.text = value.ToString(); }
    }

    public string HeroName
    {
        set { m_labName.text = value; }
    }

    public string Cost
    {
        set { m_labCost.text = value; }
    }

    public int Level
    {
        set { m_labLevel.text = "Lv." + value; }
    }

    public string ServerName
    {
        set { m_labServer.text = value; }
    }

    public void HeadTexID(string avatar, string sex)
    {
        ResourceSystem.Load(Common.GetCardHeadPath(avatar, sex), delegate(Object asset)
        {
            m_texHead.mainTexture = asset as Texture;
        });
    }
}
