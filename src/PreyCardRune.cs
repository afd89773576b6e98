using UnityEngine;

/// <summary>
/// One material of the strengthen and sell screens: a card or rune template with the number of
/// copies chosen. A tap removes that material: OnRemoveCard or OnRemoveRune goes up with the id.
/// </summary>
public class PreyCardRune : MonoBehaviour
{
    public UITexture m_texIcon;
    public UILabel m_labName;
    public UILabel m_labNum;

    string m_strId;
    bool m_bIsCard = true;

    public void SetCard1(string cardId, int num)
    {
        m_strId = cardId;
        m_bIsCard = true;
        CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(cardId);
        if (info != null && m_labName != null)
        {
            m_labName.text = info.CardName;
        }
        LoadIcon(Common.GetCardHeadPath(cardId));
        ShowNum(num);
    }

    public void SetRune1(string runeId, int num)
    {
        m_strId = runeId;
        m_bIsCard = false;
        RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(runeId);
        if (info != null && m_labName != null)
        {
            m_labName.text = info.RuneName;
        }
        LoadIcon(Common.GetRuneIconPath(runeId));
        ShowNum(num);
    }

    void ShowNum(int num)
    {
        if (m_labNum != null)
        {
            m_labNum.text = "x" + num;
        }
    }

    void LoadIcon(string path)
    {
        ResourceSystem.Load(path, delegate(UnityEngine.Object asset)
        {
            if (m_texIcon != null)
            {
                m_texIcon.mainTexture = asset as Texture;
            }
        });
    }

    void OnClick()
    {
        if (string.IsNullOrEmpty(m_strId))
        {
            return;
        }
        SendMessageUpwards(m_bIsCard ? "OnRemoveCard" : "OnRemoveRune", m_strId, SendMessageOptions.DontRequireReceiver);
    }
}
