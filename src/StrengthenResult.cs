using UnityEngine;

/// <summary>
/// Root of the layer "StrengthenRoom/StrengthenResult": the outcome (or preview) of a card or rune
/// enhancement, level before and after and the experience reached. In a preview the child
/// "button_streng" is shown: it performs the enhancement through the function given by
/// SetStrengBackFun, whose reply updates this layer through the InitResultCard / InitResultRune
/// broadcasts.
/// </summary>
public class StrengthenResult : MonoBehaviour
{
    const string m_cstrStrengButton = "button_streng";

    public UILabel m_labName;
    public UILabel m_labLevelOld;
    public UILabel m_labLevelNew;
    public UILabel m_labExpNum;
    public UISprite m_uisprExpRed;
    public UITexture m_texImage;

    CallbackInt m_pfuncStrengBack;

    void Awake()
    {
        ShowStrengthResultBtn(false);
    }

    public void InitCard(string userCardId, int exp, int oldLevel, int newLevel)
    {
        UserCardInfo userCard = UserData.Instance.Cards != null ? UserData.Instance.Cards.GetUserCardInfo(userCardId) : null;
        CardInfo info = userCard != null ? Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId) : null;
        if (info == null)
        {
            DebugLog.LogWarning("StrengthenResult: card " + userCardId + " not found");
            return;
        }
        SetText(m_labName, info.CardName);
        ShowLevels(oldLevel, newLevel);
        ShowExp(info.ExpArray, exp, newLevel);
        LoadImage(Common.GetCardImgPath(info.CardId));
    }

    public void InitRune(string userRuneId, int exp, int oldLevel, int newLevel)
    {
        UserRuneInfo userRune = UserData.Instance.Runes != null ? UserData.Instance.Runes.GetUserRuneInfo(userRuneId) : null;
        RuneInfo info = userRune != null ? Singleton<RuneDataBase>.Instance.GetRuneForID(userRune.RuneId) : null;
        if (info == null)
        {
            DebugLog.LogWarning("StrengthenResult: rune " + userRuneId + " not found");
            return;
        }
        SetText(m_labName, info.RuneName);
        ShowLevels(oldLevel, newLevel);
        ShowExp(newLevel + 1 >= RuneInfo.m_cn32MaxLevel ? null : info.ExpArray, exp, newLevel);
        LoadImage(Common.GetRuneImgPath(info.RuneId));
    }

    public void ShowStrengthResultBtn(bool show)
    {
        Transform button = transform.FindChild(m_cstrStrengButton);
        if (button != null)
        {
            button.gameObject.SetActive(show);
        }
    }

    public void SetStrengBackFun(CallbackInt cb)
    {
        m_pfuncStrengBack = cb;
    }

    /// <summary>
    /// values: user id, experience, old level, new level.
    /// </summary>
    void InitResultCard(string[] values)
    {
        InitCard(values[0], int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]));
        ShowStrengthResultBtn(false);
    }

    void InitResultRune(string[] values)
    {
        InitRune(values[0], int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]));
        ShowStrengthResultBtn(false);
    }

    void OnClickStreng()
    {
        if (m_pfuncStrengBack != null)
        {
            m_pfuncStrengBack(1);
        }
    }

    void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }

    void ShowLevels(int oldLevel, int newLevel)
    {
        SetText(m_labLevelOld, "Lv." + oldLevel);
        SetText(m_labLevelNew, "Lv." + newLevel);
    }

    /// <summary>
    /// Progress within the new level from the cumulative experience table; "max" when the table
    /// has no next level.
    /// </summary>
    void ShowExp(int[] expArray, int exp, int level)
    {
        if (expArray == null || level < 0 || level + 1 >= expArray.Length)
        {
            SetText(m_labExpNum, "max");
            if (m_uisprExpRed != null)
            {
                m_uisprExpRed.fillAmount = 1f;
            }
            return;
        }
        int have = exp - expArray[level];
        int need = expArray[level + 1] - expArray[level];
        SetText(m_labExpNum, have + "/" + need);
        if (m_uisprExpRed != null)
        {
            m_uisprExpRed.fillAmount = need > 0 ? (float)have / need : 1f;
        }
    }

    void LoadImage(string path)
    {
        ResourceSystem.Load(path, delegate(UnityEngine.Object asset)
        {
            if (m_texImage != null)
            {
                m_texImage.mainTexture = asset as Texture;
            }
        });
    }

    static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}
