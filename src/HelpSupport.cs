/*
 * Wraps a Helpshift support client in static fields so any script can reach it. Init must run
 * before ShowFAQs, because ShowFAQs uses the shared help client. ShowFAQs puts the player's
 * nickname, ids, level and saved server name into one config, sends it as metadata, opens the FAQ
 * screen, then logs the id and name.
 */
using UnityEngine;
using System.Collections.Generic;
using Helpshiftandroid;
using LitJson;

public class HelpSupport : MonoBehaviour {
	
	static public Support help;
	static public HSLog log;

	public HelpSupport(){}

	void Awake()
	{
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad( this );
	}

	public static void Init(string gameobjectName)
	{
		help = new Support();
		Dictionary<string, string> config = new Dictionary<string, string>();
		config.Add("unityGameObject", gameobjectName);
		config.Add("enableInAppNotification", "yes");
		help.install("<HELPSHIFT_API_KEY>", "<HELPSHIFT_DOMAIN>" , "<HELPSHIFT_APP_ID>",config);
	}

	public static void ShowFAQs()
	{
		help.setNameAndEmail(UserData.Instance.Info.NickName, null);
		help.setUserIdentifier(Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
		
		Dictionary<string, object> config = new Dictionary<string, object>();
		config.Add("requireEmail", "yes");
		
		Dictionary<string, object> customMetaData = new Dictionary<string, object>();
		customMetaData.Add("id", UserData.Instance.Info.UID);
		customMetaData.Add("name", UserData.Instance.Info.NickName);
		customMetaData.Add("level", UserData.Instance.Info.Level.ToString());
		// PassPort must hold JSON with a string GS_NAME; if the key is missing or not a string,
		// the index or the cast throws.
		JsonData json = JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));
		string usedServerName = (string)json["GS_NAME"];
		customMetaData.Add("server", usedServerName);
		// 課金会員
		if( UserData.Instance.Info.Paid == 1 )
			customMetaData.Add("hs-tags",new string[1] {"paid user"} );
		config.Add("hs-custom-metadata", customMetaData);
		
		// The same config, with its nested metadata, is used both to update the metadata and to
		// open the FAQs.
		help.updateMetaData(config);
		help.showFAQs(config);
		
		// Each call creates a new HSLog and replaces the shared one.
		log = new HSLog();
		log.d("id", UserData.Instance.Info.UID);
		log.d("name", UserData.Instance.Info.NickName);
	}
}
