using System.Collections;
using UnityEngine;

/// <summary>
/// Sends the game's HTTP requests through WWW and delivers each reply on a later frame, from a
/// coroutine on its own object that survives scene loads. Every reply passes the filter (or, on a
/// transport failure, the error handler) and the error-code handler before the caller's callback.
/// </summary>
public class HttpClient : MonoBehaviour
{
    public delegate void OnResponse(Response ret);
    public delegate void OnResponse2(Response2 ret);

    static HttpClient s_Instance;
    // Kept static so that they outlive a re-created client object.
    static OnResponse s_pfunErrorHandler;
    static OnResponse2 s_pfunErrorHandler2;
    static OnResponse s_pfunFilter;

    public static HttpClient Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("HttpClient");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<HttpClient>();
            }
            return s_Instance;
        }
    }

    public void SetErrorHandler(OnResponse handler)
    {
        s_pfunErrorHandler = handler;
    }

    public void SetErrorHandler2(OnResponse2 handler)
    {
        s_pfunErrorHandler2 = handler;
    }

    public void SetFilter(OnResponse filter)
    {
        s_pfunFilter = filter;
    }

    /// <summary>
    /// A game-server request: the current host, the path ("xxx.php?do=Yyy") and GameClient.Param.
    /// A null form sends a GET, any other a POST.
    /// </summary>
    public void Request(string path, WWWForm form, OnResponse callback)
    {
        GameClient client = GameClient.Instance;
        string url = Combine(client.m_strHost, path) + (path.IndexOf('?') < 0 ? "?" : string.Empty) + client.Param;
        StartCoroutine(Send(url, form, callback));
    }

    // The same with no answer awaited.
    public void Request(string path, WWWForm form)
    {
        Request(path, form, null);
    }

    /// <summary>
    /// The same for an absolute URL (the passport server, a battle record): sent as given.
    /// </summary>
    public void RequestUrl(string url, WWWForm form, OnResponse callback)
    {
        StartCoroutine(Send(url, form, callback));
    }

    /// <summary>
    /// A plain GET of a file (an image): the finished WWW goes to the callback as it is.
    /// </summary>
    public void RequestUrl(string url, System.Action<WWW> callback)
    {
        StartCoroutine(Fetch(new WWW(url), callback));
    }

    /// <summary>
    /// A plain GET of a file on the game-server host ("/public/images/activity/<name>").
    /// </summary>
    public void Request(string path, System.Action<WWW> callback)
    {
        RequestUrl(Combine(GameClient.Instance.m_strHost, path), callback);
    }

    IEnumerator Send(string url, WWWForm form, OnResponse callback)
    {
        WWW www = form == null ? new WWW(url) : new WWW(url, form);
        yield return www;

        Response ret = new Response(www.error == null ? www.text : null, www.error);
        if (ret.NetError)
        {
            Debug.LogWarning("HTTP " + url + " failed: " + ret.ErrorMessage);
            if (s_pfunErrorHandler != null)
            {
                s_pfunErrorHandler(ret);
            }
        }
        else if (s_pfunFilter != null)
        {
            s_pfunFilter(ret);
        }
        if (s_pfunErrorHandler2 != null)
        {
            s_pfunErrorHandler2(new Response2(ret));
        }
        if (callback != null)
        {
            callback(ret);
        }
    }

    IEnumerator Fetch(WWW www, System.Action<WWW> callback)
    {
        yield return www;
        if (www.error != null)
        {
            Debug.LogWarning("HTTP " + www.url + " failed: " + www.error);
        }
        if (callback != null)
        {
            callback(www);
        }
    }

    // Joins a host ending in '/' and a path without doubling or dropping the slash.
    static string Combine(string host, string path)
    {
        if (host.EndsWith("/") && path.StartsWith("/"))
        {
            return host + path.Substring(1);
        }
        if (!host.EndsWith("/") && !path.StartsWith("/"))
        {
            return host + "/" + path;
        }
        return host + path;
    }
}
