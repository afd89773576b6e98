using UnityEngine;

/// <summary>
/// A question with a price: the text's $0.. are filled from the arguments; buy reports 1, cancel 0.
/// </summary>
public class Agree_Cancel_Buy_MsgBox : MessageBox
{
    public StringIDLabel m_labelInfo;

    public void Init(string textId, string[] args)
    {
        m_labelInfo.stringID = textId;
        if (args != null)
        {
            m_labelInfo.Format(args);
        }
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
