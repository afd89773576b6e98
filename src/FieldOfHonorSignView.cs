/*
 * Shows sign-up state for the next league and progress of the current one from server JSON, and
 * keeps two second-based countdowns: m_n32Time for next-league sign-up and m_n32Time1 for the
 * current round. InitData fills the labels, stores league ids, conditions, JSON and merged bet
 * logs in FieldOfHonorModal, and starts the countdowns through setTime and setTime1. UpdateTime
 * and UpdateTime1 tick them down once per second through InvokeRepeating, while Update redraws
 * their labels every frame. When a countdown reaches zero, Update asks the main view to fetch info
 * again, but only the first time. OnNextClick opens one of two layers depending on RemainTime.
 */
using UnityEngine;
using LitJson;

public class FieldOfHonorSignView : MonoBehaviour
{
    public GameObject m_CurrentO;
    public UISprite m_ButtonTxt_Current;
    public UISprite m_ButtonTxt_Next;
    public UILabel m_Label_Current;
    public UILabel m_Label_Next;
    public UISprite m_unStart;//联赛尚未开启
    public UILabel m_Label_CurrentNeed;
    public UILabel m_Label_NextNeed;
    public GameObject m_ButtonGo_Current;
    public GameObject m_ButtonGo_Next;
    public UISprite m_Sprite_NextTips;
    public UILabel m_Label_LeftTime;
    public UIButton m_Button_NextSign;
    public UIButton m_Button_Current;
    public UILabel m_Label_NextLeftTime;
    public UISprite m_Sprite_GuessTips;
    public UILabel m_Label_GuessLeftTimes;
    public UILabel m_Label_UpTime1, m_Label_UpTime2, m_Label_UpTime3, m_Label_UpTime4, m_Label_UpTime5, m_Label_UpTime6;
    public UILabel m_Label_DownTime1, m_Label_DownTime2, m_Label_DownTime3, m_Label_DownTime4, m_Label_DownTime5, m_Label_DownTime6;
    public UISprite m_Sprite_NextSign;
    public UISprite m_Sprite_CurrentSign;
    public UISprite m_Sprite_Text;
    /// <summary>
    /// Local x positions for the go buttons. x1 to x4 match current rounds 0 to 3, x5 is used for
    /// the next button once sign-up has closed, and DefaultInfo uses x1 and x3 as starting spots.
    /// </summary>
    int x1 = -80;
    int x2 = 15;
    int x3 = 100;
    int x4 = 180;
    int x5 = -10;
    /// <summary>
    /// Copied from LeagueNext: -1 means the unstarted state, 0 the closed state, and a positive
    /// value is the seconds left. It stays -1 until InitData runs, and in that state OnNextClick
    /// does nothing.
    /// </summary>
    int RemainTime = -1;
    /// <summary>
    /// Filled by InitData with each user id behind an underscore; cards 11 and 12 give "_11_12".
    /// </summary>
    string cardIds = string.Empty, runeIds = string.Empty;
    int NowRemainTime;
    /// <summary>
    /// Only the value 1 lets Update call OnGetInfo, and the call raises it to 2. Nothing here
    /// lowers it again.
    /// </summary>
    int oneTimes = 1;
    /// <summary>
    /// Set by Update when a countdown reaches zero, and cleared once the refresh request has been
    /// made.
    /// </summary>
    bool refreshData1;
    bool refreshData2;
    // Use this for initialization
    void Start()
    {
        DefaultInfo();
        // For the Russian language setting, m_Sprite_Text is moved to a fixed position.
        if (Singleton<LanguageSystem>.Instance.CurrentLanguage.ToLower() == "ru")
        {
            m_Sprite_Text.transform.localPosition = new Vector3(475, -130, 0);
        }
    }
    // -2: no sign-up countdown runs; -1: no guess countdown runs.
    int m_n32Time = -2;
    int m_n32Time1 = -1;
    // Update is called once per frame
    void Update()
    {
        // Each frame, this maps m_n32Time to the label. A countdown that reaches 0 is handled
        // once: the label shows the over text, a refresh is flagged, and the value is parked at
        // -1.
        if (m_n32Time == -1)
        {
            m_Sprite_NextTips.gameObject.SetActive(false);
            m_Label_NextLeftTime.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorSignUnstart");
            refreshData1 = false;
        }
        else if (m_n32Time == 0)
        {
            m_Sprite_NextTips.gameObject.SetActive(false);
            m_Label_NextLeftTime.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorSignOver");
            refreshData1 = true;
            m_n32Time = -1;
        }
        else if (m_n32Time > 0)
        {
            m_Sprite_NextTips.gameObject.SetActive(true);
            m_Label_NextLeftTime.text = Common.SecondToStrTime(m_n32Time, "HH:mm:ss");
            refreshData1 = false;
        }
        // Works like the sign-up branch: at zero a refresh is flagged and the value is parked at
        // -1. While the value is -1, the label is left untouched.
        if (m_n32Time1 == 0)
        {
            refreshData2 = true;
            m_n32Time1 = -1;
        }
        else if (m_n32Time1 > 0)
        {
            m_Label_GuessLeftTimes.text = Common.SecondToStrTime(m_n32Time1, "HH:mm:ss");
            refreshData2 = false;
        }
        // Only the first zero crossing calls OnGetInfo. If mainView is null, that single chance
        // still uses up oneTimes and clears the flags.
        if (refreshData2||refreshData1)
        {
            if (oneTimes == 1)
            {
                oneTimes++;
                if (FieldOfHonorModal.Instance.mainView != null)
                {
                    FieldOfHonorModal.Instance.mainView.OnGetInfo();
                }
                if (refreshData2)
                {
                    refreshData2 = false;
                }
                if (refreshData1)
                {
                    refreshData1 = false;
                }
            }
        }
    }
    /// <summary>
    /// Reads LeagueNext (Condition.Desc, LeagueId, RemainTime, BattleInfo) and LeagueRoundEndTime
    /// with at least three entries. LeagueNow is read only when it is non-empty, and BetLogs and
    /// BetHistory only in that case. A non-numeric RemainTime or RoundNow makes int.Parse throw.
    /// </summary>
    public void InitData(JsonData da)
    {
         m_Label_NextNeed.text = da["LeagueNext"]["Condition"]["Desc"].ToString();
         FieldOfHonorModal.Instance.LeagueNextCondition = m_Label_NextNeed.text;
         FieldOfHonorModal.Instance.LeagueNextData = da["LeagueNext"];
         m_Label_Next.text = da["LeagueNext"]["LeagueId"].ToString();
         FieldOfHonorModal.Instance.LeagueNextId = da["LeagueNext"]["LeagueId"].ToString();
         if (m_Sprite_CurrentSign != null)
             m_Sprite_CurrentSign.gameObject.SetActive(false);
         RemainTime = int.Parse(da["LeagueNext"]["RemainTime"].ToString());
         // Each hour value gets ":00" appended, so 20 becomes "20:00". Labels 4 to 6 come from the
         // data, while labels 1 to 3 keep what DefaultInfo wrote.
         m_Label_UpTime4.text = m_Label_DownTime4.text = da["LeagueRoundEndTime"][0].ToString() + ":00";
         m_Label_UpTime5.text = m_Label_DownTime5.text = da["LeagueRoundEndTime"][1].ToString() + ":00";
         m_Label_UpTime6.text = m_Label_DownTime6.text = da["LeagueRoundEndTime"][2].ToString() + ":00";
         // The three RemainTime cases decide both the sign-up label and whether a countdown
         // starts.
         if (RemainTime == -1)
         {
             if (m_Sprite_CurrentSign != null)
                 m_Sprite_CurrentSign.gameObject.SetActive(false);
             if (m_Sprite_NextTips != null)
                 m_Sprite_NextTips.gameObject.SetActive(false);
             m_Label_NextLeftTime.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorSignUnstart");
         }
         else if (RemainTime == 0)
         {
             if (m_Button_NextSign != null)
                 m_Button_NextSign.gameObject.SetActive(true);
             if (m_Sprite_NextTips != null)
                 m_Sprite_NextTips.gameObject.SetActive(false);
             m_Label_NextLeftTime.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorSignOver");
             // -2, no countdown: one that ran out earlier and parked at -1 would overwrite this text
             // with the unstarted one.
             m_n32Time = -2;
             m_ButtonGo_Next.transform.localPosition = new Vector3(x5, m_ButtonGo_Next.transform.localPosition.y, m_ButtonGo_Next.transform.localPosition.z);
         }
         else
         {
             if (m_Button_NextSign != null)
                 m_Button_NextSign.gameObject.SetActive(true);
             if (m_Sprite_NextTips != null)
                 m_Sprite_NextTips.gameObject.SetActive(true);
             m_Label_NextLeftTime.text = Common.SecondToStrTime(RemainTime, "HH:mm:ss");
             // The label is filled at once. From then on, Update rewrites it from m_n32Time every
             // frame.
             setTime(RemainTime);
         }
         // With an empty BattleInfo and closed sign-up, the next button stays visible with a
         // different background, and its UIButtonMessage is disabled.
         if (da["LeagueNext"]["BattleInfo"].Count == 0)
         {
             m_ButtonTxt_Next.spriteName = "btn5";
             if (m_Sprite_NextSign != null)
                 m_Sprite_NextSign.gameObject.SetActive(false);
             if (RemainTime == 0 && m_Button_NextSign != null)
             {
                 m_Button_NextSign.gameObject.SetActive(true);
                 m_Button_NextSign.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_Bg_red";
                 m_Button_NextSign.GetComponent<UIButtonMessage>().enabled = false;
             }
         }
         else
         {
             if (m_Sprite_NextSign != null)
                 m_Sprite_NextSign.gameObject.SetActive(true);
             m_ButtonTxt_Next.spriteName = "btn6";
             // Cleared before rebuilding, so ids from an earlier InitData call don't build up.
             cardIds = string.Empty;
             if (da["LeagueNext"]["BattleInfo"].Contains("Cards"))
             {
                 for (int i = 0; i < da["LeagueNext"]["BattleInfo"]["Cards"].Count; i++)
                 {
                     cardIds += "_" + da["LeagueNext"]["BattleInfo"]["Cards"][i]["UserCardId"].ToString();
                 }
             }
             runeIds = string.Empty;
             if (da["LeagueNext"]["BattleInfo"].Contains("Runes"))
             {
                 for (int i = 0; i < da["LeagueNext"]["BattleInfo"]["Runes"].Count; i++)
                 {
                     runeIds += "_" + da["LeagueNext"]["BattleInfo"]["Runes"][i]["UserRuneId"].ToString();
                 }
             }
         }
        // An empty LeagueNow hides the current-league panel and shows the unstarted sprite. The
        // modal's current-league data and bet logs are then left as they were.
        if (da["LeagueNow"].Count == 0)
        {
            if (m_CurrentO != null)
                m_CurrentO.gameObject.SetActive(false);
            if (m_unStart != null)
                m_unStart.gameObject.SetActive(true);
        }
        else
        {
            m_Label_CurrentNeed.text = da["LeagueNow"]["Condition"]["Desc"].ToString();
             m_Label_Current.text = da["LeagueNow"]["LeagueId"].ToString();
             FieldOfHonorModal.Instance.LeagueCurrentId = da["LeagueNow"]["LeagueId"].ToString();
             FieldOfHonorModal.Instance.LeagueCurrendData = da["LeagueNow"];
            
            if (m_CurrentO != null)
                m_CurrentO.gameObject.SetActive(true);
            if (m_unStart != null)
                m_unStart.gameObject.SetActive(false);
             // RoundNow 0 to 4 picks a layout. Rounds 1 to 3 show the guess countdown and move the
             // go button to x2, x3 or x4. Rounds 0 and 4 hide the countdown, and any other value
             // leaves the widgets unchanged.
             int NowRound = int.Parse(da["LeagueNow"]["RoundNow"].ToString());
             NowRemainTime = int.Parse(da["LeagueNow"]["RemainTime"].ToString());
             if (NowRound == 0)
             {
                 if (m_Label_GuessLeftTimes != null)
                     m_Label_GuessLeftTimes.gameObject.SetActive(false);
                 if (m_Sprite_GuessTips != null)
                     m_Sprite_GuessTips.gameObject.SetActive(false);
                 if (m_Button_Current != null)
                     m_Button_Current.gameObject.SetActive(false);
                 m_ButtonGo_Current.transform.localPosition = new Vector3(x1, m_ButtonGo_Current.transform.localPosition.y, m_ButtonGo_Current.transform.localPosition.z);
             }
             else if (NowRound == 1)
             {
                 if (m_Label_GuessLeftTimes != null)
                     m_Label_GuessLeftTimes.gameObject.SetActive(true);
                 if (m_Sprite_GuessTips != null)
                     m_Sprite_GuessTips.gameObject.SetActive(true);
                 if (m_Button_Current != null)
                     m_Button_Current.gameObject.SetActive(true);
                 // This also cancels any guess countdown already running, so only one ticks.
                 setTime1(NowRemainTime);
                 m_Label_GuessLeftTimes.text = Common.SecondToStrTime(NowRemainTime, "HH:mm:ss");
                 m_ButtonGo_Current.transform.localPosition = new Vector3(x2, m_ButtonGo_Current.transform.localPosition.y, m_ButtonGo_Current.transform.localPosition.z);
             }
             else if (NowRound == 2)
             {
                 if (m_Label_GuessLeftTimes != null)
                     m_Label_GuessLeftTimes.gameObject.SetActive(true);
                 if (m_Sprite_GuessTips != null)
                     m_Sprite_GuessTips.gameObject.SetActive(true);
                 if (m_Button_Current != null)
                     m_Button_Current.gameObject.SetActive(true);
                 setTime1(NowRemainTime);
                 m_Label_GuessLeftTimes.text = Common.SecondToStrTime(NowRemainTime, "HH:mm:ss");
                 m_ButtonGo_Current.transform.localPosition = new Vector3(x3, m_ButtonGo_Current.transform.localPosition.y, m_ButtonGo_Current.transform.localPosition.z);
             }
             else if (NowRound == 3)
             {
                 if (m_Label_GuessLeftTimes != null)
                     m_Label_GuessLeftTimes.gameObject.SetActive(true);
                 if (m_Sprite_GuessTips != null)
                     m_Sprite_GuessTips.gameObject.SetActive(true);
                 if (m_Button_Current != null)
                     m_Button_Current.gameObject.SetActive(true);
                 m_Label_GuessLeftTimes.text = Common.SecondToStrTime(NowRemainTime, "HH:mm:ss");
                 // A value of -1 is stored without ticking, so Update neither redraws the label
                 // nor triggers a refresh. Passing 0 instead would start ticks, and Update would
                 // treat that 0 as a finished countdown and call OnGetInfo.
                 if (NowRemainTime == 0)
                 {
                     setTime1(-1);
                 }
                 else
                 {
                     setTime1(NowRemainTime);
                 }
                 m_ButtonGo_Current.transform.localPosition = new Vector3(x4, m_ButtonGo_Current.transform.localPosition.y, m_ButtonGo_Current.transform.localPosition.z);
             }
             else if (NowRound == 4)
             {
                 if (m_Label_GuessLeftTimes != null)
                     m_Label_GuessLeftTimes.gameObject.SetActive(false);
                 if (m_Sprite_GuessTips != null)
                     m_Sprite_GuessTips.gameObject.SetActive(false);
                 if (m_Button_Current != null)
                     m_Button_Current.gameObject.SetActive(false);
                 // Round 4 hides every current-round control, including the go button itself, and
                 // shows the sign sprite instead.
                 if (m_ButtonGo_Current != null)
                     m_ButtonGo_Current.gameObject.SetActive(false);
                 if (m_Sprite_CurrentSign != null)
                 {
                     m_Sprite_CurrentSign.gameObject.SetActive(true);
                     m_Sprite_CurrentSign.spriteName = "title7_2";
                 }
             }
            // BetLogs come first, then BetHistory. With 1 log and 2 history entries, index 0 holds
            // the log and indices 1 and 2 the history.
            JsonData[] da2 = new JsonData[da["BetLogs"].Count + da["BetHistory"].Count];
            FieldOfHonorModal.Instance.CurrentBetLogs = da["BetLogs"];
             FieldOfHonorModal.Instance.CurrentBetHistoryLogs = da["BetHistory"];
             // Exactly one bet log shows the sign sprite with this name. Because this runs after
             // the round switch, it replaces the round 4 sprite.
             if (da["BetLogs"].Count == 1)
             {
                 if (m_Sprite_CurrentSign != null)
                 {
                     m_Sprite_CurrentSign.gameObject.SetActive(true);
                     m_Sprite_CurrentSign.spriteName = "titile2_13";
                 }
             }
            for (int i = 0; i < da["BetLogs"].Count; i++)
            {
                da2[i] = da["BetLogs"][i];
            }
            for (int i = 0; i < da["BetHistory"].Count; i++)
            {
                da2[da["BetLogs"].Count + i] = da["BetHistory"][i];
            }
            FieldOfHonorModal.Instance.BetLogs = da2;
        }
    }
    /// <summary>
    /// Negative input is clamped to 0 and still schedules ticks. Update then shows the over text at
    /// once, and the first tick goes to -1, back to 0, and cancels.
    /// </summary>
    public void setTime(int time)
    {
        if (this.IsInvoking("UpdateTime"))
        {
            this.CancelInvoke("UpdateTime");
        }
        m_n32Time = time;
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
        }
        this.InvokeRepeating("UpdateTime", 1, 1);
    }

    void UpdateTime()
    {
        m_n32Time -= 1;
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
            this.CancelInvoke("UpdateTime");
        }
    }
    /// <summary>
    /// -1 is stored with no ticks. Other negatives become 0 with no ticks, which Update treats as a
    /// finished countdown. Positive values tick once per second, starting after one second.
    /// </summary>
    public void setTime1(int time)
    {
        if (this.IsInvoking("UpdateTime1"))
        {
            this.CancelInvoke("UpdateTime1");
        }
        m_n32Time1 = time;
        if (m_n32Time1 == -1)
        {
            return;
        }
        if (m_n32Time1 < 0)
        {
            m_n32Time1 = 0;
            return;
        }
        this.InvokeRepeating("UpdateTime1", 1, 1);
    }

    void UpdateTime1()
    {
        m_n32Time1 -= 1;
        if (m_n32Time1 < 0)
        {
            m_n32Time1 = 0;
            this.CancelInvoke("UpdateTime1");
        }
    }
    /// <summary>
    /// Sets placeholder values before any data arrives. Unlike InitData, it checks none of the
    /// widgets for null, so each one it touches must be assigned.
    /// </summary>
    void DefaultInfo()
    {
        m_unStart.gameObject.SetActive(false);
        m_CurrentO.gameObject.SetActive(false);
        m_Button_NextSign.gameObject.SetActive(false);
        m_Sprite_NextTips.gameObject.SetActive(false);
        m_ButtonTxt_Current.spriteName = "btn3_1";
        m_ButtonTxt_Next.spriteName = "btn5";
        m_Label_Current.text = "1";
        m_Label_Next.text = "2";
        m_Label_LeftTime.text = string.Empty;
        m_Label_CurrentNeed.text = string.Empty;
        m_Label_NextNeed.text = string.Empty;
        m_ButtonGo_Next.transform.localPosition = new Vector3(x1, m_ButtonGo_Next.transform.localPosition.y, m_ButtonGo_Next.transform.localPosition.z);
        m_ButtonGo_Current.transform.localPosition = new Vector3(x3, m_ButtonGo_Current.transform.localPosition.y, m_ButtonGo_Current.transform.localPosition.z);
         m_Label_DownTime3.text = m_Label_DownTime1.text = m_Label_UpTime3.text = m_Label_UpTime1.text = "1:00";
         m_Label_UpTime2.text = m_Label_DownTime2.text = "23:00";
    }
    public void SetData()
    {
    }
    void OnCurrentClick()
    {
    }
    /// <summary>
    /// Both layers read values that InitData stored in FieldOfHonorModal, so this only works after
    /// InitData has run.
    /// </summary>
    void OnNextClick()
    {
        if (RemainTime == 0)
        {
             
             // When sign-up has closed, this opens the card view and fills its condition and round
             // label, with the next league id placed into the localized text.
             UISystem.Instance.CreateLayer("Arena/FieldOfHonor/FieldOfHonorSeeCardView", (layer) =>
             {
                 FieldOfHonorSeeCardGroupView script = layer.GetComponent<FieldOfHonorSeeCardGroupView>();
                 script.m_Condition.text=FieldOfHonorModal.Instance.LeagueNextCondition;
                 script.m_RoundLabel.text = Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorGuessTips1"), new string[] { FieldOfHonorModal.Instance.LeagueNextId.ToString() });
             });
        }
        else if (RemainTime > 0)
        {
            // While sign-up is open, this passes the underscore-joined card and rune ids to the
            // setup layer before its Init runs.
            UISystem.Instance.CreateLayer("Arena/FieldOfHonor/FieldOfHonorCardsRunesSet", (layer) =>
            {
                FieldOfHonorUICardsRunesSet script = layer.GetComponent<FieldOfHonorUICardsRunesSet>();
                script.CardUserAllId = cardIds;
                script.RuneUserAllId = runeIds;
                script.Init(FieldOfHonorModal.Instance.LeagueNextCondition);
            });
        }
    }
}
