using UnityEngine;

/// <summary>
/// A purchase question: the text id with the price filled in ($0), a buy button (1) and a cancel
/// button (0).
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
