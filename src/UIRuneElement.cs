/*
 * Fills one rune element from a user rune id and sends taps up to the picker that holds it. Its
 * selection mark is set by the caller and cleared by the OnGUIDownRuneEquip broadcast for its id.
 */
using UnityEngine;

/// <summary>
/// One user rune shown as an element of the rune pickers (CardLoop) and of the strengthen screen;
/// the rune counterpart of UICardElement.
/// </summary>
public class UIRuneElement : MonoBehaviour
{
    public UITexture m_texRune;
    public UISprite m_sprProperty;
    public UILabel m_labLevel;
    public GameObject m_objSelect;

    string m_strID;

    /// <summary>
    /// The user rune id.
    /// </summary>
    public string ID
    {
        get { return m_strID; }
    }

    public void setRune(string userRuneId, int level, bool selected)
    {
        m_strID = userRuneId;
        if (m_labLevel != null)
        {
            m_labLevel.text = level.ToString();
        }
        UserRuneInfo userRune = null;
        if (UserData.Instance.Runes != null)
        {
            userRune = UserData.Instance.Runes.GetUserRuneInfo(userRuneId);
        }
        // The decks' record is used when the rune list is null or lacks the id.
        if (userRune == null && UserData.Instance.CardGroup != null)
        {
            userRune = UserData.Instance.CardGroup.GetUserRuneInfo(userRuneId);
        }
        if (userRune != null)
        {
            RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(userRune.RuneId);
            if (info != null && m_sprProperty != null)
            {
                m_sprProperty.spriteName = "rune" + info.Property;
            }
            // The image comes later through this callback, so the texture field is checked again
            // when it arrives.
            ResourceSystem.Load(Common.GetRuneImgPath(userRune.RuneId), delegate(UnityEngine.Object asset)
            {
                if (m_texRune != null)
                {
                    m_texRune.mainTexture = asset as Texture;
                }
            });
        }
        else
        {
            // An unknown id still gets its level and selection, but the sprite and image keep what
            // they showed before.
            DebugLog.LogWarning("UIRuneElement: user rune " + userRuneId + " not found");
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

    void OnClick()
    {
        // Passes its own object so the receiver knows which element was tapped; nothing fails if
        // no ancestor handles it.
        SendMessageUpwards("OnClickLoopElement", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnGUIDownRuneEquip(string id)
    {
        // Only clears the mark; nothing here sets it back.
        if (id == m_strID)
        {
            SetSelected(false);
        }
    }
}
