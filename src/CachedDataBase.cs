using LitJson;

/// <summary>
/// A catalogue kept like the card catalogue (CardDataBase): its list is read from the on-device
/// cache on construction and replaced by Refresh from the server, whose reply's list is cached.
/// </summary>
public abstract class CachedDataBase<T> : Singleton<T> where T : new()
{
    readonly string m_strCacheKey;
    readonly string m_strListKey;
    HttpClient.OnResponse m_pfunOnUpdated;

    // cacheKey: the cache file's key; listKey: the list's key in the reply's Data.
    protected CachedDataBase(string cacheKey, string listKey)
    {
        m_strCacheKey = cacheKey;
        m_strListKey = listKey;
        if (DataBaseStorage.HasKey(cacheKey))
        {
            JsonData list = JsonMapper.ToObject(DataBaseStorage.GetString(cacheKey));
            if (list.IsArray && list.Count > 0)
            {
                Init(list);
            }
        }
    }

    protected abstract string RequestPath { get; }

    protected abstract void Init(JsonData list);

    // The callbacks gathered until the reply all get it once, on failure too.
    public void Refresh(HttpClient.OnResponse callback)
    {
        m_pfunOnUpdated += callback;
        HttpClient.Instance.Request(RequestPath, null, OnRefreshed);
    }

    void OnRefreshed(Response ret)
    {
        if (ret.Success)
        {
            JsonData list = ret.Data[m_strListKey];
            Init(list);
            if (list.IsArray && list.Count > 0)
            {
                DataBaseStorage.SetString(m_strCacheKey, list.ToJson());
            }
        }

        if (m_pfunOnUpdated != null)
        {
            HttpClient.OnResponse callbacks = m_pfunOnUpdated;
            m_pfunOnUpdated = null;
            callbacks(ret);
        }
    }
}
