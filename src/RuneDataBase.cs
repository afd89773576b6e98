using System.Collections.Generic;
using LitJson;

/// <summary>
/// The rune catalogue, kept like the card catalogue (CardDataBase): loaded from the on-device
/// cache on construction and replaced by Refresh from rune.php?do=GetAllRune (Data.Runes).
/// </summary>
public class RuneDataBase : Singleton<RuneDataBase>
{
    const string m_cstrRuneDatasKey = "AllRunes";

    private bool m_bLoaded = false;
    Dictionary<string, RuneInfo> m_dictRuneInfos = new Dictionary<string, RuneInfo>();
    HttpClient.OnResponse m_pfunOnUpdated;

    public bool IsLoaded
    {
        get { return m_bLoaded; }
    }

    public RuneDataBase()
    {
        if (DataBaseStorage.HasKey(m_cstrRuneDatasKey))
        {
            JsonData runes = JsonMapper.ToObject(DataBaseStorage.GetString(m_cstrRuneDatasKey));
            if (runes.IsArray && runes.Count > 0)
            {
                InitRuneDatas(runes);
                m_bLoaded = true;
            }
        }
    }

    // Null for an unknown id.
    public RuneInfo GetRuneForID(string runeID)
    {
        RuneInfo rune;
        if (runeID != null && m_dictRuneInfos.TryGetValue(runeID, out rune))
        {
            return rune;
        }
        return null;
    }

    // The callbacks gathered until the reply all get it once, on failure too.
    public void Refresh(HttpClient.OnResponse callback)
    {
        m_pfunOnUpdated += callback;
        HttpClient.Instance.Request("rune.php?do=GetAllRune", null, NetRGetAllRune);
    }

    void NetRGetAllRune(Response ret)
    {
        if (ret.Success)
        {
            JsonData runes = ret.Data["Runes"];
            InitRuneDatas(runes);
            m_bLoaded = true;
            if (runes.IsArray && runes.Count > 0)
            {
                DataBaseStorage.SetString(m_cstrRuneDatasKey, runes.ToJson());
            }
        }

        if (m_pfunOnUpdated != null)
        {
            HttpClient.OnResponse callbacks = m_pfunOnUpdated;
            m_pfunOnUpdated = null;
            callbacks(ret);
        }
    }

    void InitRuneDatas(JsonData runes)
    {
        m_dictRuneInfos.Clear();
        for (int i = 0; i < runes.Count; i++)
        {
            RuneInfo rune = new RuneInfo(runes[i]);
            m_dictRuneInfos[rune.RuneId] = rune;
        }
    }
}
