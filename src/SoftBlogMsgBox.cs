using UnityEngine;

/// <summary>
/// The share prompt: a text id filled with the args (a five-star card's stars, name and the
/// player's invite code). Share posts the text through the TwitterShare the opener added to the
/// box and reports 4; close reports 0.
/// </summary>
public class SoftBlogMsgBox : MessageBox
{
    // Set by the openers before Init.
    public static bool _bType;

    public StringIDLabel m_labelInfo;

    public void Init(string textId, string[] args, string mode)
    {
        m_labelInfo.stringID = textId;
        m_labelInfo.Format(args);
    }

    void OnShareButton()
    {
        TwitterShare share = GetComponent<TwitterShare>();
        if (share != null)
        {
            share.Share(m_labelInfo.text);
        }
        CloseWithResult(4);
    }

    void OnCloseButton()
    {
        CloseWithResult(0);
    }
}
