using UnityEngine;

/// <summary>
/// One card of a purchase on the buy-again screen: the card's head picture and name, and how many
/// of it the purchase gave.
/// </summary>
public class StoreCard : MonoBehaviour
{
    public UITexture m_texHead;
    public UILabel m_labelName;
    public UILabel m_labelNum;

    public void SetCardID(string cardId)
    {
        CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(cardId);
        m_labelName.text = info.CardName;
        ResourceSystem.Load(Common.GetCardHeadPath(cardId), delegate(Object asset)
        {
            m_texHead.mainTexture = asset as Texture;
        });
    }

    public void setNum(string count)
    {
        m_labelNum.text = "x" + count;
    }
}
