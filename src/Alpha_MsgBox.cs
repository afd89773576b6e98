using UnityEngine;

/// <summary>
/// A notice with one close button. The text comes from a text id (or is given as it is), and
/// setFormatInfo fills its $0..$n, before or after Init.
/// </summary>
public class Alpha_MsgBox : MessageBox
{
    public StringIDLabel m_labelInfo;
    public StringIDLabel m_labelButton;

    private string[] m_szFormat;

    // buttonId null keeps the button's own text.
    public void Init(string textId, string buttonId)
    {
        if (string.IsNullOrEmpty(textId))
        {
            m_labelInfo.stringID = null;
            m_labelInfo.text = string.Empty;
        }
        else
        {
            m_labelInfo.stringID = textId;
        }
        if (m_szFormat != null)
        {
            m_labelInfo.Format(m_szFormat);
        }
        if (!string.IsNullOrEmpty(buttonId))
        {
            m_labelButton.stringID = buttonId;
        }
    }

    public void setInfoText(string text)
    {
        m_labelInfo.stringID = null;
        m_labelInfo.text = text;
    }

    public void setFormatInfo(string[] args)
    {
        m_szFormat = args;
        m_labelInfo.Format(args);
    }

    // The close button.
    public void OnClick()
    {
        CloseWithResult(1);
    }
}
