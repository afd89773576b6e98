/*
 * Handles callbacks from the Arc platform login flow and drives what the game does after a login
 * or logout. On login success, onLoginSuccess copies the platform's account fields into the
 * ArcSDKAndriod singleton, calls its Init with OnLogin as the callback, and polls setSeverShow
 * every 2 seconds after a 3-second delay until the server panel exists and the SDK reports it is
 * initialized. OnLogin then reads the server reply, sets the invite and auth values, and either
 * requests user info or opens the nickname layer. onLogoutSuccess clears the stored passport,
 * user, chat and guide state and returns to the logo scene.
 */
using UnityEngine;
using System;
using LitJson;

public class ArcInterface : MonoBehaviour
{
    GameObject SelectSever;
    bool _DefalutOn;
	void Start()
	{		
		
		// Keeps this component alive across scene loads, so its methods can still be reached after
		// onLogoutSuccess switches to the logo scene.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);

	}

	public void didLogout()
	{
	}

    public void arcGameOn(string on)
    {
        
        Debug.Log("___________________________________________arcGameOn!::::::" + on);
        // _DefalutOn starts false, so a first "true" leaves it unchanged. A "false" sets it, and a
        // later "true" clears it again. Any other string changes nothing.
        if (on=="true"&&_DefalutOn)
        {
            _DefalutOn = false;
        } else if (on=="false") {
            _DefalutOn = true;
        }
    }
	/// <summary>
	/// 登出之后，游戏的逻辑处理
	/// </summary>
	public void onLogoutSuccess()
	{
        Debug.Log("dev--- ARC_");
        // With PassPort removed, LoginRegisterUI.OnLoad finds no stored passport and does not
        // start a game-server login from it.
        PlayerPrefs.DeleteKey("PassPort");
        PlayerPrefs.Save();
        UserData.Instance.Clear();       
        ChatCenter.Instance.Disconnect(); 
        ChatCenter.Instance.ClearChat();
        Singleton<GuideSystem>.Instance.Clear();
        Singleton<ArcSDKAndriod>.Instance.m_ARCEmail = string.Empty;
        Singleton<ArcSDKAndriod>.Instance.m_ARCUid = string.Empty;
        Singleton<ArcSDKAndriod>.Instance.m_ARCNickName = string.Empty;
        // Restores the server host from tempHost before the logo scene is loaded.
        GameClient.Instance.m_strHost = GameClient.Instance.tempHost;
        GameClient.Instance.LoadScene("logo");
        Debug.Log("dev--- ARC_");
	}

	void didRegister()
	{
        
        Debug.Log("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<Register");
	}

    void onLoginSuccess()
	{
        // Leftover user and guide state is cleared before the new account's fields are filled in.
        UserData.Instance.Clear();
        Singleton<GuideSystem>.Instance.Clear();
        UserData.Instance.logOut = false;
        Debug.Log("onLoginSuccess");
        Debug.Log("ARC_CurrentUserType" + ArcPlatform.currentUserType());
        Singleton<ArcSDKAndriod>.Instance.m_ARCEmail = ArcPlatform.gameUserEmail();
        Singleton<ArcSDKAndriod>.Instance.m_ARCNickName = ArcPlatform.gameUserName();
        Singleton<ArcSDKAndriod>.Instance.m_ARCUid = ArcPlatform.gameUid();
        Singleton<ArcSDKAndriod>.Instance.m_ARCToken = ArcPlatform.gameToken();
        Singleton<ArcSDKAndriod>.Instance.m_ARCType = ArcPlatform.currentUserType();

        Singleton<ArcSDKAndriod>.Instance.m_AdversitingID = ArcPlatform.GetAdversitingID();

        GameClient.Instance.m_LoginType = GameClient.LoginType.Login_Arc;
        Debug.Log("<><><><><><<<><><><><><><><>login::" + Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
        Debug.Log("ACR Loginng...................");

        // The account fields are assigned first, so they are already set when Init is called with
        // OnLogin as its callback.
        Singleton<ArcSDKAndriod>.Instance.Init(OnLogin);

		
       
        // The first call comes after 3 seconds and then one every 2 seconds. setSeverShow stops
        // the repeat itself once the panel is found and ArcSDKAndriod.isInit is true.
        InvokeRepeating("setSeverShow", 3, 2);
	}

	void didLogin()
	{
		
	}
    void setSeverShow()
	{
        SelectSever= GameObject.Find("PW/OpenAcrSeverPanel");
        if (SelectSever != null)
        {
            Debug.Log("select Server____________");
            if (ArcSDKAndriod.isInit)
            {
                Debug.Log("PW LOGIN______________________");
                // CancelInvoke with no argument cancels every pending Invoke on this component,
                // not only setSeverShow.
                CancelInvoke();
				UISystem.Instance.OnLoadOK(this.gameObject);
                if (ArcSDKAndriod.IsNewPlayer)
            {
                    Debug.Log("PW 11 LOGIN______________________");
                    AdXTracking.SendAdXEvent("ArcUID", null, Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
					UISystem.Instance.OnLoadOK(this.gameObject);
                    SelectSever.transform.localPosition = new Vector3(0, 0, -50);
            }
        }
    }
    }
	private void OnLogin(Response ret)
	{
		// On failure the loading state is closed and the method returns. The bool from ShowBox is
		// not used here.
		if (!ret.Success)
		{
			UISystem.Instance.OnLoadOK(this.gameObject);
			ShowBox();
			return;
		}
       
        if (ret.Data.Contains("invite"))
        {
             // The explicit LitJson cast throws if invite is not a boolean JSON value.
             if((bool)(ret.Data["invite"]))
                {
                    GameClient.Instance.m_ifInvite = true;
                }
                else
                {
                    GameClient.Instance.m_ifInvite = false;
                }
            
        }

        if (ret.Data.Contains("AuthType"))
        {
            // int.Parse and Convert.ToInt64 throw on non-numeric text, which ends this callback
            // early.
            Common.AuthType = int.Parse(ret.Data["AuthType"].ToString());
        }
        if (ret.Data.Contains("AuthSerial"))
            Common.AuthSerial = Convert.ToInt64(ret.Data["AuthSerial"].ToString());
        Debug.Log("_______________+++++++++Onlogin22222"+ret.ToJson());
		// isSetNick is read without a Contains check, so the LitJson indexer throws if it is
		// absent. A value of 0 leads to the user-info request, and any other number opens
		// SetNickUI.
		if (int.Parse(ret.Data["isSetNick"].ToString()) == 0)
		{
			HttpClient.Instance.Request("user.php?do=GetUserinfo", null, OnCheckVersion);
		}
		else
		{
			UISystem.Instance.OnLoadOK(this.gameObject);
			UISystem.Instance.CreateLayer("LoginRegister/SetNickUI");
		}

	}


	//非新用户 检查更新 获取用户信息
	void OnCheckVersion(Response ret)
	{
		if (ret.Success)
		{
            // The cached user info is set to null before the data requests are issued and the
            // update layer is created.
            UserData.Instance.m_pobjUserInfo = null;
            UserData.Instance.RequestUserInfo();
            UserData.Instance.RequestThieves();
            UserData.Instance.RequestLegion();
            UserData.Instance.RequestUserCardGroup();
            UserData.Instance.RequestUserCards();
            UserData.Instance.RequestUserRunes();
            UISystem.Instance.CreateLayer("Update/UpdateUI");

		}
		else
		{
			UISystem.Instance.OnLoadOK(this.gameObject);
			ShowBox();
		}
	} 
    

	void inviteResult(string userInfo)
	{
		Debug.Log("inviteResult: " + userInfo);
		UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
		{
			Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
			msgbox.Init("Sharesend", "dialog_sclose");
		});
	}
	/// <summary>
	/// Returns true only while the loginedGame key has never been saved. SetNickInterface saves
	/// that key after a nickname is accepted.
	/// </summary>
	bool ShowBox()
	{
        if (!PlayerPrefs.HasKey("loginedGame"))
        {
			return true;
        }
        return false;
	}

	void onCancelLogin()
	{
		Debug.Log("dev---onCancelLogin");
		UISystem.Instance.OnLoadOK(this.gameObject);
		UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
		{
			Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
			msgBox.OnLoad(true);
            msgBox.Init("app_back");

			msgBox.SetCallback(delegate(int ret)
			{
				Debug.Log("dev---123" + ret);
				// Button result 1 quits the app and 0 starts the platform login again. Other
				// values do nothing.
				if (ret == 1)
				{
					Application.Quit();
				}
				else if (ret == 0)
				{
					ArcPlatform.login();
				}
			});
		});
	}

}
