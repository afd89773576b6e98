/*
 * Drives the game's main screen after login. OnLoad records the login, fills a few Common values,
 * starts background music and fires the startup requests. It then holds the loading screen open
 * until CheckRet has counted one response from each of nine handlers. When that count reaches
 * zero, CheckRet releases loading, starts the guide and raises m_bActivity. Update consumes that
 * flag once user info exists and opens either the seven-day welfare screen or the activity screen.
 * The remaining handlers open feature layers, most gated by player level, while timed Invoke loops
 * refresh user info, the achievement hint and guide events.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms.Impl;
using System;
using LitJson;

using System.Security.Cryptography;
using System.Text;



public class MainInterface : MonoBehaviour
{
    /// <summary>
    /// Responses still awaited before the main screen counts as loaded. AfterLogin sets it to 9,
    /// one per handler below that calls CheckRet, and CheckRet decrements it.
    /// </summary>
    private int m_n32RequestCount = 0;
    /// <summary>
    /// Static, so it outlives this component. It is set when a LoginWelfare entry has Get equal to
    /// "1" and cleared once the seven-day layer is created.
    /// </summary>
    private static bool m_isSevenPlane = false;

    public GameObject m_objUserSignAwardInterfacePrefab;
    public UITexture m_pobjBackground;
    public ChatUI chat; //新手指导的时候，需要将聊天关闭
    public GameObject AchieveGuide;
    public GameObject ArcIcon;

    private JsonData m_JsActivitys; // 活动数据
    private System.DateTime m_ServerTime;
    /// <summary>
    /// One-shot flag raised when loading completes. Update clears it on the first frame that user
    /// info exists and opens a single popup.
    /// </summary>
    private bool m_bActivity;

    /// <summary>
    /// Set when the request countdown finishes, so later responses no longer decrement the count or
    /// repeat load completion.
    /// </summary>
    private bool m_bStart = false;

    public GameObject _activenessButtonEff;     // 活跃值按钮特效
    public GameObject ActivenessBtn;            // 活跃值跳转按钮
    public GameObject m_sevenForEffect;         // 七日登入活动特效
    public GameObject m_sevenForTexture;        // 七日登入活动贴图

    public UISprite m_cashBg;
    // 游戏状态
    public bool EnterEvent;

    private void OnLoad(UISystem.LoadOperation op)
    {
        // Marks that the game has been entered; Save writes the preference immediately instead of
        // waiting for quit.
        PlayerPrefs.SetString("loginedGame", "true");
        PlayerPrefs.Save();

        Matrix4x4 tmMatrix = Camera.main.transform.worldToLocalMatrix;
        // Common.AA, CC and FF each keep the tail of an MD5 digest, taken from offsets 25, 23 and
        // 20. Their inputs are a main camera matrix element, card 11's master packet value and the
        // activeness button's x position truncated to an int. DD is read from the language table.
        Common.AA = LitJson.JsonData.GetMd5(tmMatrix.m00.ToString()).Substring(25);

        Debug.Log("CardDataBase.Instance.GetCardF.m_n32MasterPacket===="+Singleton<CardDataBase>.Instance.GetCardForID("11").m_n32MasterPacket);
        Common.CC = LitJson.JsonData.GetMd5(Singleton<CardDataBase>.Instance.GetCardForID("11").m_n32MasterPacket).Substring(23);
        Common.FF = LitJson.JsonData.GetMd5(((int)ActivenessBtn.transform.localPosition.x).ToString()).Substring(20);
        Common.DD = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("keytest");
        if (m_cashBg != null)
            m_cashBg.gameObject.SetActive(false);
        // With this off, the player stops updating while unfocused; OnApplicationPause handles
        // audio and refreshes on the resume side.
        Application.runInBackground = false;
        if (ArcIcon != null)
        {
            ArcIcon.SetActive(true);
        }
        if (PlayerPrefs.HasKey("PassPort"))
        {
            // The saved passport is parsed only for GS_NAME, whose JSON text is sent as the
            // "server" tag.
            JsonData passport = JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));
            string serverName = passport["GS_NAME"].ToJson();
            GameThrive.SendTag("server", serverName);
        }

        // Issues the startup requests and sets the countdown. bInLoading then keeps this load
        // operation open until CheckRet calls OnLoadOK.
        AfterLogin();
        op.bInLoading = true;
        ResourceSystem.Load("Sound/bgm_main", (UnityEngine.Object asset) =>
        {
            AudioSystem.PlayBGM(asset as AudioClip);
        });

        // First check after 2 seconds, then every 360 seconds.
        InvokeRepeating("UpdateAchieve", 2.0f, 360.0f);

        // Disabling and then re-enabling the button re-runs the OnDisable and OnEnable handlers of
        // its components.
        ActivenessBtn.gameObject.SetActive(false);
        ActivenessBtn.gameObject.SetActive(true);

        ///////////////////////////// 七日登陆 //////////////////////////
        HttpClient.Instance.Request("shop.php?do=GetWelfare", null, GetSevenPlane);

    }

    /// <summary>
    /// Shows the cash sprite, whose alpha Update pulses, and clears EnterEvent so GudideInfo's loop
    /// may continue.
    /// </summary>
    private void ShowMainSceneCashSprite()
    {
        EnterEvent = false;
        if (m_cashBg != null)
            m_cashBg.gameObject.SetActive(true);
    }
    /// <summary>
    /// Hides the cash sprite and sets EnterEvent, which makes the next GudideInfo call cancel its
    /// loop.
    /// </summary>
    private void HideMainSceneCashSprite()
    {
        EnterEvent = true;
        if (m_cashBg != null)
            m_cashBg.gameObject.SetActive(false);
    }


    /// <summary>
    /// Audio keeps playing when this is destroyed in the Windows editor; on every other platform it
    /// is stopped.
    /// </summary>
    private void OnDestroy()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            AudioSystem.Stop();
        }
    }

    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);

        if (pause)
        {
            AudioSystem.Pausee();
        }
        else
        {
            AudioSystem.Coutuine();

            // On resume, user info is requested now and again after 15 and 30 seconds, giving
            // three chances to pick up changes made while paused.
            UpdateRechargeInfo();
            Invoke("UpdateRechargeInfo", 15.0f);
            Invoke("UpdateRechargeInfo", 30.0f);
        }
    }

    void UpdateRechargeInfo()
    {
        UserData.Instance.RequestUserInfo();
        Debug.Log("UpdateRechargeInfo");
    }

    /// <summary>
    /// Clears the logout flag and starts the startup loads. The count set last must equal the
    /// number of handlers calling CheckRet, or loading ends too early or never ends.
    /// </summary>
    private void AfterLogin()
    {
        UserData.Instance.logOut = false;
        UserData.Instance.RequestUserInfo();
        UserData.Instance.RequestThieves();
        UserData.Instance.RequestLegion();
        UserData.Instance.RequestUserCardGroup();
        UserData.Instance.RequestUserCards();
        UserData.Instance.RequestUserRunes();
        UserData.Instance.RequestUserStage();
        HttpClient.Instance.Request("activity.php?do=ActivityInfo", null, OnGetActivity);
        HttpClient.Instance.Request("user.php?do=GetBackGround", null, OnGetBackGround);
        m_n32RequestCount = 9;
    }

    //跳过登录
    private void OnTestLogin()
    {
        AfterLogin();
    }

    private void OnGetUserInfo(Response ret)
    {
        if (ret.Success)
        {
            // Outside the editor chat always connects; inside the editor it connects only when the
            // TCP client is not already connected.
            UserData.Instance.StartRequestUserInfo();
            if (!Application.isEditor)
                ChatCenter.Instance.ConnectChat();
            else
            {
                if (!GameClient.Instance.m_bConnectTcp)
                    ChatCenter.Instance.ConnectChat();
            }
        }
        // Counted even on failure, so a failed request does not stall loading.
        CheckRet(ret);
    }

    private void OnGetThieves(Response ret)
    {
        CheckRet(ret);
    }

    private void OnGetBackGround(Response ret)
    {
        // An empty data string means no custom background. Otherwise the string is treated as a
        // URL, and its downloaded texture replaces the background.
        if (ret.Success && ret.Data.ToString() != string.Empty)
        {
            HttpClient.Instance.RequestUrl(ret.Data.ToString(),
                delegate(WWW www)
                {
                    if (www.texture != null)
                    {
                        m_pobjBackground.mainTexture = www.texture;
                    }
                });
        }
        CheckRet(ret);
    }

    private void OnGetActivity(Response ret)
    {
        // Counted before the success check, so a failed reply still advances loading.
        CheckRet(ret);
        if (ret.Success)
        {
            m_JsActivitys = ret.Data;
            // Uses the server clock when the response carries one and falls back to the local
            // clock otherwise; the activity screen receives this time.
            if (ret.IsServerTime)
                m_ServerTime = ret.ServerTime;
            else
                m_ServerTime = System.DateTime.Now;
        }
    }

    private void OnGetUserLegion(Response ret)
    {
        CheckRet(ret);
    }

    private void OnGetUserStage(Response ret)
    {
        CheckRet(ret);
    }

    /// <summary>
    /// Example: with the count at 9, the ninth call brings it to 0. That call releases loading,
    /// arms the activity popup and, if user info is present, initialises the guide and sends
    /// EnterMainUI. Any later call does nothing because m_bStart is then true.
    /// </summary>
    private void CheckRet(Response ret)
    {
        if (m_bStart == false)
        {
            m_n32RequestCount--;
            if (m_n32RequestCount <= 0)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                m_bActivity = true;
                m_bStart = true;
                if (UserData.Instance.Info != null)
                {
                    Singleton<GuideSystem>.Instance.InitGuideData();
                    Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterMainUI);
                }
            }
        }
    }

    private void OnGetUserCardGroup(Response ret)
    {
        CheckRet(ret);
    }

    private void OnGetUserCards(Response ret)
    {
        CheckRet(ret);
        // These early returns come after CheckRet, so a failed or empty reply still counts toward
        // loading.
        if (!ret.Success || ret.NetError)
            return;

        if (ret.Data == null)
            return;

        if (UserData.Instance.Info == null)
            return;

        // 5.21卡数量大于拥有量的
        if (ret.Data.Contains("Cards") && ret.Data["Cards"].IsArray &&
            ret.Data["Cards"].Count >= UserData.Instance.Info.MaxCard &&
            !UserData.Instance.ShowMuchCardInfo)
        {

            // Reached when the Cards array holds at least MaxCard entries, for example 100 cards
            // with MaxCard 100, and ShowMuchCardInfo is still false. The answer is passed to
            // OnMuchCardInfo.
            UISystem.Instance.CreateMessageBox("CommonWindows/Sell_Strength_Cancel_MsgBox",
                UISystem.Layer.Layer_MessageBox_High,
                (GameObject layer) =>
                {
                    Sell_Strength_Cancel_MsgBox msg = layer.GetComponent<Sell_Strength_Cancel_MsgBox>();
                    msg.Init("CardMuchTipsInfo");
                    msg.SetCallback(OnMuchCardInfo);
                });
            return;
        }
    }

    /// <summary>
    /// Any answer sets ShowMuchCardInfo, which suppresses the prompt while it stays true. Answer 1
    /// opens selling, 2 opens the card message in card mode, and other values open nothing.
    /// </summary>
    private void OnMuchCardInfo(int i)
    {
        UserData.Instance.ShowMuchCardInfo = true;
        if (i == 1)
        {
            UISystem.Instance.CreateLayer("StrengthenRoom/SellInterface");
        }
        else if (i == 2)
        {
            UISystem.Instance.CreateLayer("StrengthenRoom/CardRuneMsg", (GameObject layer) =>
            {
                CardRuneMsg msg = layer.GetComponent<CardRuneMsg>();
                msg.Init(CardRuneMsg.MsgType.eCard);
            });
        }
    }

    private void OnGetUserRunes(Response ret)
    {
        CheckRet(ret);
    }

    public void UpdateAchieve()
    {
        // Players with HaveAchieve 1 and step -1 are moved to step 2. Step 2 shows the achievement
        // hint, and OnMenu sets step 1 to dismiss it. While user info is missing, an extra
        // one-second retry is scheduled alongside the repeating call.
        if (UserData.Instance.Info != null)
        {
            //处理老玩家的情况
            if (UserData.Instance.Info.HaveAchieve == 1 && UserData.Instance.Info.AchieveGuidStep == -1)
                UserData.Instance.Info.AchieveGuidStep = 2;

            if (UserData.Instance.Info.AchieveGuidStep == 2)
            {
                AchieveGuide.SetActive(true);
            }
            else
            {
                AchieveGuide.SetActive(false);
            }
        }
        else
        {
            Invoke("UpdateAchieve", 1.0f);
        }
    }

    /// <summary>
    /// 七日登陆
    /// </summary>
    /// <param name="res"></param>
    private void GetSevenPlane(Response res)
    {
        // Scans both welfare lists. Any entry whose Get is "1" sets SevenInterface.m_isEffect, but
        // only a LoginWelfare entry sets m_isSevenPlane, which makes Update open the seven-day
        // screen instead of the activity screen.
        if (res.NetError || !res.Success)
            return;
        int i = 0;
        GameObject[] go = new GameObject[res.Data["LoginWelfare"].Count];
		for (; i<res.Data["LoginWelfare"].Count; ++i)
        {
            if (res.Data["LoginWelfare"][i] != null && res.Data["LoginWelfare"][i].Contains("Get") && res.Data["LoginWelfare"][i]["Get"].ToString() == "1")
            {
                SevenInterface.m_isEffect = true;
                m_isSevenPlane = true;
                
            }
        }
		i = 0;
         go = new GameObject[res.Data["TimeWelfare"].Count];
		for (; i<res.Data["TimeWelfare"].Count; ++i)
        {
            if (res.Data["TimeWelfare"][i] != null && res.Data["TimeWelfare"][i].Contains("Get") && res.Data["TimeWelfare"][i]["Get"].ToString() == "1")
            {
                SevenInterface.m_isEffect = true;
            }
        }
    }


    void Update()
    {
        // Pulses the cash sprite: alpha drops by 0.01 each frame, and once it falls below 0.1,
        // about 91 frames after starting from 1, it snaps back to 1.
        if ((m_cashBg != null)&&m_cashBg.gameObject.activeSelf)
        {
            if (m_cashBg.alpha <= 1)
            {
                m_cashBg.alpha -= 0.01f;

            }
            if (m_cashBg.alpha < 0.1f)
            {
                
                m_cashBg.alpha = 1;
            }
        }

        // Nothing below runs until user info has arrived, so a raised m_bActivity waits here.
        if(UserData.Instance.Info == null)
        {
            return;
        }
        if (m_bActivity)
        {
            // Cleared first, so the popup is attempted only once, even when a check below returns
            // early.
            m_bActivity = false;

            if (m_JsActivitys == null)
            {
                DebugLog.Log("Activitys is null");
                return ;
            }
            if (!Singleton<GuideSystem>.Instance.IsShowActivityUI())
            {
                //当首充未领取时，不弹活动界面
                return;
            }
            // m_isSevenPlane is read only at this moment, so a welfare reply arriving later does
            // not change this popup.
            if (m_isSevenPlane)
            {
                UISystem.Instance.CreateLayer("Activity/SevenInterface", (GameObject layer) =>
                {
                    m_isSevenPlane = false;
                });
            }
            else
            {
                UISystem.Instance.CreateLayer("Activity/ActivityInterfaceEx", (GameObject layer) =>
                {
                    ActivityInterface ActivityUI = layer.GetComponent<ActivityInterface>();
                    ActivityUI.Init(m_JsActivitys, m_ServerTime);
                });
            }
        }
    }

    /// <summary>
    /// 指导结束的回调
    /// </summary>
    /// <param name="complete"></param>
    private void GuideFinish(bool complete)
    {
        if(!complete)
        {
            return ;
        }
    }

    /// <summary>
    /// On returning to the main UI, the guide receives EnterMainUI again. If GuideBuild11Start is
    /// set, GudideInfo begins polling after 0.3 seconds.
    /// </summary>
    void OnRefresh(UISystem.LoadOperation op)
    {
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterMainUI);
        if (UserData.Instance.GuideBuild11Start)
        {
            Invoke("GudideInfo", 0.3f);
        }
    }

    /// <summary>
    /// Re-sends EnterMainUI every 0.3 seconds while GuideBuild11Start holds and EnterEvent is
    /// false. Once EnterEvent is true it cancels pending calls; if GuideBuild11Start turns false it
    /// simply stops rescheduling.
    /// </summary>
    void GudideInfo()
    {
        if (UserData.Instance.GuideBuild11Start)
        {
            if (!EnterEvent)
            {
                Invoke("GudideInfo", 0.3f);
                Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterMainUI);
            }
            else
            {
                CancelInvoke("GudideInfo");
                Debug.Log("cccccccccccccccccc");
            }
        }
    }

    private void OnSociety()
    {
        // Chat is closed before the society layer opens.
        if (chat.GetChatShow())
        {
            chat.OnShutDownChatUI();
        }
        UISystem.Instance.CreateLayer("Society/SocietyNewMainInterface");
    }

    private void OnShop()
    {
        UISystem.Instance.CreateLayer("Store/UIStore");
    }
    private void ttTEST(Response ret)
    {

    }
    private void OnMenu()
    {
        // Opening the menu dismisses the achievement hint and records step 1, so UpdateAchieve
        // keeps it hidden.
        if (AchieveGuide.activeSelf)
        {
            AchieveGuide.SetActive(false);
            UserData.Instance.Info.AchieveGuidStep = 1;
        }
        UISystem.Instance.CreateLayer("GameMenu/GameMenuNEW");
    }

    /// <summary>
    /// 六日登陆
    /// </summary>
    private void OnClickActivity()
    {
        Debug.Log("122211111");
        UISystem.Instance.CreateLayer("Activity/ActivityInterfaceEx", (GameObject layer) =>
        {
            ActivityInterface ActivityUI = layer.GetComponent<ActivityInterface>();

            ActivityUI.Enter(0);
        });

    }
    /// <summary>
    /// 七日登陆
    /// </summary>
    private void OnClickRegister()
    {
        UnityEngine.Debug.Log("1113333111");
        UISystem.Instance.CreateLayer("Activity/SevenInterface");
        UserInfoNotice.m_bIsEffect = false;
        m_sevenForEffect.SetActive(false);
        if (UserInfoNotice.m_bIsTexture)
        {
            m_sevenForTexture.SetActive(true);
        }
    }
    private void OnClickArenan()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }
        // The arena opens from level 11; below that, a message box explains the requirement.
        if (UserData.Instance.Info.Level >= 11)
        {
            UISystem.Instance.CreateLayer("Arena/NewArena");
        }
        else
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",
                (GameObject layer) =>
                {
                    Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                    msg.Init("openArenaByLevel", "dialog_sclose");
                });
        }
    }

    private void OnButtonMap()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }
        UISystem.Instance.CreateLayer("MapStage/MapUI");
    }

    private void OnClickStrength()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }
        if (chat.GetChatShow())
        {
            chat.OnShutDownChatUI();
        }
        // Strengthening opens from level 7, after any open chat has been closed.
        if (UserData.Instance.Info.Level >= 7)
        {
            UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenNewMainInterface");
        }
        else
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",
                (GameObject layer) =>
                {
                    layer.GetComponent<Alpha_MsgBox>().Init("openStrengthByLevel", "dialog_sclose");
                });
        }
    }

    private void OnClickTemple()
    {
        // The temple opens from level 21.
        if (UserData.Instance.Info.Level >= 21)
        {
            UISystem.Instance.CreateLayer("Muse/muse_main");
        }
        else
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",
                (GameObject layer) =>
                {
                    layer.GetComponent<Alpha_MsgBox>().Init("openTempleByLevel", "dialog_sclose");
                });
        }

    }

    private void OnClickBossWar()
    {
        UISystem.Instance.CreateLayer("BossWar/BossWar");
    }

    private void AckCountry(Response res)
    {
        // Loading is released before the reply is checked, so it ends on failure too; the country
        // war layer opens only on success.
        UISystem.Instance.OnLoadOK(gameObject);
        if (res == null || !res.Success)
            return;

        {
            UISystem.Instance.CreateLayer("CountryWar/CountryWar");
        }

    }

    private void OnClickCountryWar()
    {
        UserData.Instance.RequestUserInfo();
        // Requires level 18 and a non-zero LegionID. Failing either check shows a message box that
        // also releases loading.
        if (UserData.Instance.Info.Level >= 18)
        {
            if(UserData.Instance.Legion.LegionID != 0)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("Type", 1);
                    HttpClient.Instance.Request("forcefight.php?do=ShowForceMap", form, AckCountry);
                }
                else
                {
                     UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",
                    UISystem.Layer.Layer_MessageBox_High,
                    (GameObject layer) =>
                    {
                        Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                        UISystem.Instance.OnLoadOK(gameObject);
                        msg.Init("LegionNotJoinYet", "dialog_sclose");
                    });
                }

        }
        else
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",
                    UISystem.Layer.Layer_MessageBox_High,
                    (GameObject layer) =>
                    {
                        Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                        UISystem.Instance.OnLoadOK(gameObject);
                        msg.Init("openCountryWarByLevel", "dialog_sclose");
                    });
        }
    }

    private void OnClickThieveWar()
    {
        UISystem.Instance.CreateLayer("ThieveWar/ThieveList");
    }

    /// <summary>
    /// 点击排行榜按钮
    /// </summary>
    private void OnClickActionRank()
    {
	 	UISystem.Instance.CreateLayer("ActionRank/ActionRankView");
    }

    /// <summary>
    /// 点击世界树按钮
    /// </summary>
    private void OnClickWorldTree()
    {
        UISystem.Instance.CreateLayer("WorldTree/WorldTreeMainView");
    }

    /// <summary>
    /// 打开ARC 的主页
    /// </summary>
    public void OpenArcHome()
    {
        ArcPlatform.openGameCenter();
    }

    private void OnCollectCard()
    {
        UISystem.Instance.CreateLayer("MainInterface/CollectCardView");
    }

    private void OnClickTheifBoss()
    {
        UISystem.Instance.CreateLayer("ThiefBoss/ThiefBossListView");
    }

    /// <summary>
    /// 活跃值
    /// </summary>
    void OnClickActiveness()
    {
        // Shows the child named Activeness, hides the button effect and re-initialises the panel
        // on every click.
        GameObject go = transform.FindChild("Activeness").gameObject;
        if (go != null)
        {
            go.SetActive(true);
        }
        _activenessButtonEff.SetActive(false);
        go.GetComponent<Activeness>().Init();
    }
}
