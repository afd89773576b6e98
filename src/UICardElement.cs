using UnityEngine;

/// <summary>
/// One user card shown as an element of the card pickers (CardLoop) and of the strengthen screen.
/// A tap asks the CardLoop above it to centre and toggle it; the selection mark follows the
/// loop's answer and the OnGUIDownCardEquip broadcast.
/// </summary>
public class UICardElement : MonoBehaviour
{
    public UITexture m_texCard;
    public UISprite m_sprFrame;
    public UILabel m_labLevel;
    public GameObject m_objSelect;
    public GameObject m_objLock;
    public UILabel m_labLimit;

    string m_strID;
    string m_strCardId;

    /// <summary>
    /// The user card id.
    /// </summary>
    public string ID
    {
        get { return m_strID; }
    }

    /// <summary>
    /// The catalogue card id.
    /// </summary>
    public string cardId
    {
        get { return m_strCardId; }
    }

    public void setCard(string userCardId, int level, bool selected)
    {
        m_strID = userCardId;
        if (m_labLevel != null)
        {
            m_labLevel.text = level.ToString();
        }
        UserCardInfo userCard = null;
        if (UserData.Instance.Cards != null)
        {
            userCard = UserData.Instance.Cards.GetUserCardInfo(userCardId);
        }
        if (userCard == null && UserData.Instance.CardGroup != null)
        {
            userCard = UserData.Instance.CardGroup.GetUserCardInfo(userCardId);
        }
        if (userCard != null)
        {
            m_strCardId = userCard.CardId;
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId);
            if (info != null && m_sprFrame != null)
            {
                m_sprFrame.spriteName = CardDataBase.GetCardFrameMiddle(info.Race, userCard.Evolution > 0);
            }
            ResourceSystem.Load(Common.GetCardImgPath(userCard.CardId), delegate(UnityEngine.Object asset)
            {
                if (m_texCard != null)
                {
                    m_texCard.mainTexture = asset as Texture;
                }
            });
        }
        else
        {
            DebugLog.LogWarning("UICardElement: user card " + userCardId + " not found");
        }
        SetSelected(selected);
        ShowLockOrUnLock();
    }

    // The card shown at that evolution stage: with bEvolveFrame its frame follows the stage.
    public void setCard(string userCardId, int level, bool selected, int evolution, bool bEvolveFrame)
    {
        setCard(userCardId, level, selected);
        CardInfo info = m_strCardId != null ? Singleton<CardDataBase>.Instance.GetCardForID(m_strCardId) : null;
        if (bEvolveFrame && info != null && m_sprFrame != null)
        {
            m_sprFrame.spriteName = CardDataBase.GetCardFrameMiddle(info.Race, evolution > 0);
        }
    }

    // The copies of this card in the deck against the catalogue's MaxInDeck; nothing for a card with no limit ("0").
    public void showLimit(int count)
    {
        CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(m_strCardId);
        if (m_labLimit != null && info != null)
        {
            m_labLimit.text = info.MaxInDeck == "0" ? string.Empty : count + "/" + info.MaxInDeck;
        }
    }

    // The lock mark shows whether the card is locked (UserData.cardLockList).
    public void ShowLockOrUnLock()
    {
        if (m_objLock != null)
        {
            m_objLock.SetActive(m_strID != null && UserData.Instance.cardLockList.ContainsKey(m_strID));
        }
    }

    public void SetSelected(bool selected)
    {
        if (m_objSelect != null)
        {
            m_objSelect.SetActive(selected);
        }
    }

    void OnClick()
    {
        SendMessageUpwards("OnClickLoopElement", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnGUIDownCardEquip(string id)
    {
        if (id == m_strID)
        {
            SetSelected(false);
        }
    }
}
