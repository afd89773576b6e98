using UnityEngine;

/// <summary>
/// A question with an agree button (1) and a cancel button (0). Also carried by the
/// Input_Agree_Cancel_MsgBox and Agree_Cancel_MsgBoxIOS prefabs.
/// </summary>
public class Agree_Cancel_MsgBox : MessageBox
{
    private const string m_cstrPrivacyTextID = "policy_age";

    public StringIDLabel m_labelInfo;

    // Keeps the text the box's prefab has.
    public void Init()
    {
    }

    public void Init(string textId)
    {
        m_labelInfo.stringID = textId;
    }

    // Fills $0..$n of the text.
    public void Format(params string[] args)
    {
        m_labelInfo.Format(args);
    }

    // The privacy prompt of the iOS box: the same age and privacy text as on the other platforms.
    public void InitIosPrivte()
    {
        Init(m_cstrPrivacyTextID);
    }

    // Shows (true) or hides the box; ArcInterface makes sure its quit prompt is shown.
    public void OnLoad(bool bShow)
    {
        gameObject.SetActive(bShow);
    }

    void OnAgreeButton()
    {
        CloseWithResult(1);
    }

    void OnCancelButton()
    {
        CloseWithResult(0);
    }
}
