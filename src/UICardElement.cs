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
    public UILabel m_labLimit;
    public GameObject m_objLock;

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
    /// The card's catalogue id.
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
    }

    public void SetSelected(bool selected)
    {
        if (m_objSelect != null)
        {
            m_objSelect.SetActive(selected);
        }
    }

    // How many copies of this card the deck holds, against the most a deck may hold.
    public void showLimit(int count)
    {
        CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(m_strCardId);
        m_labLimit.text = count + "/" + (info != null ? info.MaxInDeck : "0");
    }

    // Shows the lock mark when the card is locked.
    public void ShowLockOrUnLock()
    {
        m_objLock.SetActive(UserData.Instance.cardLockList.ContainsKey(m_strID ?? string.Empty));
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
