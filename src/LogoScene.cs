/*
 * Runs the logo scene: Start sets up the login panel and platform SDK, records first-launch
 * events, shows the start logo for two seconds on the first visit in a process, and fills in the
 * version label a second later. A tap on the background disables its collider and loads the login
 * scene.
 */
using UnityEngine;
using System;
using LitJson;

public class LogoScene : MonoBehaviour
{
	public TweenColor                    m_pobjText;
	public UITexture                     m_pobjBackground;
	private GameObject                  startLogo;
	public UILabel                      m_pobjVersion;
    public static bool islaunch=false;
    public GameObject                    otherlogo;
    private static GameObject PwloginPanel;
    public static GameObject pwlogin;
    private static GameObject ARC;
    private static GameObject IDFA;
    
    private GameObject otherSplash;
    void Awake()
    {
        GameProjectSet.SetGameProjectInit();

    }

	void Start()
	{
        Debug.Log("GameClient.Instance.m_strGameVersion===" + GameClient.Instance.m_strGameVersion);
        GameClient.IniBriteniaAD();
        // Common.EE is derived from the background's y scale truncated to an int, hashed with
        // GetMd5, keeping the hash string from index 20 on.
        Common.EE = JsonData.GetMd5(((int)m_pobjBackground.transform.localScale.y).ToString()).Substring(20);
        GameSdkSet.SetGameSdkInit();
        MixpanelControlInterface.Instance.SendEvent("101_Frame_GameLogo");
        FlurryControlInterface.flurryTrackEvent("101_Frame_GameLogo");

        //绑定ARC的预制体
        if (ARC == null)
        {
            // ARC and PwloginPanel are static, so the ARC object is created and the panel prefab
            // loaded once per process, while a fresh panel instance is made on every Start.
            ARC = Instantiate(Resources.Load("GUI/PWlogin/ARC")) as GameObject;
            ARC.name = "ARC";
        }
        if (PwloginPanel == null)
        {
            PwloginPanel = Resources.Load("GUI/PWlogin/PwLoginPanel") as GameObject;
        }
        pwlogin = Instantiate(PwloginPanel) as GameObject;
        pwlogin.transform.parent = this.transform;
        pwlogin.transform.localScale = new Vector3(1, 1, 1);
        pwlogin.transform.localPosition = new Vector3(0, 0, 0);
        // The name "PW" is what the later lookup of "PW/startLogo" relies on.
        pwlogin.name = "PW"; 
        

        Debug.Log("dev---android arc login......");
        ArcPlatform.initJNI();
        ArcPlatform.setOrientationLandScape();
        ArcPlatform.setSDKEnvironmentRelease();
        ArcPlatform.setSupportEmail("support@mail.example");
        ArcPlatform.setReceivedScene("ARC");
        // The InstallGame key persists in PlayerPrefs, so this block runs once until the
        // preferences are cleared.
        if (!PlayerPrefs.HasKey("InstallGame"))
        {
            ArcPlatform.logout();
            PlayerPrefs.SetString("InstallGame", "true");
            PlayerPrefs.Save();
            Adjust.trackEvent("Installed", null);
            AdXTracking.SendAdXEvent("Launch");
            Debug.Log("first_app_launch");
        }

        startLogo = GameObject.Find("PW/startLogo");
        // The static flag survives scene reloads: later visits destroy the logo at once instead of
        // after two seconds.
        if (islaunch)
        {
            Destroy(startLogo);
        }
        else
        {
            islaunch = true;
            Invoke("destorylogo", 2f);
        }
        Invoke("setVersion", 1.0f);

        otherSplash = GameObject.Find("otherSplash");
        if (otherSplash != null)
        {
            otherSplash.gameObject.SetActive(false);
        }
    }

    private void setOtherLogo()
    {
        otherSplash.gameObject.SetActive(false);
    }
	private void setVersion()
	{
        m_pobjVersion.text= "Version " + GameClient.Instance.m_strGameVersion;
	}

	private void destorylogo()
	{
        Destroy(startLogo);
	}

	

	private void OnFadeIn()
	{
	}
	
	private void OnClick()
	{
        MixpanelControlInterface.Instance.SendEvent("102_Button_TapScreen");
        FlurryControlInterface.flurryTrackEvent("102_Button_TapScreen");
		m_pobjBackground.collider.enabled = false;
		GameClient.Instance.LoadScene("login");
        MATPlugins.MATtrackAction("Open", 0, null);
	}
}
