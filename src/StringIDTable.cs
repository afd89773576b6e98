/*
 * Holds the current language's UI string table, which LoadStrings fills from a JSON text asset
 * named after the language, and looks up strings by id.
 */
using System;
using LitJson;
using UnityEngine;

public class StringIDTable
{
	protected JsonData m_objLanguageTable;
	
	// Constructor
	public StringIDTable()
	{
	}

	// Get string from table
	public string GetUIString(string stringId)
	{
		// Returns null for an id missing from the table. LoadStrings' callback must have run
		// first, because the table is null until then.
		if (!m_objLanguageTable.Contains(stringId))
		{
			return null;
		}
		return m_objLanguageTable[stringId].ToString();
	}

	// Load
	public void LoadStrings()
	{
		string strLanguage = "language_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;

		ResourceSystem.Load("Language/" + strLanguage, delegate(UnityEngine.Object asset) {
			TextAsset ta = asset as TextAsset;
			// Each load replaces the whole table with the newly parsed file.
			m_objLanguageTable = JsonMapper.ToObject(ta.text);

			Resources.UnloadAsset(ta);
		});
	}

	//------------------------------------------------------------------------
	public class StringLib
	{
		public string[] m_szstrStrings;
		
		// Constructor
		public StringLib(string[] strings)
		{
			// Keeps the array reference passed in rather than a copy.
			m_szstrStrings = strings;
		}
	}
}
