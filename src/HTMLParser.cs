/*
 * Separates a leading run of simple markup from its text. CheckTag walks the characters, pairs
 * opening and closing a, u and font tags on a static stack, and gathers everything outside
 * recognised tags into m_strContent, which GetString returns afterwards. All state is static, so
 * each call replaces the previous result.
 */
using UnityEngine;
using System.Collections.Generic;


public class HTMLParser
{
    static protected Stack<string> m_pstkTags = new Stack<string>();
    static string[] m_strHtmlTags = new string[] { "a", "u", "font" };

    // 非html格式会存在比较多的
    public static int CheckTag(string text)
    {
        // Returns before the content buffer is reset, so GetString still yields the previous
        // call's text.
        if (!text.StartsWith("<")) return 0;

        m_pstkTags.Clear();
        m_strContent = string.Empty;
        int nStart = -1;
        int nEnd = 0;

        int n32Quote = 0;
        for (int i = 0; i < text.Length; i++)
        {
            // Quotes are tracked only once a tag has started, so '<' or '>' inside an attribute
            // value neither opens nor closes a tag.
            if (nStart >= 0 && (text[i] == '\"' || text[i] == '\''))
            {
                if (n32Quote == 0) n32Quote = text[i];
                else if (n32Quote == text[i]) n32Quote = 0;
            }

            if (text[i] == '<' && n32Quote == 0)
            {
                if (nStart < 0) 
                    nStart = i;
            }
            else if (text[i] == '>' && nStart >= 0 && n32Quote == 0)
            {
                // Returns the index just past the tag that empties the stack. Example: "<u>hi</u>
                // rest" pushes u, collects "hi", pops at "</u>" and returns 9, leaving " rest"
                // unread. Unrecognised tags such as <b> are copied into the content as text.
                if (AddTag(text.Substring(nStart, i - nStart + 1)))
                {
                    nEnd = i + 1;
                    nStart = -1;
                    if (m_pstkTags.Count == 0)
                        break;
                }
                else
                {
                    m_strContent += text.Substring(nStart, i - nStart + 1);
                }
            }
            else if (nStart < 0)
                m_strContent += text[i];
        }

        if (m_pstkTags.Count != 0)
        {
            DebugLog.LogWarning("Parse Html Tag Error, Not Completed Html");
        }

        return nEnd;
    }

    static protected bool AddTag(string tag)
    {
        string tagName = string.Empty;

        int i = 1;
        bool bStart = true;
        
        // The name runs from after '<' or '</' to the first whitespace or the final '>', so "<font
        // color='red'>" yields font; matching is case-sensitive.
        if (tag.Length > 1 && tag[1] == '/')
        {
            bStart = false;
            i = 2;
        }

        for (; i < tag.Length - 1; i++)
        {
            // Html标签Policy:<a>, 严格匹配Start, End Tag
            if (char.IsWhiteSpace(tag[i]))
            {
                if (!string.IsNullOrEmpty(tagName))
                    break;
                else continue;
            }

            tagName += tag[i];
        }

        if (bStart)
        {
            if (!IsHtmlTag(tagName))
                return false;

            m_pstkTags.Push(tagName);
        }
        else
        {
            if (m_pstkTags.Count == 0 || m_pstkTags.Peek() != tagName)
            {
                // 栈为空或者不匹配
                return false;
            }

            m_pstkTags.Pop();
        }

        return true;
    }

    static protected string m_strContent;
    public static string GetString()
    {
        return m_strContent;
    }
    public static bool IsHtmlTag(string tagName)
    {
        for (int i = 0; i < m_strHtmlTags.Length; i++)
        {
            if (m_strHtmlTags[i] == tagName)
                return true;
        }
        return false;
    }
}
