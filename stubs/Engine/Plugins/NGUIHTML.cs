// Stand-in for the HTML Engine for NGUI components (NGUIHTML, NGUILinkText): a plain text layout, nothing drawn.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using HTMLEngine;
using UnityEngine;

public class NGUIHTML : MonoBehaviour
{
    static readonly Regex sTokens = new Regex("<[^>]*>|[^<]+|<", RegexOptions.Compiled);
    static readonly Regex sHref = new Regex("href\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    public string html = "";
    public int maxLineWidth;
    public Color m_FontColor = Color.white;
    [SerializeField] float mHeight;
    readonly List<GameObject> mLinks = new List<GameObject>();

    public float Height
    {
        get { return mHeight; }
    }

    // Lays html out plainly: tags are dropped, <br> breaks the line, lines wrap at maxLineWidth with every glyph
    // DefaultFontSize / 2 wide, Height is lines * DefaultFontSize. Each <a href="..."> becomes a child object
    // carrying an NGUILinkText with the href (the previous ones are removed first).
    public void Process()
    {
        foreach (GameObject old in mLinks)
        {
            if (old != null)
            {
                old.transform.parent = null;
                Destroy(old);
            }
        }
        mLinks.Clear();

        List<int> lengths = new List<int>();
        int length = 0;
        string href = null;
        foreach (Match m in sTokens.Matches(html ?? ""))
        {
            string token = m.Value;
            if (token.Length < 2 || token[0] != '<')
            {
                length += WebUtility.HtmlDecode(token).Length;
                continue;
            }
            string tag = token.Substring(1, token.Length - 2).Trim().ToLowerInvariant();
            if (tag == "br" || tag.StartsWith("br ") || tag.StartsWith("br/"))
            {
                lengths.Add(length);
                length = 0;
            }
            else if (tag.StartsWith("a ") || tag == "a")
            {
                Match h = sHref.Match(token);
                href = h.Success ? (h.Groups[1].Success ? h.Groups[1].Value : h.Groups[2].Value) : null;
            }
            else if (tag.StartsWith("/a") && href != null)
            {
                AddLink(WebUtility.HtmlDecode(href));
                href = null;
            }
        }
        lengths.Add(length);

        int size = HtEngine.DefaultFontSize > 0 ? HtEngine.DefaultFontSize : 1;
        float glyph = size / 2f;
        int perLine = maxLineWidth > 0 ? Math.Max(1, (int)(maxLineWidth / glyph)) : int.MaxValue;
        int lines = 0;
        foreach (int n in lengths)
        {
            lines += Math.Max(1, (int)(((long)n + perLine - 1) / perLine));
        }
        mHeight = lines * size;
    }

    void AddLink(string href)
    {
        GameObject go = new GameObject("link" + mLinks.Count);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.AddComponent<NGUILinkText>().linkText = href;
        mLinks.Add(go);
    }
}

public class NGUILinkText : MonoBehaviour
{
    public string linkText = "";

    // A tap on a link reports it upwards to the html's owner as onLinkClicked(GameObject link).
    void OnClick()
    {
        SendMessageUpwards("onLinkClicked", gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
