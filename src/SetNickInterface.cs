/*
 * Drives the nickname creation screen. OnLoad hides the account login panel and puts a default
 * invite code in its field. It shows that field only when GameClient.m_ifInvite is set, loads
 * three name tables for the current language one after another, selects male and reports lost
 * point 1. OnClickStart runs the typed name through regex, character and sensitive-word
 * replacement, and any resulting '*' or backslash blocks submission. Otherwise the name, invite
 * code and sex are posted, and on success OnAckEnterGame saves loginedGame, reports lost point 2,
 * sends tracking events and moves on to the update layer.
 */
using UnityEngine;
using LitJson;

public class SetNickInterface : MonoBehaviour
{
	public UITexture m_objWomanBackground;
	public UITexture m_objManBackground;
	public UISprite m_objIconSex;
	public UISprite m_objIconCode;
	public UIInput m_objName;
	public UIInput m_objCode;
	public GameObject m_objRandomButton;
	public GameObject m_objLeft;
	public GameObject m_objRight;
	public GameObject maleLab;
	public GameObject femaleLab;
	public float m_fKeyboardHeight = 300;
	private JsonData m_objLastNameTable;
	private JsonData m_objManNameTable;
	private JsonData m_objWomanNameTable;
	/// <summary>
	/// 0 means male and 1 means female. OnClickRandom uses it to pick the first-name table, and
	/// OnClickStart sends it as Sex.
	/// </summary>
	private int m_n32Sex;
	private string keyboardText = string.Empty;
	private bool ifShowKeyboard = true;

	void OnLoad(UISystem.LoadOperation op)
	{
		{
			GameObject obj = GameObject.Find("AccountLogin_Register");

			if (obj != null)
			{
				obj.SetActive(false);
			}
		}

		
		// The default code is set even while the field is hidden below, and OnClickStart sends
		// whatever text the field holds.
		m_objCode.text = "sg1234";

		// The random button is shown for every language.
		if (GameClient.Instance.m_strLanguage == "ZH_CN")
		{
			m_objRandomButton.SetActive(true);
		}
		else
		{
            m_objRandomButton.SetActive(true);
        }
        m_objCode.gameObject.SetActive(false);
        m_objIconCode.gameObject.SetActive(false);
        if (GameClient.Instance.m_ifInvite)
        {
            m_objCode.gameObject.SetActive(true);
            m_objIconCode.gameObject.SetActive(true);
        }
		string File_LastNpc = "last_name_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;
		// The three tables load in sequence, each inside the previous callback. A null asset stops
		// the chain and leaves the later tables unset. Each TextAsset is unloaded once it has been
		// parsed.
		ResourceSystem.Load("Language/" + File_LastNpc, delegate(Object asset)
		{
			if (asset == null)
			{
				return;
			}
			TextAsset textAsset = asset as TextAsset;
			m_objLastNameTable = JsonMapper.ToObject(textAsset.text);
			Resources.UnloadAsset(textAsset);
			File_LastNpc = "man_name_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;
			ResourceSystem.Load("Language/" + File_LastNpc, delegate(Object asset1)
			{
				if (asset1 == null)
				{
					return;
				}
				textAsset = asset1 as TextAsset;
				m_objManNameTable = JsonMapper.ToObject(textAsset.text);
				Resources.UnloadAsset(textAsset);
				File_LastNpc = "woman_name_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;
				ResourceSystem.Load("Language/" + File_LastNpc, delegate(Object asset2)
				{
					if (asset2 == null)
					{
						return;
					}
					textAsset = (asset2 as TextAsset);
					m_objWomanNameTable = JsonMapper.ToObject(textAsset.text);
					Resources.UnloadAsset(textAsset);
				});
			});
		});
		// OnClickMan sets sex 0. For EN it also calls OnClickRandom, which reads all three name
		// tables.
		OnClickMan();
		WWWForm form = new WWWForm();
		form.AddField("LostPoint", "1");
		// Reports lost point 1 when the screen is entered. OnAckEnterGame later reports 2.
		HttpClient.Instance.Request("user.php?do=EditLostPoint", form, OnAckLostPoint);
	}

	void Update()
	{
        if (UserData.Instance.Info != null)
        {
            // Logs the invite value every frame once user info exists.
            Debug.Log(UserData.Instance.Info.invite);
        }
	}

   

	void OnAckLostPoint(Response res)
	{
		DebugLog.Log("Receive Lost Point ");
	}

	// UI callback
	void OnClickStart()
	{
        // The filtered copy is used only to test the name. The unfiltered m_objName.text is what
        // gets posted.
        string txt = m_objName.text;
        txt = txt.Replace("<br>", string.Empty);
        txt = txt.Replace("<br/>", string.Empty);
        // Existing <br> tags are stripped before newlines become <br>. The later '<' and '>'
        // replacements then turn each <br> into stars, so a multi-line name is rejected.
        txt = txt.Replace("\n", "<br>");
        txt = txt.ToLower();
        // Each match of the ChatRex patterns becomes '*'. Only the last two passes ignore case.
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en1, "*");
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en2, "*");
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en3, "*");
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en4, "*");
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en5, "*");
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en6, "*");
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en7, "*");
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en8, "*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        txt = System.Text.RegularExpressions.Regex.Replace(txt, ChatRex.reg_en9, "*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        txt = txt.Replace("…", "*");
        txt = txt.Replace("%", "*");
        txt = txt.Replace("￥", "*");
        txt = txt.Replace("#", "*");
        txt = txt.Replace("@", "*");
        txt = txt.Replace("（", "*");
        txt = txt.Replace("）", "*");
        txt = txt.Replace("—", "*");
        txt = txt.Replace("+", "*");
        txt = txt.Replace("=", "*");
        txt = txt.Replace("-", "*");
        txt = txt.Replace("^", "*");

        txt = txt.Replace(".", "*");
        txt = txt.Replace(",", "*");
        txt = txt.Replace("。", "*");
        txt = txt.Replace("，", "*");
        txt = txt.Replace("；", "*");
        txt = txt.Replace("‘", "*");
        txt = txt.Replace("：", "*");
        txt = txt.Replace("“", "*");
        txt = txt.Replace("”", "*");
        txt = txt.Replace("、", "*");
        txt = txt.Replace("{", "*");
        txt = txt.Replace("}", "*");
        txt = txt.Replace("<", "*");
        txt = txt.Replace(">", "*");
        txt = txt.Replace("?", "*");
        txt = txt.Replace("!", "*");
        txt = txt.Replace("！", "*");
        txt = txt.Replace("|", "*");
        // These match the two-character and three-character sequences as written, not a lone
        // apostrophe or slash.
        txt = txt.Replace("''", "*");
        txt = txt.Replace("'/'", "*");
        txt = txt.Replace("$", "*");
        txt = txt.Replace("€", "*");
        txt = txt.Replace("W", "*");
        txt = txt.Replace("÷", "*");
        txt = txt.Replace("×", "*");
        txt = txt.Replace("®", "*");
        txt = txt.Replace("©", "*");
        txt = txt.Replace("√", "*");
        txt = txt.Replace("℅", "*");
        txt = txt.Replace("¶", "*");
        txt = txt.Replace("∆", "*");
        txt = txt.Replace("™", "*");
        txt = txt.Replace("¿", "*");
        // The sensitive-word filter runs last, on text that has already been lowercased and
        // replaced.
        txt = Singleton<LanguageSystem>.Instance.Sensitive.Filter(txt);
        bool doshit = false;
        char[] chatchar = txt.ToCharArray();
        // Any backslash blocks the name, because no replacement above removes it.
        for (int i = 0; i < chatchar.Length; i++)
        {
            if (chatchar[i] == '\\')
            {
                doshit = true;
            }

        }
        // A star blocks the name whether the user typed it or a replacement made it. For example,
        // "a.b" becomes "a*b" and is refused.
        if (txt.Contains("*") || doshit == true)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate (GameObject layer)
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("敏感字", "dialog_sclose");
            });
        }
        else
        {
            JsonData ret = JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));

            WWWForm form = new WWWForm();
            form.AddField("NickName", m_objName.text);
            // An empty code field falls back to the default code.
            if (m_objCode.text != string.Empty)
            {
                form.AddField("InviteCode", m_objCode.text);
            }
            else
            {
                Debug.LogError("dont have ......code");
                form.AddField("InviteCode", "sg1234");
            }
            form.AddField("Sex", m_n32Sex.ToString());
            HttpClient.Instance.Request("user.php?do=EditNickName", form, OnAckEnterGame);
            UISystem.Instance.ShowLoading(gameObject);
        }
	}

	void OnAckEnterGame(Response res)
	{
        UISystem.Instance.OnLoadOK(gameObject);

		// On failure the name is cleared and the code field is reset to the default.
		if (!res.Success)
		{
			m_objName.text = string.Empty;
			m_objCode.text = "sg1234";
			return;
		}
        MixpanelControlInterface.Instance.SendUserCreatData();
        // ShowBox in both login classes checks loginedGame. Once it is saved, later login screens
        // go on to the stored-passport path.
        PlayerPrefs.SetString("loginedGame", "true");
        PlayerPrefs.Save();

		WWWForm form = new WWWForm();
		form.AddField("LostPoint", "2");
		HttpClient.Instance.Request("user.php?do=EditLostPoint", form, null);
        MixpanelControlInterface.Instance.SendEvent("109_Button_CreateCharacter");
        FlurryControlInterface.flurryTrackEvent("109_Button_CreateCharacter");

        MATPlugins.MATtrackAction("Register", 0, null);
        Adjust.trackEvent("Register", null);
       
        UISystem.Instance.CreateLayer("Update/UpdateUI");
        // The update layer is created first, then this layer is passed to Backward.
        UISystem.Instance.Backward(gameObject);
	}

	void OnClickWoman()
	{
            m_n32Sex = 1;
            maleLab.SetActive(false);
            femaleLab.SetActive(true);
            m_objIconSex.spriteName = "nichengnv";

		// A random name is filled in on a sex change only when the language is EN.
		if (GameClient.Instance.m_strLanguage == "EN")
		{
			OnClickRandom();
		}
	}

	void OnClickRandom()
	{
		// Joins one random surname and one random first name from the current sex's table with no
		// separator. The int form of Random.Range excludes its upper bound, so the index stays
		// below Count.
		string characterName = m_objLastNameTable["name"][Random.Range(0, m_objLastNameTable["name"].Count)].ToString();
		if (m_n32Sex == 0)
		{
			characterName += m_objManNameTable["name"][Random.Range(0, m_objManNameTable["name"].Count)].ToString();
		}
		else
		{
			characterName += m_objWomanNameTable["name"][Random.Range(0, m_objWomanNameTable["name"].Count)].ToString();
		}

		m_objName.text = characterName;
	}

	void OnClickMan()
	{
			m_n32Sex = 0;
            maleLab.SetActive(true);
            femaleLab.SetActive(false);
			m_objIconSex.spriteName = "nichengnan";


		if (GameClient.Instance.m_strLanguage == "EN")
		{
			OnClickRandom();
		}
	}

	void OnApplicationPause(bool pause)
	{
		DebugLog.Log("OnApplicationPause = " + pause);

		// A pause returns at once, and resuming does nothing beyond the log above.
		if (pause)
		{
			return;
		}
	}
}
