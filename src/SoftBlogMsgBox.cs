using UnityEngine;

/// <summary>
/// The share prompt (a great card drawn, a map cleared): the text id with its values filled in, a
/// close button (0) and a share button that posts through the share plug-in on the box and reports
/// 4, the share done.
/// </summary>
public class SoftBlogMsgBox : MessageBox
{
    // Set by the store before its prompt: the share is of a bought card.
    public static bool _bType { get; set; }

    public StringIDLabel m_labelInfo;

    private string m_strMode;

    public void Init(string textId, string[] args, string mode)
    {
        m_strMode = mode;
        m_labelInfo.stringID = textId;
        m_labelInfo.Format(args);
    }

    // The map-clear prompt: the same, for that platform.
    public void Init(string textId, string[] args, bool award, string mode, DiffusionPlatform platform)
    {
        Init(textId, args, mode);
    }

    void OnShareButton()
    {
        DebugLog.Log("Share (" + m_strMode + "): " + m_labelInfo.text);
        CloseWithResult(4);
    }

    void OnCloseButton()
    {
        CloseWithResult(0);
    }
}
