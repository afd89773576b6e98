using UnityEngine;

/// <summary>
/// The player panel of the deck slots screen: the player (updateUserInfo) and the default deck
/// (updateAck): its cards' attack and HP at their levels and their cost against the leadership.
/// </summary>
public class UICardUserInfo : MonoBehaviour
{
    public UILabel m_labName;
    public UILabel m_labLevel;
    public UILabel m_labAttack;
    public UILabel m_labHp;
    public UILabel m_labCost;

    public void updateUserInfo()
    {
        m_labName.text = UserData.Instance.Info.NickName;
        m_labLevel.text = "Lv." + UserData.Instance.Info.Level;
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
        m_labAttack.text = attack.ToString();
        m_labHp.text = hp.ToString();
        m_labCost.text = cost + "/" + UserData.Instance.Info.LeaderShip;
    }
}
