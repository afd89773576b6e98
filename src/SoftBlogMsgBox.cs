using UnityEngine;

/// <summary>
/// The share prompt (a five-star card drawn, a map cleared): a text id filled with the args. Share posts the text through the TwitterShare the opener added to the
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

    // The map-clear prompt: the same, with its award flag and share platform.
    public void Init(string textId, string[] args, bool award, string mode, DiffusionPlatform platform)
    {
        Init(textId, args, mode);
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
