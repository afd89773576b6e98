using UnityEngine;

/// <summary>
/// The player panel of the deck screens: head, name, level, server, the deck's attack, health and
/// cost ("sum/leadership"); set by the screen, or from the player (updateUserInfo) and the default
/// deck's cards at their levels (updateAck).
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

    public void updateUserInfo()
    {
        HeroName = UserData.Instance.Info.NickName;
        Level = UserData.Instance.Info.Level;
    }

    public void updateAck()
    {
        int attack = 0, hp = 0, cost = 0;
        UserCardGroup group = UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup);
        foreach (string id in group != null ? group.GetUserCardIDs() : new string[0])
        {
            UserCardInfo card = group.GetUserCardInfo(id);
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId);
            attack += info.AttackArray[card.Level];
            hp += info.HpArray[card.Level];
            cost += info.Cost;
        }
        Attack = attack;
        Hp = hp;
        Cost = cost + "/" + UserData.Instance.Info.LeaderShip;
    }
}
