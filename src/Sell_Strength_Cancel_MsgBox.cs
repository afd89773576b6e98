/*
 * Shows a question from the string table by id, then closes with the result code of whichever of
 * its three buttons is pressed.
 */
using UnityEngine;

/// <summary>
/// Three-way question: sell (1), strengthen (2) or cancel (0).
/// </summary>
public class Sell_Strength_Cancel_MsgBox : MessageBox
{
    public StringIDLabel m_labelInfo;

    public void Init(string textId)
    {
        // Setting the id shows the table text at once, or the id itself when the table lacks it.
        m_labelInfo.stringID = textId;
    }

    void OnSellButton()
    {
        CloseWithResult(1);
    }

    void OnStrengthButton()
    {
        CloseWithResult(2);
    }

    void OnCancelButton()
    {
        CloseWithResult(0);
    }
}
