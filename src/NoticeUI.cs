using UnityEngine;

/// <summary>
/// A short notice over the screen: a text id (or a text as it is) with $0..$n filled, gone after
/// a few seconds.
/// </summary>
public static class NoticeUI
{
    private const float m_cfDuration = 3.0f;

    public static void Create(string textOrId, string[] args)
    {
        GameObject notice = new GameObject("NoticeUI");
        notice.transform.parent = UISystem.Instance.UIParent().transform;
        StringIDLabel label = notice.AddComponent<StringIDLabel>();
        label.stringID = textOrId;
        if (args != null)
        {
            label.Format(args);
        }
        Object.Destroy(notice, m_cfDuration);
    }
}
