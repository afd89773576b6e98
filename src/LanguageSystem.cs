using UnityEngine;

/// <summary>
/// The text tables of the current language: the string table and the sensitive-word list.
/// </summary>
public class LanguageSystem : Singleton<LanguageSystem>
{
    private const string m_cstrDefaultLanguage = "EN";

    private string m_strCurrentLanguage;
    private StringIDTable m_objIDTable;
    private SensitiveTable m_objSensitive;

    // Upper-case code such as "EN", taken from GameClient.m_strLanguage (set by GameProjectSet).
    public string CurrentLanguage
    {
        get
        {
            if (m_strCurrentLanguage == null)
            {
                m_strCurrentLanguage = ChooseLanguage();
            }
            return m_strCurrentLanguage;
        }
    }

    // Loaded on first use when Init has not run yet.
    public StringIDTable IDTable
    {
        get
        {
            if (m_objIDTable == null)
            {
                Init();
            }
            return m_objIDTable;
        }
    }

    public SensitiveTable Sensitive
    {
        get
        {
            if (m_objSensitive == null)
            {
                Init();
            }
            return m_objSensitive;
        }
    }

    public void Init()
    {
        m_strCurrentLanguage = ChooseLanguage();
        m_objIDTable = new StringIDTable();
        m_objIDTable.LoadStrings();
        m_objSensitive = new SensitiveTable();
        m_objSensitive.LoadStrings();
    }

    // A language whose string table is not among the resources falls back to English.
    private static string ChooseLanguage()
    {
        GameClient client = Object.FindObjectOfType(typeof(GameClient)) as GameClient;
        string strLanguage = client != null && !string.IsNullOrEmpty(client.m_strLanguage) ? client.m_strLanguage : m_cstrDefaultLanguage;
        if (Resources.Load("Language/language_" + strLanguage) == null)
        {
            DebugLog.LogWarning("LanguageSystem: no string table for " + strLanguage + ", using " + m_cstrDefaultLanguage);
            strLanguage = m_cstrDefaultLanguage;
        }
        return strLanguage;
    }
}
