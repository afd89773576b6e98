/*
 * Runs the login screen. Two seconds after Start it either reuses an existing platform session or
 * schedules the platform login dialog. With an Arc or Mobote login type, UDIDLogin repeats
 * RepeatRequest, which calls ArcSDKAndriod.Init with OnLogin until isInit is true, alongside
 * setSeverShow, which waits for the server panel. With a PassPort login type it logs in by device
 * id, stores the returned passport in PlayerPrefs and logs into the game server. OnLogin and
 * OnCheckVersion then route to the nickname layer or the update layer, and OnDestroy resets the
 * shared logout and init flags.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class LoginRegisterUI : MonoBehaviour
{
	GameObject SelectSever;
	void Start()
	{
		
		MixpanelControlInterface.Instance.SendEvent("103_Frame_Start");
		FlurryControlInterface.flurryTrackEvent("103_Frame_Start");
		StartCoroutine(startlogin());
	}

	IEnumerator startlogin() {

		yield return new WaitForSeconds(2.0f);

		login();
	}
	public static int PWtype = 2;
    public void login()
	{
		Debug.Log("___login___");

		Debug.Log("arc_login");
        // With an existing session the account fields are copied and UDIDLogin runs at once.
        // Otherwise the platform login is shown after a 2-second tick.
        if (ArcPlatform.isLogin())
        {
            Debug.Log("dev-onLoginSuccess");
            Debug.Log("dev-ARC_CurrentUserType" + ArcPlatform.currentUserType());
            Singleton<ArcSDKAndriod>.Instance.m_ARCEmail = ArcPlatform.gameUserEmail();
            Singleton<ArcSDKAndriod>.Instance.m_ARCNickName = ArcPlatform.gameUserName();
            Singleton<ArcSDKAndriod>.Instance.m_ARCUid = ArcPlatform.gameUid();
            Singleton<ArcSDKAndriod>.Instance.m_ARCToken = ArcPlatform.gameToken();
            Singleton<ArcSDKAndriod>.Instance.m_ARCType = ArcPlatform.currentUserType();
            // UDIDLogin branches on m_LoginType, so it has to be set to Login_Arc before UDIDLogin
            // is called below.
            GameClient.Instance.m_LoginType = GameClient.LoginType.Login_Arc;
            Singleton<ArcSDKAndriod>.Instance.m_AdversitingID = ArcPlatform.GetAdversitingID();
            Debug.Log("<><><><><><<<><><><><><><><>login::" + Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
            UDIDLogin();
        }
        else
        {
            GameClient.Instance.NextTick(ShowARCLogin, 2.0f);
        }
        // ShowLoading runs in both branches. The handlers below call OnLoadOK on the same object
        // when a step ends.
        UISystem.Instance.ShowLoading(this.gameObject);
	}
    void ShowARCLogin()
    {
        ArcPlatform.login();
    }

	void OnDestroy()
	{
		GameClient.Instance.is_logout = false;
		// After isInit is reset, a later login screen calls Init again through RepeatRequest
		// instead of treating the SDK as ready.
		ArcSDKAndriod.isInit = false;
	}

	// UI callback
	void OnLoad(UISystem.LoadOperation op)
	{
		// ShowBox is true while loginedGame is unsaved, so a first-time player skips the
		// stored-passport login here.
		if (ShowBox())
		{
			return;
		}
		if(PlayerPrefs.HasKey("PassPort"))
		{
			JsonData ret = JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));
			// A stored passport without a key field is deleted. Otherwise, including when parsing
			// gives null, the game-server login starts and the load operation is marked as still
			// loading. Text that is not valid JSON makes ToObject throw.
			if(ret != null && !ret.Contains("key"))
			{
				PlayerPrefs.DeleteKey("PassPort");
				PlayerPrefs.Save();
			}
			else
			{
				GameServerLogin.Login(OnLogin);
				op.bInLoading = true;
			}
		}
	}

	void OnRefresh(UISystem.LoadOperation op)
	{
		ShowBox();
	}

	void OnClickUDIDLogin()
	{
		// ShowPrivacy returns false, so this always goes on to UDIDLogin.
		if (ShowPrivacy())
		{
			return;
		}
		UDIDLogin();
		MixpanelControlInterface.Instance.SendEvent("104_Button_QuickStart");
		FlurryControlInterface.flurryTrackEvent("104_Button_QuickStart");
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
                // Cancels only the setSeverShow repeat. RepeatRequest has its own schedule and
                // cancels itself.
                CancelInvoke("setSeverShow");
                UISystem.Instance.OnLoadOK(this.gameObject);
                if (ArcSDKAndriod.IsNewPlayer)
                {
                    Debug.Log("PW 11 LOGIN______________________");
                    UISystem.Instance.OnLoadOK(this.gameObject);

                    SelectSever.transform.localPosition = new Vector3(0, 0, -50);
                }
            }
        }
    }

    void RepeatRequest()
    {
        // On each 2-second tick Init is called again until isInit becomes true. After that the
        // repeat is cancelled.
        if (ArcSDKAndriod.isInit)
        {
			
			Debug.Log("RepeatRequest............");
			CancelInvoke("RepeatRequest");	
        }
        else
        {
			Debug.Log("Init..................");
            Singleton<ArcSDKAndriod>.Instance.Init(OnLogin);
        }
		Debug.Log( "---------RepeatRequest----------");
    }

	public void UDIDLogin()
	{

		Debug.Log("UDID@!!!!!!!!!!!!!");


		
		MixpanelControlInterface.Instance.SendEvent("105_Button_Login");
		FlurryControlInterface.flurryTrackEvent("105_Button_Login");

        if (GameClient.Instance.m_LoginType == GameClient.LoginType.Login_Arc || GameClient.Instance.m_LoginType == GameClient.LoginType.Login_Mobote)
        {
            Debug.Log("ACR Loginng..|| modote Logding.................");
			// RepeatRequest runs at once and then every 2 seconds. setSeverShow starts after 3
			// seconds, also every 2 seconds.
			InvokeRepeating("RepeatRequest", 0, 2);
            InvokeRepeating("setSeverShow", 3, 2);
            
     
        }
        else if (GameClient.Instance.m_LoginType == GameClient.LoginType.Login_PassPort)
        {

			Debug.Log("UDID++++++++++++++PassPORT");
            UISystem.Instance.ShowLoading(gameObject);
			Debug.Log("udid IS:"+GameClient.Instance.UDID);
			Ifree.PassPort.LoginByUdid((Ifree.CallbackData callback) =>
			{
				
				if (callback.Success)
				{
					Debug.Log("INFO____________" + callback.data.ToJson());

                    // returnCode is compared with the JSON string "0". Any other code closes
                    // loading and shows a message keyed "passport_" plus the code, so code 12
                    // gives "passport_12".
                    if (!callback.data["returnCode"].Equals((JsonData)"0"))
                    {
                        UISystem.Instance.OnLoadOK(gameObject);
                        UISystem.ShowAlphaMsgBox("passport_" + callback.data["returnCode"].ToString());

                    }
                    else if (callback.data.Contains("returnObjs") && callback.data["returnObjs"] != null)
                    {
                        // Stores returnObjs as JSON under PassPort, the key that OnLoad later
                        // parses and checks for a key field.
                        PlayerPrefs.SetString("PassPort", callback.data["returnObjs"].ToJson());
                        PlayerPrefs.Save();
                        GameServerLogin.Login(OnLogin);
                    }
                    else
                    {
                        DebugLog.Log("New UDID incoming! Wait for 3 seconds to relogin");
                        // A code of 0 with no returnObjs calls UDIDLogin again after 3 seconds.
                        // That repeats the analytics events and the login-type check.
                        Invoke("UDIDLogin", 3f);
                    }
				}
				else
				{
                    UISystem.Instance.OnLoadOK(gameObject);
					ShowBox();
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                    {
						
                        Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                        msgbox.Init("http_io","dialog_sclose");
                    });
				}
			});
        }
	}

	/// <summary>
	/// Follows the same steps as ArcInterface.OnLogin, except that OnCheckVersion here only opens
	/// the update layer and requests no user data.
	/// </summary>
	void OnLogin(Response ret)
	{
		if (!ret.Success)
		{
            UISystem.Instance.OnLoadOK(gameObject);
			ShowBox();
			return;
		}

        if (ret.Data.Contains("invite"))
        {
            if ((bool)(ret.Data["invite"]))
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
            Common.AuthType = int.Parse(ret.Data["AuthType"].ToString());
        }
        if (ret.Data.Contains("AuthSerial"))
        {
            Common.AuthSerial = System.Convert.ToInt64(ret.Data["AuthSerial"].ToString());
        }

		// isSetNick must be present, or the indexer throws. 0 continues to GetUserinfo, and any
		// other number opens SetNickUI.
		if(int.Parse(ret.Data["isSetNick"].ToString()) == 0)
		{
			HttpClient.Instance.Request("user.php?do=GetUserinfo", null, OnCheckVersion);
		}
		else
		{
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.CreateLayer("LoginRegister/SetNickUI");
		}

	}

    void OnClickAccountLogin()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin");
    }

	void OnCheckVersion(Response ret)
	{
		if (ret.Success)
		{
            UISystem.Instance.CreateLayer("Update/UpdateUI");
		}
		else
		{
            UISystem.Instance.OnLoadOK(gameObject);
			ShowBox();
		}
	} 

	bool ShowBox()
	{
        if (!PlayerPrefs.HasKey("loginedGame"))
        {
            return true;
        }
        return false;
	}

	/// <summary>
	/// For a player without loginedGame, shows the age-policy box: agree (1) retries UDIDLogin and
	/// any other result quits. Returns true only when the box is created.
	/// </summary>
	bool ShowWP8Privacy()
	{
		if (!PlayerPrefs.HasKey("loginedGame"))
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate (GameObject layer) {
				Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                msgBox.Init("policy_age");
				msgBox.SetCallback(delegate (int ret) {
					if (ret == 1)
					{
						UDIDLogin();
					}
					else
					{
                        Application.Quit();
					}
				});
			});
			return true;
		}
		return false;
	}
    /// <summary>
    /// Same flow as ShowWP8Privacy, using the iOS box prefab and InitIosPrivte.
    /// </summary>
    bool ShowIOSPrivacy()
    {
        if (!PlayerPrefs.HasKey("loginedGame"))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBoxIOS", delegate (GameObject layer) {
                Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                msgBox.InitIosPrivte();
                msgBox.SetCallback(delegate (int ret) {
                    if (ret == 1)
                    {
                        UDIDLogin();
                    }
                    else
                    {
                        Application.Quit();
                    }
                });
            });
            return true;
        }
        return false;
    }

	bool ShowPrivacy()
	{
		return false;
	}
}
