/*
 * Loads the banned-word list for the current language and checks or masks text against it. Words
 * are grouped by their first character, so a scan looks up each character of the text and tests
 * only the words that begin with it. HasSensitivesString normalises line breaks, case and,
 * optionally, punctuation before matching, and reports a hit whenever the text changed. Filter
 * masks words in the raw text, and GetSensitiveString returns the first word found. All three see
 * an empty table until the LoadStrings callback has filled it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;

public class SensitiveTable
{
	protected JsonData m_objLanguageTable;
	/// <summary>
	/// Keyed by the first character of each word; each list keeps the words in the order they
	/// appear in the file.
	/// </summary>
	protected Dictionary<char, List<string>> m_dictSensitives = new Dictionary<char, List<string>>();

	public SensitiveTable()
	{
	}

	public void LoadStrings()
	{
		string strLanguage = "sensitive_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;

		ResourceSystem.Load("Language/" + strLanguage, delegate(UnityEngine.Object asset) 
		{
			TextAsset ta = asset as TextAsset;
			// Expects a JSON object with a "sensitive" array of strings; a reload clears the old
			// words first, so the table always reflects a single file.
			JsonData jd = JsonMapper.ToObject(ta.text)["sensitive"];

			m_dictSensitives.Clear();
			
			for (int i = 0; i < jd.Count; i++)
			{
				string strTmp = jd[i].ToString();
				// Empty entries are skipped because they have no first character to key on.
				if (string.IsNullOrEmpty(strTmp)) 
				{
					continue;
				}
				List<string> list = null;
				if (!m_dictSensitives.TryGetValue(strTmp[0], out list))
				{
					list = new List<string>();
					m_dictSensitives[strTmp[0]] = list;
				}
				list.Add(strTmp);
			}
			Resources.UnloadAsset(ta);
		}
		);
	}

	public bool HasSensitivesString(string str, bool NoSign = true)
	{
		if (string.IsNullOrEmpty(str))
		{
			return false;
		}
		// Existing break tags are removed first, and only then are newlines turned into "<br>", so
		// each line break ends up as exactly one tag.
		str = str.Replace("<br>", string.Empty);
		str = str.Replace("<br/>", string.Empty);
		str = str.Replace("\n", "<br>");
		str = str.ToLower();
		// The lowercased text, after tag and newline handling, is kept to compare against at the
		// end; any difference from it counts as a hit.
		string stmp = NoSign ? str.Replace("<br>", "*br*") : str;

		// Each ChatRex pattern turns its matches into "*", so any match makes the text differ from
		// stmp and counts as a hit.
		str = Regex.Replace(str, ChatRex.reg_en1, "*");
        str = Regex.Replace(str, ChatRex.reg_en2, "*");
        str = Regex.Replace(str, ChatRex.reg_en3, "*");
        str = Regex.Replace(str, ChatRex.reg_en4, "*");
        str = Regex.Replace(str, ChatRex.reg_en5, "*");
        str = Regex.Replace(str, ChatRex.reg_en6, "*");
        str = Regex.Replace(str, ChatRex.reg_en7, "*");
        str = Regex.Replace(str, ChatRex.reg_en8, "*", RegexOptions.IgnoreCase);
        str = Regex.Replace(str, ChatRex.reg_en9, "*", RegexOptions.IgnoreCase);
		
		// With NoSign, each listed symbol becomes "*"; stmp had "<br>" turned into "*br*" to
		// match, because '<' and '>' are replaced here. Any other listed symbol in the text still
		// makes it differ from stmp.
		if (NoSign)
		{
			str = str.Replace("…", "*");
            str = str.Replace("%", "*");
            str = str.Replace("￥", "*");
			str = str.Replace("#", "*");
            str = str.Replace("@", "*");
            str = str.Replace("（", "*");
            str = str.Replace("）", "*");
            str = str.Replace("—", "*");
            str = str.Replace("+", "*");
            str = str.Replace("=", "*");
            str = str.Replace("-", "*");
            str = str.Replace("^", "*");
			str = str.Replace(".", "*");
			str = str.Replace(",", "*");
			str = str.Replace("。", "*");
			str = str.Replace("，", "*");
			str = str.Replace("；", "*");
			str = str.Replace("‘", "*");
			str = str.Replace("：", "*");
			str = str.Replace("“", "*");
			str = str.Replace("”", "*");
			str = str.Replace("、", "*");
            str = str.Replace("{", "*");
            str = str.Replace("}", "*");
			str = str.Replace("<", "*");
			str = str.Replace(">", "*");
			str = str.Replace("?", "*");
			str = str.Replace("!", "*");
			str = str.Replace("！", "*");
			str = str.Replace("|", "*");
			str = str.Replace("/", "*");
			str = str.Replace("$", "*");
			str = str.Replace("€", "*");
			str = str.Replace("W", "*");
			str = str.Replace("÷", "*");
			str = str.Replace("×", "*");
			str = str.Replace("®", "*");
			str = str.Replace("©", "*");
			str = str.Replace("√", "*");
			str = str.Replace("℅", "*");
			str = str.Replace("¶", "*");
			str = str.Replace("∆", "*");
			str = str.Replace("™", "*");
			str = str.Replace("¿", "*");  
		}

		List<string> list = null;
		// Every occurrence of a matched word is replaced with "**" across the whole string at
		// once, and the scan continues over the changed string. For example, "abcd" with the word
		// "bc" becomes "a**d".
		for (int i = 0; i < str.Length; i++)
		{
			list = null;

			if (!m_dictSensitives.TryGetValue(str[i], out list))
			{
				continue;
			}

			string strFind = str.Substring(i);
			foreach (var item in list)
			{
				if (strFind.StartsWith(item))
				{
					str = str.Replace(item, "**");
				}
			}
		}
		// The text is flagged if any regex, symbol or word replacement changed it.
		if (str == stmp)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// Unlike HasSensitivesString, this does no lowercasing or symbol handling, so matching is
    /// case-sensitive; every occurrence of a found word becomes "**" whatever its length.
    /// </summary>
    public string Filter(string str)
    {
        Debug.Log("bbb=================" + str);
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }

        List<string> list = null;
        for (int i = 0; i < str.Length; i++)
        {
            list = null;

            if (!m_dictSensitives.TryGetValue(str[i], out list))
            {
                continue;
            }

            string strFind = str.Substring(i);
            foreach (var item in list)
            {
                if (strFind.StartsWith(item))
                {
                    str = str.Replace(item, "**");
                }
            }
        }

        return str;
    }

	/// <summary>
	/// Returns the first word matched scanning left to right. When several words share a start,
	/// list order decides: with "ab" loaded before "abc", "abc" in the text returns "ab".
	/// </summary>
	public string GetSensitiveString(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}

		for (int i = 0; i < str.Length; i++)
		{
			List<string> list = null;
			if (m_dictSensitives.TryGetValue(str[i], out list))
			{
				string strFind = str.Substring(i);
				foreach (var item in list)
				{
                    if (strFind.StartsWith(item))
					{
						return item;
					}
				}
			}
		}
		return string.Empty;
	}
}
