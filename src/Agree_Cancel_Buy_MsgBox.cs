/// <summary>
/// A question with a price: the text's $0.. are filled from args; agree buys (1), cancel (0).
/// </summary>
public class Agree_Cancel_Buy_MsgBox : Agree_Cancel_MsgBox
{
    public void Init(string textId, string[] args)
    {
        Init(textId);
        m_labelInfo.Format(args);
    }
}
