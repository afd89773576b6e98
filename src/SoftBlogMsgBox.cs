/// <summary>
/// The share prompt after a rare reward: the text's $0.. are filled from args (star, card name,
/// invite code). mode names where the share goes ("M": the platform's own); the share itself is
/// the TwitterShare the opener adds to the box. Its close button reports 0.
/// </summary>
public class SoftBlogMsgBox : MessageBox
{
    public StringIDLabel m_labelInfo;

    public void Init(string textId, string[] args, string mode)
    {
        m_labelInfo.stringID = textId;
        m_labelInfo.Format(args);
    }

    void OnClick()
    {
        CloseWithResult(0);
    }
}
