using UnityEngine;

/// <summary>
/// A label whose text comes from the string table by id; the text is kept in the UILabel on the
/// same object. Format fills $0..$n of the unformatted text, so it can be called again with new
/// values.
/// </summary>
public class StringIDLabel : MonoBehaviour
{
    [SerializeField] private string m_strStringID = string.Empty;
    private string m_strTemplate;
    private string[] m_szArgs;
    private UILabel m_objLabel;

    private UILabel Label
    {
        get
        {
            if (m_objLabel == null)
            {
                m_objLabel = GetComponent<UILabel>();
                if (m_objLabel == null)
                {
                    m_objLabel = gameObject.AddComponent<UILabel>();
                }
            }
            return m_objLabel;
        }
    }

    void Awake()
    {
        // A text id set on the prefab is shown as soon as the label exists.
        if (!string.IsNullOrEmpty(m_strStringID) && m_strTemplate == null)
        {
            stringID = m_strStringID;
        }
        else
        {
            m_objLabel = Label;
        }
    }

    /// <summary>
    /// Setting an id shows its text (the id itself when the table lacks it), filled with the last
    /// Format values. Null or empty only clears the id and leaves the text as it is.
    /// </summary>
    public string stringID
    {
        get { return m_strStringID; }
        set
        {
            m_strStringID = value;
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            string strText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(value);
            m_strTemplate = strText ?? value;
            Refresh();
        }
    }

    // The raw text; setting it drops the Format values.
    public string text
    {
        get { return Label.text; }
        set
        {
            m_szArgs = null;
            m_strTemplate = value ?? string.Empty;
            Label.text = m_strTemplate;
        }
    }

    public void Format(string[] args)
    {
        if (m_strTemplate == null)
        {
            m_strTemplate = Label.text;
        }
        m_szArgs = args;
        Refresh();
    }

    // NGUI 2 sizes a label's font by its transform's scale.
    public Vector2 FontSize
    {
        get { return new Vector2(transform.localScale.x, transform.localScale.y); }
        set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
    }

    private void Refresh()
    {
        string strText = m_strTemplate ?? string.Empty;
        if (m_szArgs != null && m_szArgs.Length > 0 && strText.Length > 0)
        {
            strText = Common.FillString(strText, m_szArgs);
        }
        Label.text = strText;
    }
}
