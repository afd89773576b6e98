using UnityEngine;

/// <summary>
/// A purchase question: the text (its $0.. filled with the price) with a buy button (1) and a
/// cancel button (0).
/// </summary>
public class Agree_Cancel_Buy_MsgBox : MessageBox
{
    public StringIDLabel m_labelInfo;

    public void Init(string textId, string[] args)
    {
        m_labelInfo.stringID = textId;
        m_labelInfo.Format(args);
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
