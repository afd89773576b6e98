/*
 * Drives a menu screen that shows the user's card count, gift-code and Google Play Games buttons,
 * a new-mail badge and entries to other screens. Start shows a loading state and requests the card
 * list, and OnGetUserCardNum ends that state and fills the card label. The OnLoad and OnRefresh
 * handlers match the achievement guide and the mail badge to UserData.Instance.Info, and OnLoad
 * also sets the Google buttons from the Social local user's sign-in state. Most click handlers
 * open another layer through UISystem.CreateLayer. The Google login and logout handlers keep
 * m_googleLogin, m_googleLogout and m_lastButton in step, so one of the two login buttons is
 * visible at a time.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour
{
	public GameObject go;
	public GameObject m_labelNewEmailParent;
	public GameObject m_labelNewEmailPrefab;//新站内信
	public GameObject m_weiboPrefab;//微博
	public GameObject m_googleLogin;
	public GameObject m_googleLogout;
	public GameObject m_lastButton;
	/// <summary>
	/// Start swaps this for m_VKUrl when the client language is "RU", and OnClickSoftBlog
	/// overwrites it for "ZH_CN"; an empty value makes OnClickSoftBlog do nothing.
	/// </summary>
	public string m_WeiBoUrl = "https://social.example/game?ref=hl";//全局变量，方便修改
	public string m_ForumUrl;
	public string m_VKUrl = "https://social.example/game_ru";


	/// <summary>
	/// The one badge instance that CreateNewMailLabel makes; a null value means no badge exists,
	/// which is what the create and destroy checks test.
	/// </summary>
	private GameObject m_objLabelNewEmail;//新站内信
	public GameObject AchieveGuide;
	public UIButton m_Vip;
	public UIButton m_Help;
	public UIButton m_Report;
	public UIButton m_GiftCode;
	public UILabel m_CurrendCard;

	public static bool m_amazonMenu = false;

	/// <summary>
	/// Local positions that Start gives the Report and Vip buttons.
	/// </summary>
	static Vector3 Ver12 = new Vector3(480,-260,0);
	static Vector3 Ver11 = new Vector3(320,-260,0);

	public static string[] m_listAch = new string[]
	{
		"ACHIEVEMENT_ID_01", "ACHIEVEMENT_ID_02", "ACHIEVEMENT_ID_03", "ACHIEVEMENT_ID_04",
		"ACHIEVEMENT_ID_05", "ACHIEVEMENT_ID_06", "ACHIEVEMENT_ID_07", "ACHIEVEMENT_ID_08",
		"ACHIEVEMENT_ID_09", "ACHIEVEMENT_ID_10", "ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_12",
		"ACHIEVEMENT_ID_13", "ACHIEVEMENT_ID_14", "ACHIEVEMENT_ID_15", "ACHIEVEMENT_ID_16",
		"ACHIEVEMENT_ID_17", "ACHIEVEMENT_ID_18", "ACHIEVEMENT_ID_19", "ACHIEVEMENT_ID_20",
		"ACHIEVEMENT_ID_21", "ACHIEVEMENT_ID_22", "ACHIEVEMENT_ID_23", "ACHIEVEMENT_ID_24",
		"ACHIEVEMENT_ID_25", "ACHIEVEMENT_ID_26", "ACHIEVEMENT_ID_27", "ACHIEVEMENT_ID_28",
		"ACHIEVEMENT_ID_29", "ACHIEVEMENT_ID_30", "ACHIEVEMENT_ID_31"
	};

	/// <summary>
	/// Callback for the card request made in Start. On success it puts the number of entries in
	/// Data["Cards"] into the "CurrentCard" UI string; for example, 12 entries insert "12". On
	/// failure the label keeps whatever active state it had.
	/// </summary>
	void OnGetUserCardNum(Response ret)
	{
		// This runs before the success check, so the loading state opened in Start ends even when
		// the request fails.
		UISystem.Instance.OnLoadOK(gameObject);
		if (ret.Success)
		{
			m_CurrendCard.gameObject.SetActive(true);
			m_CurrendCard.text = Common.FillString(
				Singleton<LanguageSystem>.Instance.IDTable.GetUIString("CurrentCard"),
				ret.Data["Cards"].Count.ToString());
        }
	}

	void Start()
	{
		// The loading state opened here stays until OnGetUserCardNum calls OnLoadOK.
		UISystem.Instance.ShowLoading(gameObject);
		HttpClient.Instance.Request("card.php?do=GetUserCards", null, OnGetUserCardNum);
		if (GameClient.Instance.m_strLanguage == "RU") {
			m_WeiBoUrl = m_VKUrl;
		}
		m_Report.transform.localPosition = Ver11;
		m_Vip.transform.localPosition = Ver12;
		m_Vip.gameObject.SetActive(false);
		m_Report.gameObject.SetActive( true );
		m_Report.gameObject.SetActive( false );
        m_Vip.gameObject.SetActive(true);
        m_Vip.transform.localPosition = Ver11;
        // The gift-code button is hidden first and shown only when Info exists and showAD is 0 or
        // 2; a value such as 1 keeps it hidden. If no button is assigned, the whole step is
        // skipped.
        if(m_GiftCode != null)
        {
            m_GiftCode.gameObject.SetActive(false);
            if (UserData.Instance.Info != null)
            {
                if (UserData.Instance.Info.showAD == 0 || UserData.Instance.Info.showAD == 2)
                {
                    m_GiftCode.gameObject.SetActive(true);
                }
            }
        }

        UpdateButtonMsgAndSprite();
	}

	void OnExitGame()
	{
		UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", (layer) =>
		{
			Agree_Cancel_MsgBox msgbox = layer.GetComponent<Agree_Cancel_MsgBox>();
			msgbox.Init("exitLogin");
			msgbox.SetCallback((ret) =>
			{
				if (ret == 1)
					GameClient.Instance.Logout();
			});
		});

	}
    /// <summary>
    /// Turns m_lastButton into an achievements shortcut: its UIButtonMessage will call
    /// OnClickShowAchievementsUI, and its Background sprite shows "google". The button then stays
    /// visible only while the Social local user is signed in.
    /// </summary>
    void UpdateButtonMsgAndSprite()
    {
        m_lastButton.SetActive(true);

        UIButtonMessage btnmsg = m_lastButton.GetComponent<UIButtonMessage>();
        btnmsg.functionName = "OnClickShowAchievementsUI";

        // This needs a child named "Background" that carries a UISprite.
        UISprite spr = m_lastButton.transform.FindChild("Background").GetComponent<UISprite>();
        spr.spriteName = "google";



		if (!UnityEngine.Social.localUser.authenticated) {
			m_lastButton.SetActive(false);
		} else {
			m_lastButton.SetActive(true);
		}
    }

    void OnRetrun()
	{
		UISystem.Instance.Backward(gameObject);
	}

	/// <summary>
	/// The achievement guide shows only when Info exists and AchieveGuidStep is 1;
	/// OnClickAchievement clears that step.
	/// </summary>
	void OnLoad(UISystem.LoadOperation op)
	{
		if (UserData.Instance.Info != null && UserData.Instance.Info.AchieveGuidStep == 1)
		{
			AchieveGuide.SetActive(true);
		}
		else
		{
			AchieveGuide.SetActive(false);
		}

		// A badge is created when NewEmail is above 0 and none exists, and it is destroyed when
		// NewEmail is 0 or less. Calling this again therefore never stacks badges.
		if (UserData.Instance.Info.NewEmail > 0)
		{
			if (m_objLabelNewEmail == null)
				CreateNewMailLabel();
		}
		else
		{
			if (m_objLabelNewEmail != null)
				DestroyNewMailLabel();
		}
		m_weiboPrefab.SetActive(false);

		if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "AR")
		{
			m_weiboPrefab.SetActive(false);
		}
        
        else if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "JP")
		{
			m_weiboPrefab.SetActive(false);
			if (m_googleLogin != null) {
				m_googleLogout.SetActive(false);
				m_googleLogin.SetActive(false);
			}
		}
        else if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "ZH_CN")
        {
			m_weiboPrefab.SetActive(true);
			if (m_googleLogin != null) {
				m_googleLogout.SetActive(false);
				m_googleLogin.SetActive(false);
			}
		}

		m_weiboPrefab.SetActive(false);

		// This runs last, so the Google buttons end up set by sign-in state. A signed-out user
		// sees login and no logout or achievements shortcut; a signed-in user gets the reverse.
		if (!UnityEngine.Social.localUser.authenticated)
        {
			Debug.Log("ppp");
			m_googleLogout.SetActive(false);
			m_googleLogin.SetActive(true);
			m_lastButton.SetActive(false);
		}
		else
		{
			Debug.Log("iii");
			m_googleLogout.SetActive(true);
			m_googleLogin.SetActive(false);
			m_lastButton.SetActive(true);
		}
	}

	/// <summary>
	/// Repeats only the mail-badge step of OnLoad.
	/// </summary>
	void OnRefresh(UISystem.LoadOperation op)
	{

		if (UserData.Instance.Info.NewEmail > 0)
		{
			if (m_objLabelNewEmail == null)
				CreateNewMailLabel();
		}
		else
		{
			if (m_objLabelNewEmail != null)
				DestroyNewMailLabel();
		}
	}

	/// <summary>
	/// The early return keeps a single badge. Position (-10,-10,-2) and unit scale are set after
	/// parenting, so they are relative to m_labelNewEmailParent.
	/// </summary>
	void CreateNewMailLabel()
	{
		if (m_objLabelNewEmail != null)
			return;
		
		m_objLabelNewEmail = (GameObject)Object.Instantiate(m_labelNewEmailPrefab);
		m_objLabelNewEmail.transform.parent = m_labelNewEmailParent.transform;
		m_objLabelNewEmail.transform.localPosition = new Vector3(-10, -10, -2);
		m_objLabelNewEmail.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The field is not cleared here. The later null checks depend on Unity's overloaded equality,
	/// which reports an object as null once it has been destroyed.
	/// </summary>
	void DestroyNewMailLabel()
	{
		if (m_objLabelNewEmail != null)
		{
			Object.Destroy(m_objLabelNewEmail);
		}
	}

	void OnClickMenuCards()
	{
		UISystem.Instance.CreateLayer("Menu_Cards/Menu_Cards");
	}

	void OnClickMenuRune()
    {
        UISystem.Instance.CreateLayer("Menu_Runes/Menu_Runes");
    }

    void OnClickUpdateRecord()
    {
		UISystem.Instance.CreateLayer("Menu_UpdateRecord/Menu_UpdateRecord");
    }

	void OnClickHelp()
	{
		HelpSupport.ShowFAQs();
	}

	/// <summary>
	/// The first visit moves AchieveGuidStep from 1 to 0 and hides the guide, so the next OnLoad
	/// does not show it again.
	/// </summary>
	void OnClickAchievement()
	{
		if (UserData.Instance.Info.AchieveGuidStep == 1)
		{
			UserData.Instance.Info.AchieveGuidStep = 0;
			AchieveGuide.SetActive(false);
		}
		UISystem.Instance.CreateLayer("Menu_Achievement/Menu_Achievement");
	}

	void OnClickSetting()
	{
		UISystem.Instance.CreateLayer("Menu_Set/Menu_Set");
	}

	/// <summary>
	/// This and OnClickReport open the same Menu_Mail layer; they differ only in the ShowReport
	/// value stored just before.
	/// </summary>
	void OnClickEmail()
	{
		UserData.Instance.ShowReport = false;
		UISystem.Instance.CreateLayer("Menu_Mail/Menu_Mail");
	}

	void OnClickThieveList()
	{
		UISystem.Instance.CreateLayer("ThieveWar/ThieveList");
	}

	void OnClickFightRecords()
	{
		UISystem.Instance.CreateLayer("Menu_FightRecords/Menu_FightRecords");
	}

	void OnClickReport()
	{
		UserData.Instance.ShowReport = true;
		UISystem.Instance.CreateLayer("Menu_Mail/Menu_Mail");
	}
	void OnClickVIP()
	{
		// This is set before the recharge layer is created, so the flag is already in place when
		// that layer opens.
		UserData.Instance.ShowVipDetailInRecharge = 1;
		UISystem.Instance.CreateLayer("Store/NewRecharge" );
	}

	void OnClickGiftCode()
	{
		UISystem.Instance.CreateLayer("Menu_GiftCard/Menu_GiftCard");
	}
	void OnClickForum()
	{
	}

    /// <summary>
    /// Nothing happens when the user is not signed in.
    /// </summary>
    void OnClickShowAchievementsUI()
    {
        
		if (UnityEngine.Social.localUser.authenticated)
        {
			
			UnityEngine.Social.ShowAchievementsUI();
        }

    }

    /// <summary>
    /// PlayGamesPlatform is activated as Social.Active before sign-in is tried, and nothing more is
    /// done if the user is already signed in. On success the callback swaps the login and logout
    /// buttons, shows the shortcut and requests achievements through EditCardModel; on failure the
    /// UI stays unchanged.
    /// </summary>
    void OnClickGoogleLogin()
    {
		GooglePlayGames.PlayGamesPlatform.Activate();
        if (!UnityEngine.Social.localUser.authenticated)
        {
            System.Action<bool> success = (bool b) =>
            {
                if (b)
                {
                    Debug.Log("Google login success!!");

                    m_googleLogin.SetActive(false);
                    m_googleLogout.SetActive(true);
                    m_lastButton.SetActive(true);

                    EditCardModel.Instance.GetUserAchievement();
                }
            };

            UnityEngine.Social.localUser.Authenticate(success);
        }
    }

    /// <summary>
    /// The cast needs Social.Active to be a PlayGamesPlatform, which OnClickGoogleLogin sets by
    /// calling Activate. After sign-out the buttons return to the signed-out layout.
    /// </summary>
    void OnClickGoogleLogOut()
    {
        if (UnityEngine.Social.localUser.authenticated)
        {
			((GooglePlayGames.PlayGamesPlatform)UnityEngine.Social.Active).SignOut();

            m_googleLogin.SetActive(true);
            m_googleLogout.SetActive(false);
            m_lastButton.SetActive(false);
        }
    }

	void Update(){
	}

    /// <summary>
    /// For "ZH_CN" the field itself is replaced, so the new URL persists. The layer callback passes
    /// that URL to WebViewBar and places the layer at z -1 with unit scale.
    /// </summary>
    void OnClickSoftBlog()
    {
        if(string.IsNullOrEmpty(m_WeiBoUrl))
        {
            return;
        }
        
        if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "ZH_CN")
        {
            m_WeiBoUrl = "http://social.example/game_cn";
        }
        
        UISystem.Instance.CreateLayer("Activity/WebViewBar", (layer) =>
        {
            
            layer.GetComponent<WebViewBar>().Enter(m_WeiBoUrl);
            
            layer.transform.localPosition = new Vector3(0, 0, -1);
            layer.transform.localScale = Vector3.one;
        }); 
        
    }

}
