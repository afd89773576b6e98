/*
 * Acts as the persistent client root: it holds server addresses, game identity strings and update
 * settings, and in Start it boots the other subsystems in turn (audio, language, help-support and
 * SDK components, the achievements platform, passport login, HTTP handlers, UI and HTML rendering,
 * and in-app billing through the Android activity). Every HTTP response passes through
 * MessageFilter, which shows failures, reports earned achievements and compares the server's patch
 * version with the saved one to open the update UI. ErrorHandler and ErrorHandler2 share one flag,
 * so only one network error box is open at a time. Scene changes go through LoadScene so UISystem
 * gets its pre- and post-change calls, and Update drives the UI and periodic asset unloading.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using LitJson;
using Ifree;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameClient : MonoBehaviour
{
    /// <summary>
    /// Of these values, only Login_PassPort is tested here (in IsBangEmail and Logout); Start
    /// always sets Login_Arc.
    /// </summary>
    public enum LoginType
    {
        Login_PassPort = 0,
        Login_Master = 1,
        Login_Arc = 2,
        Login_Mobote = 3,
    }

    /// <summary>
    /// Read through the FullClient and DynamicUpgrading properties.
    /// </summary>
    public enum UpgradeType
    {
        FullClient = 0,
        StaticUpgrading = 1,
        DynamicUpgrading = 2,
    }

    public string m_strPassPortLoginURL = "http://im.passport.example/pp/";//Arc服务器
    public string m_strPassPortPayURL = "http://pp.passport.example/pp/pay.do";//ARC BB
    public string m_strPleasureGroundURL = "http://lucky.playground.example/";
    public string m_strGameName = "SGZJ-BLACKBERRY-ENG"; 
    public string m_strOrigin = "BLACKBERRY";
    public string m_strLocale = "EN";
    public string m_strLanguage = "EN";
    public string m_strClientType = "EN";
    public string m_strReleaseChannel = "EN";
    public string m_strIsBangEmail = "false";
    public string m_strGameVersion = "1.6.0";   //版本
    /// <summary>
    /// Filled from the clock when the component object is constructed; Param URL-escapes it because
    /// it contains a space.
    /// </summary>
    public string m_strBuildTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
    public string m_strSupportEmail = "support@studio.example";
    public string m_strHost = "http://t1.gameserver.example/";
    /// <summary>
    /// The address onLogoutSuccess copies back into m_strHost; Start sets both to the same value.
    /// </summary>
    public string tempHost = "http://t1.gameserver.example/";

    //控制更新UI
    public bool m_ifUpdata = true;
    public string cdnUrl = string.Empty;

    public int m_n32MapStageNum = 20;

    /// <summary>
    /// Minimum number of real-time seconds between the asset unloads that GC() performs.
    /// </summary>
    public float m_fGCInterval = 30.0f;

    public string m_strTestUDID = "00:37:6D:FC:FD:19";
    public UpgradeType m_eUpgradeType = UpgradeType.DynamicUpgrading;
    public string m_strTestUserName = string.Empty;
    public string m_strTestPassword = "<test-password>";
    /// <summary>
    /// When set, UDID returns m_strTestUDID instead of the device identifier.
    /// </summary>
    public bool m_bUseFakeUDID;
    public bool m_bQuitIfUpdateFailed;
    public bool m_bEditorUsePatch = true;
    public bool m_bEditorLoadLocalPackages = true;
    public bool m_bEditorForcePlesureGround;
    public bool m_bConnectTcp;
    public bool m_bGuideStepSimulate;

    private GameObject m_hwSDK = null;
    private GameObject m_amazonSDK = null;
    private GameObject m_amazonAch = null;

    private GameObject m_helpShift = null;
	private GameObject m_hockeySDK = null;
    private GameObject m_kamcordSDK = null;

	//谷歌相关

	private AndroidJavaClass jc;
	private AndroidJavaObject jo;

    public bool IsGetUDID = false;
    public LoginType m_LoginType;
	public System.Collections.Generic.Dictionary<string, string> kontagentDic =
		new System.Collections.Generic.Dictionary<string, string>();

    protected HttpClient.OnResponse m_pfunLoginCallback;
    /// <summary>
    /// The server's patch version, loaded from PlayerPrefs in Start and then updated from each
    /// response's Version in MessageFilter; -1 means nothing was saved.
    /// </summary>
    protected int m_n32HttpVersion;
    /// <summary>
    /// The patch version installed locally. HasNewVersion compares it with m_n32HttpVersion, and
    /// UppdatePatchVersion copies the server value into it.
    /// </summary>
    protected int m_n32LocalHttpVersion;

    // 单例
    private static GameClient _instance = null;

    /// <summary>
    /// Lazy singleton with the same pattern as AudioSystem: it reuses a scene instance or creates
    /// one and keeps it across scene loads.
    /// </summary>
    public static GameClient Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameClient)) as GameClient;
                if (_instance == null)
                {
                    GameObject objTmp = new GameObject();
                    _instance = objTmp.AddComponent<GameClient>();
                }

                _instance.gameObject.name = "GameClient";
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    public string Param
    {
        get
        {
            // Builds a query-string fragment that starts with '&' for appending to request URLs.
            // It carries origin, locale, version, a checksum from JsonData.Md5Sum and
            // Common.AuthSerial; only the build time is URL-escaped.
            return "&phpp=" + m_strOrigin + "&phpl=" + m_strLocale + "&pvc=" + m_strGameVersion + "&phpk=" + JsonData.Md5Sum()
                + "&phps=" + Common.AuthSerial + "&pvb=" + WWW.EscapeURL(m_strBuildTime);
        }
    }

    public string UDID
    {
        get
        {
            if (m_bUseFakeUDID)
            {
                return m_strTestUDID;
            }
            else
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }
    }

    public bool FullClient
    {
        get
        {
            return m_eUpgradeType == UpgradeType.FullClient;
        }
    }

    public bool DynamicUpgrading
    {
        get
        {
            return m_eUpgradeType == UpgradeType.DynamicUpgrading;
        }
    }

    public bool QuitIfUpdateFailed
    {
        get
        {
            return m_bQuitIfUpdateFailed;
        }
    }

    public bool EditorNotUsePatch
    {
        get
        {
            // True only when running in the editor with m_bEditorUsePatch switched off.
            return Application.isEditor && !m_bEditorUsePatch;
        }
    }

    public int HttpVersion
    {
        get
        {
            return m_n32HttpVersion;
        }
    }

    public int LocalHttpVersion
    {
        get
        {
            return m_n32LocalHttpVersion;
        }
    }

    public bool HasNewVersion
    {
        get 
        {
            // Any difference counts, including a server version lower than the local one. For
            // example, local 3 and server 5 gives true; after clearVersion, local 0 makes any
            // nonzero server version count as new.
            return m_n32HttpVersion != m_n32LocalHttpVersion;
        }
    }

    /// <summary>
    /// Starts at 0, so the first asset unload happens once more than m_fGCInterval seconds have
    /// passed since startup.
    /// </summary>
    protected float m_fLastGCTime;

    // Lifecycle functions

    void Awake()
    {
        // Keeps only the instance that Instance returns; any duplicate placed in a later scene
        // destroys itself here.
        if (Instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        JsonData objXml = null;

        if (objXml == null)
        {
            return;
        }

        if (objXml.Contains("Passport"))
        {
            m_strPassPortLoginURL = objXml["Passport"].ToString();
        }

        if (objXml.Contains("PassportPay"))
        {
            m_strPassPortPayURL = objXml["PassportPay"].ToString();
        }

        if (objXml.Contains("GameName"))
        {
            m_strGameName = objXml["GameName"].ToString();
        }

        if (objXml.Contains("Origin"))
        {
            m_strOrigin = objXml["Origin"].ToString();
        }

        if (objXml.Contains("Locale"))
        {
            m_strLocale = objXml["Locale"].ToString();
        }

        if (objXml.Contains("Language"))
        {
            m_strLanguage = objXml["Language"].ToString();
        }

        if (objXml.Contains("PlayGroundUrl"))
        {
            m_strPleasureGroundURL = objXml["PlayGroundUrl"].ToString();
        }
    }
    public string IsBangEmail
    {
        get
        {
            // Returns the saved "BangEmail" string only for passport logins; any other login type,
            // or a missing key, gives "false".
            if (m_LoginType == LoginType.Login_PassPort)
            {
                if (PlayerPrefs.HasKey("BangEmail"))
                {
                    return PlayerPrefs.GetString("BangEmail").ToString();
                }
                else {
                    return "false";
                }
            }
            else
            {
                return "false";
            }
        }

        set
        {
            m_strIsBangEmail = value;
        }
    }

    /// <summary>
    /// Setting the local version to 0 makes HasNewVersion true for any nonzero server version, so
    /// the next versioned response opens the update UI if m_bUpdating is false.
    /// </summary>
    public void clearVersion()
    {
        m_n32LocalHttpVersion = 0;
    }
    void Start()
    {
        // These fixed values replace whatever the inspector or field initialisers set, and the
        // login type is forced to Login_Arc.
        m_strHost= "http://master.studio.example/";
        tempHost = "http://master.studio.example/";
        m_strPassPortLoginURL = "http://im.passport.example/pp/";//Arc服务器
        m_strPassPortPayURL = "http://pp.passport.example/pp/pay.do";//ARC BB
        m_LoginType = LoginType.Login_Arc;
        // fps
        Application.targetFrameRate = 50;
        //GameProject
        GameProjectSet.SetGameProjectInit();
        GameSdkSet.SetGameSdkInit();
        // Always do not screen sleep
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        
        // Audio System
        AudioSystem.Instance.Init();

        //语言配置
        Singleton<LanguageSystem>.Instance.Init();

        //helpShift  
        if (m_helpShift == null)
        {
            m_helpShift = new GameObject();
            m_helpShift.name = "HelpShift";
            m_helpShift.AddComponent<HelpSupport>();
            HelpSupport.Init(m_helpShift.name);
        }

        if (m_hockeySDK == null) {
            m_hockeySDK = new GameObject();
            m_hockeySDK.name = "hockeySDK";
            m_hockeySDK.AddComponent<HockeyAppAndroid>();
        }
        

        //google
        PlayGamesPlatform.Activate();

        // 护照登录界面
        UserPassportData.Init();

        //patch http版本号
        m_n32HttpVersion = -1;
        // Both start at -1 so HasNewVersion is false until a saved value or a server response sets
        // them.
        m_n32LocalHttpVersion = -1;
        if (PlayerPrefs.HasKey(Common.PatchVersion))
        {
            m_n32HttpVersion = PlayerPrefs.GetInt(Common.PatchVersion);
            m_n32LocalHttpVersion = m_n32HttpVersion;
        }

        // Http Error Handler
        HttpClient.Instance.SetErrorHandler(ErrorHandler);
        HttpClient.Instance.SetErrorHandler2(ErrorHandler2);
        HttpClient.Instance.SetFilter(MessageFilter);

        // UI System
        if (UISystem.Instance == null)
        {
            DebugLog.LogError("UISystem Init Error");
        }

        // init html engine
        HTMLEngine.HtEngine.RegisterLogger(new HTMLEngine.Unity3D.Unity3DLogger());
        HTMLEngine.HtEngine.LogLevel = HTMLEngine.HtLogLevel.Error;
        HTMLEngine.HtEngine.RegisterDevice(new HTMLEngine.NGUI.NGUIDevice());
        HTMLEngine.HtEngine.DefaultFontFace = "Font_msyh_chs";
        HTMLEngine.HtEngine.DefaultFontSize = 31;

        // If no identifier is available yet, GetUDID polls every 2 seconds until it gets one;
        // otherwise the passport is set up at once. Either way, IsGetUDID marks that the passport
        // has been initialised.
        if (UDID == null) {
            DebugLog.Log("UDID " + UDID);
            InvokeRepeating("GetUDID", 0.0f, 2.0f);
        } else {
            Debug.Log("XXXXXXXXXXXXXX" + UDID);
            PassPort.Init(m_strPassPortLoginURL, UDID, m_strClientType, m_strReleaseChannel, m_strGameName, m_strLocale, m_strOrigin);
            IsGetUDID = true;
        }
        // Calls the current Android activity to start billing; any exception, such as the Java
        // side being absent outside Android, is caught and only logged, leaving jo possibly null.
        try
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("V3Billing_Init", new object[] { "<google-play-license-key>" });
        }
        catch (Exception e)
        {
            Debug.Log("No Google Server");
        }
    }

    void GetUDID()
    {
        Debug.Log("Get UDID_________________123" + UDID);
        if (UDID != null)
        {
            // CancelInvoke with no arguments stops every pending Invoke on this behaviour, not
            // only the GetUDID polling.
            CancelInvoke();
            PassPort.Init(m_strPassPortLoginURL, UDID, m_strClientType, m_strReleaseChannel, m_strGameName, m_strLocale, m_strOrigin);
            IsGetUDID = true;
            Debug.Log("123");
        }
        else {
            Debug.Log(UDID);
        }
    }

    public static void IniBriteniaAD()
    {

    }

    /// <summary>
    /// Called once an update finishes: clearing m_bUpdating lets MessageFilter react to later
    /// version changes, and the server version is saved as the new local version.
    /// </summary>
    public void UppdatePatchVersion()
    {
        m_bUpdating = false;
        m_n32LocalHttpVersion = m_n32HttpVersion;
        PlayerPrefs.SetInt(Common.PatchVersion, m_n32HttpVersion);
        PlayerPrefs.Save();
    }

    public void GC()
    {
        GC(false);
    }

    public void GC(bool bForce)
    {
        // Unloads unused assets at most once per interval unless forced; forcing also runs a full
        // managed collection. Example with an interval of 30 and the last unload at 100: at 125
        // nothing happens, and at 131 assets are unloaded and the timer resets to 131.
        if (Time.realtimeSinceStartup - m_fLastGCTime > m_fGCInterval || bForce)
        {
            m_fLastGCTime = Time.realtimeSinceStartup;
            Resources.UnloadUnusedAssets();
        }

        if (bForce)
        {
            System.GC.Collect();
        }
    }

    void Update()
    {
        UISystem.Instance.OnUpdate();
        // Called every frame; without a force it is only a time comparison until the interval has
        // passed.
        GC();
    }

    // Before change the scene
    void PreChangeScene()
    {
        UISystem.Instance.OnPreChangeScene();
    }

    // After change the scene
    private void PostChangeScene()
    {
        UISystem.Instance.OnPostChangeScene();
    }

    // Callback when scene was loaded
    void OnLevelWasLoaded(int level)
    {
        // Runs after any scene load, including ones not started through LoadScene, so the
        // post-change call can arrive without a matching pre-change call.
        PostChangeScene();
    }

    public bool m_ifInvite = false;
    
    public bool is_logout = false;

    public void LoadScene(string sceneName)
    {
        // A second request while UISystem reports a change in progress is dropped with a warning.
        // Otherwise the pre-change call runs first and the async load ends in OnLevelWasLoaded.
        if (UISystem.Instance.InChanging)
        {
            DebugLog.LogWarning("Don't load scene when another load operation in progress!");
            return;
        }

        PreChangeScene();

        Application.LoadLevelAsync(sceneName);
    }

    protected static IEnumerator DelayCall(Callback cb, float delay)
    {
        // A delay of exactly 0 waits one frame. Any other value waits that many seconds of scaled
        // game time before invoking the callback.
        if (delay == 0)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(delay);
        }

        cb();
    }

    protected static IEnumerator DelayCall(CallbackInt cb, int ret, float delay)
    {
        if (delay == 0)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(delay);
        }

        cb(ret);
    }

    /// <summary>
    /// Null callbacks are ignored. The coroutine runs on this persistent object, so it is not
    /// stopped by scene changes.
    /// </summary>
    public void NextTick(CallbackInt func, int ret, float delay)
    {
        if (func != null)
        {
            StartCoroutine(DelayCall(func, ret, delay));
        }
    }

    public void NextTick(Callback func)
    {
        NextTick(func, 0.0f);
    }

    public void NextTick(Callback func, float delay)
    {
        if (func != null)
        {
            StartCoroutine(DelayCall(func, delay));
        }
    }

    /// <summary>
    /// Starts true, so MessageFilter does not open the update UI until UppdatePatchVersion clears
    /// it; Logout sets it back to true.
    /// </summary>
    protected bool m_bUpdating = true;
    /// <summary>
    /// Clears the ARC account name and email, restores the host saved in tempHost, and returns to
    /// the "logo" scene through LoadScene.
    /// </summary>
    public void onLogoutSuccess() {
        Singleton<ArcSDKAndriod>.Instance.m_ARCEmail = string.Empty;
        Singleton<ArcSDKAndriod>.Instance.m_ARCNickName = string.Empty;
        Instance.m_strHost = tempHost;
        Instance.LoadScene("logo");
    }

    public bool isLogout = false;
    public void Logout()
    {
        m_bUpdating = true;
        // The "BangEmail" key is removed only for passport logins, while "PassPort" is deleted for
        // every login type.
        if (m_LoginType == LoginType.Login_PassPort)
        {
            PlayerPrefs.DeleteKey("PassPort");
            PlayerPrefs.DeleteKey("BangEmail");
            PlayerPrefs.Save();
        }
        PlayerPrefs.DeleteKey("PassPort");
        Instance.isLogout = true;
        UserData.Instance.Clear();

        ChatCenter.Instance.Disconnect();
        ChatCenter.Instance.ClearChat();

        Singleton<GuideSystem>.Instance.Clear();

        UserData.Instance.ShowMuchCardInfo = false;

        Debug.Log("alex---arc-logout----ssss");
        ArcPlatform.logout();
        Debug.Log("alex---arc-logout----ssss-f");

		// Billing is shut down only when the activity object was obtained in Start.
		if (jo != null)
		{
			jo.Call("V3Billing_Destroy", new object[] { string.Empty });
		}
    }

    #region HttpClient回调
    /// <summary>
    /// Shared by ErrorHandler and ErrorHandler2; it is set when a box opens and cleared only when
    /// that box's callback runs, so further errors are dropped while a box is showing.
    /// </summary>
    bool m_bHasErrorBox = false;
    void ErrorHandler(Response ret)
    {
        if (m_bHasErrorBox)
        {
            return;
        }

        m_bHasErrorBox = true;

        // Shows the generic network-failure text key "http_io" with a close button.
        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
        {
            Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();

            msgBox.Init("http_io", "dialog_sclose");

            msgBox.SetCallback(delegate(int ret2)
            {
                m_bHasErrorBox = false;
            });
        });
    }

    /// <summary>
    /// Successful results are ignored. Network failures show the same box as ErrorHandler, and
    /// other failures use a text key built from the code, e.g. code 10005 gives "arcade_10005".
    /// </summary>
    void ErrorHandler2(Response2 ret)
    {
        if (ret.Success)
        {
            return;
        }

        if (m_bHasErrorBox)
        {
            return;
        }

        m_bHasErrorBox = true;

        if (ret.NetError)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();

                msgBox.Init("http_io", "dialog_sclose");

                msgBox.SetCallback(delegate(int ret2)
                {
                    m_bHasErrorBox = false;
                });
            });
        }
        else
        {
			// Error 10006 gets no box, so the flag is cleared again before returning.
			if (ret.Ret == 10006)
            {
                m_bHasErrorBox = false;
                return;
            }

			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
			{
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();

				msgBox.Init("arcade_" + ret.Ret, "dialog_sclose");

                msgBox.SetCallback(delegate(int ret2)
                {
                    m_bHasErrorBox = false;
                });
			});
        }
    }

    void MessageFilter(Response ret)
    {
        // Failures show the server's own message; this box neither checks nor sets m_bHasErrorBox
        // and has no callback, so several can be open at once.
        if(!ret.Success)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
            {
                    Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                    msgBox.Init(string.Empty, "dialog_sclose");
                    msgBox.setInfoText(ret.ErrorMessage);
            });

            return;
        }

		// Each earned achievement shows a notice. Its AchievementId is treated as a 1-based index
		// into GameMenu.m_listAch, so id 3 reports m_listAch[2] at 100% progress; ids above the
		// list length are skipped, and nothing is reported unless the local user is signed in.
		if (ret.Achievements != null && ret.Achievements.Count > 0) {
			DebugLog.Log(ret.Achievements.ToJson ());
			for(int i=0;i<ret.Achievements.Count;i++){
				NoticeUI.Create("恭喜您，获得成就:$0", new string[] { ret.Achievements[i]["Name"].ToString () });


                string achievementId = ret.Achievements[i]["AchievementId"].ToString();

                Debug.Log(achievementId + "==========================");
                if (int.Parse(achievementId) <= GameMenu.m_listAch.Length)
                {
                    if (!Social.localUser.authenticated)
                    {
                        Debug.Log("909090");
                    }
                    else
                    {
                        Social.ReportProgress(GameMenu.m_listAch[int.Parse(achievementId) - 1], 100.0f, (bool success) =>
                        {
                            if (success)
                            {
                                Debug.Log("Revealing/Unlocking an Achievement");
                            }
                            else
                            {
                                Debug.Log("Achievement is not Unlock!!!!!!!!!!!!!!!!!");
                            }
                        });
                    }

                }
			}
		}
		if (ret.Version != null)
		{
			// The server version is recorded on every response that carries one. The update UI
			// opens once, since m_bUpdating stays true until UppdatePatchVersion runs, and the
			// response is flagged and battle state cleared.
			m_n32HttpVersion = int.Parse(ret.Version["http"].ToString());
			if (!m_bUpdating && HasNewVersion)
			{
			    m_bUpdating = true;
                UserData.Instance.InBattle = false;
                ret.HasNewVersion = true;
                UISystem.Instance.CreateLayer("Update/UpdateUI", null);
			}
		}
    }
    

    #endregion
}
