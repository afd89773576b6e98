/*
 * Runs one battle screen from its opening request to the result box. A Start method sets the
 * battle type, resets state through InitBattle and posts the opening request. Every server reply,
 * whether for the opening or for a later manual or auto round, goes to OnBattleResult. That
 * handler records the battle ID from the first reply, sets up both Fighter objects, stores the
 * status, record and result data, sets the buttons and hands the record to BattleRecordPlayer for
 * playback. OnManualBattle and OnAutoBattle send further rounds through a per-type sender that
 * reuses the stored battle ID. When OnPlayerFinish sees a finished battle, ShowResult fills a
 * message box from the type-specific result fields, and OnClose hands the outcome to the caller's
 * callback.
 */
using UnityEngine;
using System.Collections;

public class BattleGround : MonoBehaviour
{
    /// <summary>
    /// Background textures picked in OnLoad by screen aspect ratio: m_Text for ratios above 1.7,
    /// m_Text1 for the rest.
    /// </summary>
    public Texture m_Text1;
    public Texture m_Text;
    public UITexture M_Background;
    /// <summary>
    /// The battle type chooses the opening request, the round sender used by OnManualBattle and
    /// OnAutoBattle, and which result fields ShowResult reads.
    /// </summary>
    public enum Type
    {
        Stage,
        StageCounter,
        Maze,
        StageRecord,
        FieldOfHonorRecord,
        Thief,
        Boss,
        PVP,
        FreeBattle,
        RankBattle,
        CountryWarBattle,
        WorldTreeBattle,
        ThiefBossBattle,
        SpriteWarBattle,
        SpriteWarThieveBattle
    }

    /// <summary>
    /// OnClose invokes this with IsAttackerWin and the stored result object. That object may also
    /// hold AwardCards and AwardCardChips, which OnBattleResult copies in from the reply.
    /// </summary>
    public delegate void BattleCallback(bool bWin, LitJson.JsonData result);

    public UISprite autosprite;
    public UISprite manuasprite;

    private Type m_eType;

    /// <summary>
    /// Set to -1 by InitBattle and otherwise parsed from the reply's Win field. -1 means no reply
    /// yet, 0 means rounds remain, 1 means the attacker won and 2 means the defender won. All the
    /// state properties below read only this value.
    /// </summary>
    protected int m_n32BattleStatus = -1;
    /// <summary>
    /// Empty until the first successful reply. OnBattleResult uses that emptiness to tell the
    /// opening reply from round replies, and it closes the screen when a later reply carries a
    /// different BattleId.
    /// </summary>
    protected string m_strBattleID;
    /// <summary>
    /// Sent with stage and maze rounds and used by ShowResult to look up stage data.
    /// StartMazeBattle sets it to empty.
    /// </summary>
    protected string m_strCurrentStageID;

    /// <summary>
    /// Set to true when a round's playback ends without a winner, or when a manual round request
    /// fails. Each round sender clears it before posting, so OnManualBattle will not send again
    /// until the next wait begins.
    /// </summary>
    protected bool m_bWaitingManual;
    /// <summary>
    /// Starts true, then OnLoad sets it from the auto-battle setting. It becomes false when the
    /// player picks auto or the battle finishes. Every round request carries it as its manual flag.
    /// </summary>
    private bool m_bManual = true;
    /// <summary>
    /// The Battle part of the latest reply, passed to the record player for playback.
    /// </summary>
    protected LitJson.JsonData m_pobjRecord;
    /// <summary>
    /// The ExtData part of the latest reply (extData for country war), read by ShowResult and
    /// handed to the callback.
    /// </summary>
    protected LitJson.JsonData m_pobjResult;
    protected BattleRecordPlayer m_pobjRecordPlayer;
    private BattleCallback m_pfuncCallback;

    public Fighter m_pobjAttacker;
    public Fighter m_pobjDefender;
    public UIButton m_pobjManualButton;
    public UIButton m_pobjAutoButton;
    public Transform m_pobjFSEffectLocator;
    //描述战斗区域
    public UIPanel m_pobjBattleArea;
    private int m_n32Step = 0;
    private int m_n32ReceiveResult = 0;
    private GameObject tempchatui1;

    public Type BattleType { get { return m_eType; } }
    public bool IsBattleStart { get { return m_n32BattleStatus != -1; } }
    public bool IsBattleInProgress { get { return m_n32BattleStatus == 0; } }
    public bool IsBattleFinished { get { return m_n32BattleStatus > 0; } }
    public bool IsAttackerWin { get { return m_n32BattleStatus == 1; } }
    public bool IsDefenderWin { get { return m_n32BattleStatus == 2; } }
    /// <summary>
    /// Every type except Stage lets the player skip to the result once the outcome is known;
    /// StageCounter can skip.
    /// </summary>
    public bool CanSkip { get { return m_eType != Type.Stage; } }
    public IUIWrapper Wrapper { get { return m_pobjRecordPlayer.Wrapper; } }
    /// <summary>
    /// True only in manual mode while a round is waiting for the player's cards.
    /// </summary>
    public bool IsWaitingManualControl { get { return IsManual && m_bWaitingManual; } }
    public bool IsManual { get { return m_bManual; } }

    void OnLoad(UISystem.LoadOperation op)
    {
        // Marks the load as still running. The reply handlers call UISystem.Instance.OnLoadOK when
        // the server answers.
        op.bInLoading = true;
        m_pobjRecordPlayer = GetComponent<BattleRecordPlayer>();

        // The manual button stays disabled until a round ends and OnPlayerFinish enables it.
        m_pobjManualButton.isEnabled = false;
        manuasprite.spriteName = "round_huihejieshu_hui";
        m_bManual = !UserSettings.AutoBattle;
        
        // For example, 1920x1080 gives 1.78 and uses m_Text, while 1024x768 gives 1.33 and uses
        // m_Text1.
        if ((float)Screen.width / Screen.height > 1.7f)
        {
            M_Background.mainTexture = m_Text;
        }
        else
        {
            M_Background.mainTexture = m_Text1;
        }

    }

    void OnGetUserStage(Response ret)
    {
        if (ret.Success == false)
        {
            // A failed reply ends the loading state and closes the screen without starting any
            // battle.
            UISystem.Instance.OnLoadOK(gameObject);
            OnClose();
            return;
        }

        //stage battle start
        StartStageBattle("7", null);
    }

    void InitBattle(BattleCallback callback)
    {
        // Clearing the battle ID makes OnBattleResult treat the next reply as the opening one and
        // set up the fighters again.
        m_pfuncCallback = callback;
        m_strBattleID = string.Empty;
        m_n32BattleStatus = -1;
        m_bWaitingManual = false;

        UISystem.Instance.ShowLoading(gameObject);
    }

    public void StartStageBattle(string stageID, BattleCallback callback)
    {
        // UserData.Instance.BattleType is 1 only for country war; every other start method sets it
        // to 0.
        UserData.Instance.BattleType = 0;
        m_eType = Type.Stage;
        m_strCurrentStageID = stageID;
        InitBattle(callback);
        
        WWWForm form = new WWWForm();
        form.AddField("MapStageDetailId", stageID);
        // The manual flag is sent from the first request, so the server knows whether to stop
        // after a round and wait for cards.
        form.AddField("isManual", m_bManual ? 1 : 0);
        HttpClient.Instance.Request("mapstage.php?do=EditUserMapStages", form, OnBattleResult);
    }

    public void StartFreeBattle(BattleCallback callback,string uid,bool chip)
    {
        m_eType = Type.FreeBattle;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;

        WWWForm form = new WWWForm();
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("Competitor", uid);
        // NoChip is added only when chip is false; otherwise the field is left out.
        if (chip == false)
        {
            form.AddField("NoChip", "1");
        }
        
        HttpClient.Instance.Request("arena.php?do=FreeFight", form, OnBattleResult);
        
        UISystem.Instance.ShowLoading(gameObject);
    }

    public void StartWorldTreeBattle(BattleCallback callback, string uid)
    {
        m_eType = Type.WorldTreeBattle;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;
        
        WWWForm form = new WWWForm();
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("Uid", uid);

        HttpClient.Instance.Request(Url.WORLDTREE_BATTLE,form, OnBattleResult);

        UISystem.Instance.ShowLoading(gameObject);
    }

    public void ThiefBossBattle(BattleCallback callback, int id)
    {
        m_eType = Type.ThiefBossBattle;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;

        WWWForm form = new WWWForm();
        form.AddField("userHydraId", id);

        HttpClient.Instance.Request(Url.GET_GVE_BOSS_FIGHT, form, OnBattleResult);
        UISystem.Instance.ShowLoading(gameObject);
    }

    public void StartSpriteWarBattle(BattleCallback callback, int id)
    {
        m_eType = Type.SpriteWarBattle;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;

        WWWForm form = new WWWForm();
        form.AddField("bossNum", id);
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("isNew", 1);

        HttpClient.Instance.Request(Url.SPRITEWAR_BATTLEINFO, form, OnBattleResult);

        UISystem.Instance.ShowLoading(gameObject);
    }  

    public void StartRankBattle(BattleCallback callback, string rank)
    {
        m_eType = Type.RankBattle;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;

        WWWForm form = new WWWForm();
        form.AddField("CompetitorRank", rank);

        HttpClient.Instance.Request("arena.php?do=RankFight", form, OnBattleResult);

        UISystem.Instance.ShowLoading(gameObject);
    }

    public void StartCountryWarBattle(BattleCallback callback)
    {
        // Country war sends no form, and its reply is also handled differently in OnBattleResult
        // and ShowResult.
        UserData.Instance.BattleType = 1;
        m_eType = Type.CountryWarBattle;
        InitBattle(callback);
        
        HttpClient.Instance.Request("forcefight.php?do=GetFightData", null, OnBattleResult);

        UISystem.Instance.ShowLoading(gameObject);
    }

    public void StartStageCounterBattle(string stageID, BattleCallback callback)
    {
        UserData.Instance.BattleType = 0;
        // StartStageBattle first sets the type to Stage and posts the request, and this line then
        // replaces it with StageCounter. Manual rounds treat both types the same, but StageCounter
        // can be skipped.
        StartStageBattle(stageID, callback);
        m_eType = Type.StageCounter;
    }

    public void StartMazeBattle(MazeShow pMaze, int index, BattleCallback callback)
    {
        m_eType = Type.Maze;
        // Maze battles carry no stage ID, so the maze round sender posts an empty
        // MapStageDetailId.
        m_strCurrentStageID = string.Empty;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;

        WWWForm form = new WWWForm();
        form.AddField("MapStageId", pMaze.MapID);
        form.AddField("manual", m_bManual ? 1 : 0);
        form.AddField("Layer", pMaze.Floor);
        form.AddField("ItemIndex", index);
        
        HttpClient.Instance.Request("maze.php?do=Battle", form, OnBattleResult);
    }

    public void StartBossBattle(BattleCallback callback)
    {
        m_eType = Type.Boss;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;
        HttpClient.Instance.Request("boss.php?do=GetFightData", null, OnBattleResult);
    }

    public void StartThiefBattle(string thiefID, BattleCallback callback)
    {
        m_eType = Type.Thief;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;
        WWWForm form = new WWWForm();
        form.AddField("UserThievesId", thiefID);
        HttpClient.Instance.Request("arena.php?do=ThievesFight", form, OnBattleResult);
    }

    public void StartPVPBattle(BattleCallback callback)
    {
        // No request is sent here, so the status stays -1 until a reply reaches OnBattleResult by
        // some other path.
        m_eType = Type.PVP;
        UserData.Instance.BattleType = 0;
        InitBattle(callback);
    }

    public void StartStageRecord(string url, BattleCallback callback)
    {
        m_eType = Type.StageRecord;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;
        // Takes a complete URL instead of a script path, and the reply is played like any other
        // battle.
        HttpClient.Instance.RequestUrl(url, null, OnBattleResult);
    }

    public void StartFieldOfHonorRecord(string battleId, string LeagueId, BattleCallback callback)
    {
        m_eType = Type.FieldOfHonorRecord;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;
        WWWForm form = new WWWForm();
        form.AddField("BattleId", battleId);
        form.AddField("LeagueId", LeagueId);
        HttpClient.Instance.Request(Url.FIELDOFHONOR_SHOWRECORD, form, OnBattleResult);
    }



    

    /// <summary>
    /// Sends the next stage round with the chosen cards, or an empty string for auto, tagged with
    /// the stored battle ID. The reply comes back to OnBattleResult as a round reply.
    /// </summary>
    void MapManualBattle(string cardIDs)
    {
        if (IsBattleFinished == true)
        {
            DebugLog.LogWarning("Manual Battle when battle is finished!");
            return;
        }

        // Cleared before posting so a second button press does nothing until this round has played
        // out.
        m_bWaitingManual = false;

        // The loading overlay stays up until OnBattleResult calls OnLoadOK.
        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("MapStageDetailId", m_strCurrentStageID);
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("battleid", m_strBattleID);
        form.AddField("stage", cardIDs);

        HttpClient.Instance.Request("mapstage.php?do=Battle", form, OnBattleResult);
    }

    /// <summary>
    /// Same round flow as MapManualBattle but for maze battles. It also refuses to send before the
    /// opening reply has set the status.
    /// </summary>
    void MazeManualBattle(string cardIDs)
    {
        if (IsBattleStart == false || IsBattleFinished == true)
        {
            DebugLog.LogWarning("Manual Battle when battle is finished!");
            return;
        }

        m_bWaitingManual = false;

        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("manual", m_bManual ? 1 : 0);
        form.AddField("battleid", m_strBattleID);
        form.AddField("MapStageDetailId", m_strCurrentStageID);
        form.AddField("stage", cardIDs);

        HttpClient.Instance.Request("maze.php?do=ManualBattle", form, OnBattleResult);
    }

    /// <summary>
    /// Round sender for free battles. Unlike the stage and maze senders, it posts no stage ID.
    /// </summary>
    void FreeBattleManualBattle(string cardIDs)
    {
        if (IsBattleStart == false || IsBattleFinished == true)
        {
            DebugLog.LogWarning("Manual Battle when battle is finished!");
            return;
        }

        m_bWaitingManual = false;

        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("manual", m_bManual ? 1 : 0);
        form.AddField("battleid", m_strBattleID);
        form.AddField("stage", cardIDs);

        HttpClient.Instance.Request("arena.php?do=FreeFightManual", form, OnBattleResult);
    }

    /// <summary>
    /// Round sender for world-tree battles. It uses the isManual field name, while maze and free
    /// battles use manual.
    /// </summary>
    void WorldTreeManuanlBattleBattle(string cardIDs)
    {
        if (IsBattleStart == false || IsBattleFinished == true)
        {
            DebugLog.LogWarning("Manual Battle when battle is finished!");
            return;
        }

        m_bWaitingManual = false;

        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("battleid", m_strBattleID);
        form.AddField("stage", cardIDs);

        HttpClient.Instance.Request(Url.WORLDTREE_MANUALLBATTLE, form, OnBattleResult);
    }

    /// <summary>
    /// Round sender for sprite-war boss battles. Like the opening request, it includes isNew.
    /// </summary>
    void SpriteWarManuanlBattleBattle(string cardIDs)
    {
        if (IsBattleStart == false || IsBattleFinished == true)
        {
            DebugLog.LogWarning("Manual Battle when battle is finished!");
            return;
        }

        m_bWaitingManual = false;

        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("battleid", m_strBattleID);
        form.AddField("stage", cardIDs);
        form.AddField("isNew", 1);

        HttpClient.Instance.Request(Url.SPRITEWAR_BATTLEMANUAL, form, OnBattleResult);
    }

    /// <summary>
    /// Unlike most start methods, this shows the loading overlay before building the form.
    /// </summary>
    public void StartSpriteWarThieveBattle(string idx,BattleCallback callback)
    {
        m_eType = Type.SpriteWarThieveBattle;
        InitBattle(callback);
        UserData.Instance.BattleType = 0;
        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("gnomeNum", idx);
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("isNew", 1);
        HttpClient.Instance.Request(Url.SPRITEWAR_THIEVEBATLEFIGHT, form, OnBattleResult);
    }

    /// <summary>
    /// This path skips the started and finished checks the other manual senders make. It
    /// clears m_bWaitingManual before sending.
    /// </summary>
    void StartSpriteWarThieveManualBattle(string cardIDs)
    {
        m_eType = Type.SpriteWarThieveBattle;
        m_bWaitingManual = false;
        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("isManual", m_bManual ? 1 : 0);
        form.AddField("battleid", m_strBattleID);
        form.AddField("stage", cardIDs);
        form.AddField("isNew", 1);

        HttpClient.Instance.Request(Url.SPRITEWAR_THIEVEBATTLE, form, OnBattleResult);
    }

    /// <summary>
    /// Passes the same checks and clears the waiting flag, but posts no request.
    /// </summary>
    void PVPManualBattle(string cardIDs)
    {
        if (IsBattleStart == false || IsBattleFinished == true)
        {
            DebugLog.LogWarning("Manual Battle when battle is finished!");
            return;
        }

        m_bWaitingManual = false;

        UISystem.Instance.ShowLoading(gameObject);
    }

    /// <summary>
    /// Keeps the opening reply's data for the whole battle, because ShowResult needs both players'
    /// nicknames after later round replies have replaced the other fields.
    /// </summary>
    private LitJson.JsonData retgolab = null;
    /// <summary>
    /// Handles both the opening reply and each round reply. A failure restores a state the player
    /// can act from. A success updates status, record and result, sets the buttons and starts
    /// playback.
    /// </summary>
    void OnBattleResult(Response ret)
    {
        // The loading overlay is removed whether or not the request succeeded.
        UISystem.Instance.OnLoadOK(gameObject);

        if (ret.Success == false)
        {
            // With no successful reply yet there is nothing to show, so the screen closes and the
            // callback fires.
            if (IsBattleStart == false)
            {
                OnClose();
            }
			else if (m_bManual)
			{
				// In manual mode the wait is restored and the button enabled again, so the player
				// can resend the round.
				m_bWaitingManual = true;
				m_pobjManualButton.isEnabled = true;
			}
			else
			{
				// A failed auto round switches back to manual mode.
				m_bManual = true;
			}

            // Error type "2048" always closes the window and tells the UI to return to the sprite
            // war boss view. The window is closed here unless the first branch above already closed it.
            if (ret.ErrorType != null && ret.ErrorType == "2048")
            {
                if (IsBattleStart)
                {
                    OnClose();
                }
                UISystem.Instance.BroadcastMessage("OnSpriteWarBossReturn");
            }

            return;
        }

        DebugLog.Log(ret.ToJson());

        if (m_eType == Type.CountryWarBattle)
        {
            UISystem.Instance.BroadcastMessage("StopFightRequestWait");
        }

        // Marks the player as in battle; OnClose clears it again.
        UserData.Instance.InBattle = true;

        m_n32ReceiveResult++;
			
        // An empty ID means this is the opening reply, because InitBattle cleared it.
        if (string.IsNullOrEmpty(m_strBattleID))
        {
            //战斗开始
            retgolab = ret.Data;
            m_strBattleID = ret.Data["BattleId"].ToString();
            if (m_eType == Type.CountryWarBattle)
            {
                // If the local player is the server's defender, the Fighter first held in
                // m_pobjAttacker gets the local player's data, and swapping the fields makes them
                // match the server's roles again. IsAttackerWin keeps the server's meaning, and
                // ShowResult inverts it for a defending player.
                if (retgolab["AttackPlayer"]["NickName"].ToString() == UserData.Instance.Info.NickName)
                {
                    m_pobjAttacker.Init(ret.Data["AttackPlayer"]);
                    m_pobjDefender.Init(ret.Data["DefendPlayer"]);
                }
                else
                {
                    m_pobjAttacker.Init(ret.Data["DefendPlayer"]);
                    m_pobjDefender.Init(ret.Data["AttackPlayer"]);
                    Fighter temp = m_pobjAttacker;
                    m_pobjAttacker = m_pobjDefender;
                    m_pobjDefender = temp;
                }
            }
            else
            {
                m_pobjAttacker.Init(ret.Data["AttackPlayer"]);
                m_pobjDefender.Init(ret.Data["DefendPlayer"]);

            }

			// Combat music starts only on the opening reply.
			ResourceSystem.Load("Sound/bgm_combat", asset => {
                AudioSystem.PlayBGM(asset as AudioClip);
            });
        }
        else
        {
            // A round reply must match the stored battle ID, or the screen closes without using
            // it.
            UISystem.Instance.BroadcastMessage("ClearEnterCard");
            if (m_strBattleID != ret.Data["BattleId"].ToString())
            {
                OnClose();
                return;
            }
        }

        // For example, Win "0" leaves the battle in progress and waiting for another round, while
        // "1" or "2" finishes it.
        m_n32BattleStatus = int.Parse(ret.Data["Win"].ToString());
        m_pobjRecord = ret.Data["Battle"];
        // Country war replies use a lower-case extData key; all other types use ExtData.
        if (m_eType == Type.CountryWarBattle)
        {
            m_pobjResult = ret.Data["extData"];
        }
        else
        {
            m_pobjResult = ret.Data["ExtData"];
        }
        // Award cards and chips are copied into the result object so that the callback in OnClose
        // receives them too.
        if (ret.Data.Contains("AwardCards"))
        {
            m_pobjResult["AwardCards"] = ret.Data["AwardCards"];
        }
        
        if(ret.Data.Contains("AwardCardChips"))
        {
            m_pobjResult["AwardCardChips"] = ret.Data["AwardCardChips"];
        }

        // The manual button's sprite shows its current role: inactive round end, skip, or ready
        // for the next round.
        UISprite sprite = m_pobjManualButton.tweenTarget.GetComponent<UISprite>();
        // Once finished, auto is turned off and disabled. The manual button becomes a skip button
        // only when CanSkip allows it.
        if (IsBattleFinished)
        {
            m_bManual = false;
            m_bWaitingManual = false;
            m_pobjAutoButton.isEnabled = false;
            autosprite.spriteName = "round_zidong_hui";

            if (CanSkip)
            {
                m_pobjManualButton.isEnabled = true;
                sprite.spriteName = "round_tiaoguo_btn";
            }
            else
            {
                m_pobjManualButton.isEnabled = false;
                sprite.spriteName = "round_huihejieshu_hui";
            }
        }
        else
        {
            // While rounds remain, auto is offered and the manual button stays disabled until
            // playback of this round ends.
            m_pobjAutoButton.isEnabled = true;
            autosprite.spriteName = "round_zidongzhandou";
            m_pobjManualButton.isEnabled = false;
            sprite.spriteName = "round_huihejieshu_hui";
        }

        // Plays the record of the latest reply.
        m_pobjRecordPlayer.Play(m_pobjRecord);

        // Notifies the guide system that the battle screen is active, passing the record player's
        // UI wrapper.
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterBattleUI, Wrapper);
    }

    /// <summary>
    /// With a finished, skippable battle this pauses playback and opens the result. Otherwise, in
    /// manual mode and only while waiting, it sends the attacker's selected cards through the
    /// sender that matches the type.
    /// </summary>
    public void OnManualBattle()
    {
        // 进入第一场战斗的时候
        if (UserData.Instance.Info.FreshStep.Count == 0)
        {
            MixpanelControlInterface.Instance.SendEvent("112_1_tap_attack");
            // 玩家在第一次进入战斗界面，点击战斗的时候
            FlurryControlInterface.flurryTrackEvent("112_1_tap_attack");
        }
        if (IsBattleFinished == true && CanSkip == true)
        {
            m_pobjRecordPlayer.Pause();
            ShowResult();
            return;
        }

        // Presses outside a manual wait are ignored, including presses while a round request is
        // pending.
        if (IsManual == false || IsWaitingManualControl == false)
        {
            return;
        }

        // Types with no matching branch send nothing, but the broadcast and guide event below
        // still run.
        if (m_eType == Type.Stage || m_eType == Type.StageCounter)
        {
            MapManualBattle(m_pobjAttacker.ManualCards);
        }
        else if (m_eType == Type.Maze)
        {
            MazeManualBattle(m_pobjAttacker.ManualCards);
        }
        else if (m_eType == Type.FreeBattle )
        {
            FreeBattleManualBattle(m_pobjAttacker.ManualCards);
        }
        else if (m_eType == Type.WorldTreeBattle)
        {
            WorldTreeManuanlBattleBattle(m_pobjAttacker.ManualCards);
        }
        else if (m_eType == Type.SpriteWarBattle)
        {
            SpriteWarManuanlBattleBattle(m_pobjAttacker.ManualCards);
        }
        else if (m_eType == Type.SpriteWarThieveBattle)
        {
            StartSpriteWarThieveManualBattle(m_pobjAttacker.ManualCards);
        }

        UISystem.Instance.BroadcastMessage("FightCardClearActive");
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickButtonManualBattle,Wrapper);
    }

    /// <summary>
    /// Switches to auto mode and sends an empty card list through the same round senders. The flag
    /// is cleared first, so the request carries a manual value of 0.
    /// </summary>
    public void OnAutoBattle()
    {
        // 进入自动战斗的时候
        if (UserData.Instance.Info.FreshStep.Count == 0)
        {
            // 玩家在第一次进入战斗界面，点击自动战斗
            MixpanelControlInterface.Instance.SendEvent("112_2_tap_auto");
            FlurryControlInterface.flurryTrackEvent("112_2_tap_auto");
        }
        // Ignored if already in auto mode, so the switch and its request happen at most once per
        // manual period.
        if (IsManual == false)
        {
            return;
        }
        m_bManual = false;

        if (m_eType == Type.Stage || m_eType == Type.StageCounter)
        {
            MapManualBattle(string.Empty);
        }
        else if (m_eType == Type.Maze)
        {
            MazeManualBattle(string.Empty);
        }
        else if (m_eType == Type.FreeBattle)
        {
            FreeBattleManualBattle(string.Empty);
        }
        else if (m_eType == Type.WorldTreeBattle)
        {
            WorldTreeManuanlBattleBattle(string.Empty);
        }
        else if (m_eType == Type.SpriteWarBattle)
        {
            SpriteWarManuanlBattleBattle(string.Empty);
        }
        else if (m_eType == Type.SpriteWarThieveBattle)
        {
            StartSpriteWarThieveManualBattle(string.Empty);
        }

        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickButtonAutoBattle);
    }

    /// <summary>
    /// Switches the manual button's sprite between two states. It only logs an error in auto mode.
    /// </summary>
    public void ActiveManual(bool active)
    {
        if (m_bManual == false)
        {
            DebugLog.LogError("Active manual in auto mode");
            return;
        }

        UISprite sprite = m_pobjManualButton.tweenTarget.GetComponent<UISprite>();
        if (active)
        {
            sprite.spriteName = "round_kaishigongji";
        }
        else
        {
            sprite.spriteName = "round_huihejieshu";
        }
    }

    /// <summary>
    /// When the battle has a winner this opens the result box. Otherwise it starts a manual wait
    /// and enables the round-end button.
    /// </summary>
    public void OnPlayerFinish()
    {
        // This counter is only incremented here.
        m_n32Step++;
        if (IsBattleFinished == true)
        {
            ShowResult();
        }
        else
        {
            m_bWaitingManual = true;
            UISprite sprite = m_pobjManualButton.tweenTarget.GetComponent<UISprite>();
            sprite.spriteName = "round_huihejieshu";
            m_pobjManualButton.isEnabled = true;
        }
    }

    /// <summary>
    /// Opens the result message box and fills it for the battle type, using m_pobjResult, retgolab
    /// and the win state.
    /// </summary>
    public void ShowResult()
    {
        // Sets the time scale back to 1 before the result box opens.
        Time.timeScale = 1.0f;
        string name = "CommonWindows/Battle_NewResult_MsgBox";
        UISystem.Instance.CreateMessageBox(name, UISystem.Layer.Layer_MessageBox_Top, layer =>
            {
                Battle_NewResult_MsgBox box = layer.GetComponent<Battle_NewResult_MsgBox>();
                // 玩家第一次完成第二场战斗，点击手动完成战斗，在弹出战斗结算界面时上报
                
                    if (UserData.Instance.Info.FreshStep.Count == 2 && UserData.Instance.Info.Exp <= 200)
                    {
                        MixpanelControlInterface.Instance.SendEvent("117_Frame_TutorialFinish");
                        FlurryControlInterface.flurryTrackEvent("117_Frame_TutorialFinish");
                        MATPlugins.MATtrackAction("Tutorialfinish", 0, null);
                        Adjust.trackEvent("TutorialFinish", null);
                    }
                
                

                // In country war the box shows the local player's outcome, so a player on the
                // defending side gets the inverse of IsAttackerWin.
                if (m_eType == Type.CountryWarBattle)
                {
                    if (retgolab["AttackPlayer"]["NickName"].ToString() == UserData.Instance.Info.NickName)
                    {
                        box.Init(IsAttackerWin);
                    }
                    else
                    {
                        box.Init(!IsAttackerWin);
                    }
                }
                else
                {
                    box.Init(IsAttackerWin);
                }
                // Stage coins and experience are summed from the Bonus, FirstBonusWin and addBonus
                // lists. Entries are strings such as Coins_50 or Exp_20, and other entries are
                // ignored. For example, Bonus [Coins_50, Exp_20] plus FirstBonusWin [Coins_100]
                // gives 150 coins and 20 experience.
                if (m_eType == Type.Stage || m_eType == Type.StageCounter)
                {
                    //双倍物品偶尔出现问题的解决方案
                    int coin = 0;
                    int exp = 0;

                    if (m_pobjResult["Bonus"] != null && m_pobjResult["Bonus"].Count > 0)
                    {
                        for (int i = 0; i < m_pobjResult["Bonus"].Count; i++)
                        {
                            string result = m_pobjResult["Bonus"][i].ToString();
                            if (result.StartsWith("Coins"))
                            {
                                coin += int.Parse(result.Replace("Coins_", string.Empty));
                            }
                            else if (result.StartsWith("Exp"))
                            {
                                exp += int.Parse(result.Replace("Exp_", string.Empty));
                            }
                        }
                    }
                    if (m_pobjResult.Contains("FirstBonusWin"))
                    {
                        if (m_pobjResult["FirstBonusWin"].Count > 0)
                        {
                            for (int i = 0; i < m_pobjResult["FirstBonusWin"].Count; i++)
                            {
                                string result = m_pobjResult["FirstBonusWin"][i].ToString();
                                if (result.StartsWith("Coins"))
                                {
                                    coin += int.Parse(result.Replace("Coins_", string.Empty));
                                }
                                else if (result.StartsWith("Exp"))
                                {
                                    exp += int.Parse(result.Replace("Exp_", string.Empty));
                                }
                            }
                        }
                    }
                    
                    if (m_pobjResult.Contains("addBonus"))
                    {
                        if (m_pobjResult["addBonus"].Count > 0)
                        {
                            for (int i = 0; i < m_pobjResult["addBonus"].Count; i++)
                            {
                                string result = m_pobjResult["addBonus"][i].ToString();
                                if (result.StartsWith("Coins"))
                                {
                                    coin += int.Parse(result.Replace("Coins_", string.Empty));
                                    
                                }
                                else if (result.StartsWith("Exp"))
                                {
                                    exp += int.Parse(result.Replace("Exp_", string.Empty));
                                }
                            }
                        }
                    }
                    
                    box.SetCoins(coin);
                    box.SetExp(exp);

                    MapDataBase.StageData stage = Singleton<MapDataBase>.Instance.GetStageData(m_strCurrentStageID);
                    UserStage myStage = UserData.Instance.Stages.GetStage(m_strCurrentStageID);
                    // The level shown is the one after the player's current stars, and a stage
                    // with no record counts as level 1. For example, with 2 stars and LevelCount
                    // 3, levelId is 3 and level index 2 is read. With 3 stars, levelId is 4, which
                    // is beyond the count.
                    int levelId = 0;
                    if (myStage == null)
                    {
                        levelId = 1;
                    }
                    else
                    {
                        levelId = myStage.Star + 1;
                    }
                    // Counter stages and stages past their last level show hint "0" instead of a
                    // condition.
                    if (myStage != null && myStage.hasCounter || levelId > stage.LevelCount)
                    {
                        box.SetHint("0");
                    }
                    else
                    {
                        if (IsAttackerWin)
                        {
                            // On a win, the next level's achievement text is shown, marked as met
                            // when StarUp is 1. On a loss, that level's hint is shown.
                            box.SetCondition(stage.GetLevel(levelId - 1).AchievementText, int.Parse(m_pobjResult["StarUp"].ToString()) == 1);
                        }
                        else
                        {
                            box.SetHint(stage.GetLevel(levelId - 1).Hint);
                        }
                    }
                }
                else if (m_eType == Type.CountryWarBattle)
                {
                    // Honor comes from attack_award or defend_award depending on the local
                    // player's side. If parsing fails, TryParse leaves mtemp at 0, so 0 is shown.
                    int toal = 0;
                    if (retgolab["AttackPlayer"]["NickName"].ToString() == UserData.Instance.Info.NickName)
                    {
                        int mtemp = 0;
                        if (int.TryParse(m_pobjResult["attack_award"].ToString(), out mtemp))
                        {
                            box.SetRongyu(mtemp);
                        }
                        else
                        {
                            box.SetRongyu(mtemp);
                        }
                    }
                    else
                    {
                        int mtemp = 0;
                        if (int.TryParse(m_pobjResult["defend_award"].ToString(), out mtemp))
                        {
                            box.SetRongyu(mtemp);
                        }
                        else
                        {
                            box.SetRongyu(mtemp);
                        }
                    }
                    
                }
                else if (m_eType == Type.Maze || m_eType == Type.SpriteWarBattle || m_eType == Type.SpriteWarThieveBattle)
                {
                    // These types read coins and experience from the Award object of the result.
                    box.SetCoins(int.Parse(m_pobjResult["Award"]["Coins"].ToString()));
                    box.SetExp(int.Parse(m_pobjResult["Award"]["Exp"].ToString()));
                    box.SetHint("0");
                }
                else if (m_eType == Type.FreeBattle || m_eType == Type.StageRecord)
                {
                    // Free battles and replays grant nothing, so zeros are shown.
                    box.SetCoins(0);
                    box.SetExp(0);
                    box.SetHint("0");
                }
                else if (m_eType == Type.RankBattle)
                {
                    // Players whose LegionID is not 0 see experience, coins and resources as text.
                    // Other players see parsed coins and experience only.
                    if (UserData.Instance.Legion.LegionID != 0)
                    {
                        box.SetRankGroup(m_pobjResult["Award"]["Exp"].ToString(), m_pobjResult["Award"]["Coins"].ToString(), m_pobjResult["Award"]["Resources"].ToString());
                    }
                    else
                    {
                        box.SetCoins(int.Parse(m_pobjResult["Award"]["Coins"].ToString()));
                        box.SetExp(int.Parse(m_pobjResult["Award"]["Exp"].ToString()));
                    }
                    box.SetHint("0");
                }
                else if (m_eType == Type.Boss || m_eType == Type.Thief)
                {
                    box.SetCoins(int.Parse(m_pobjResult["Award"]["Coins"].ToString()));
                    box.SetExp(int.Parse(m_pobjResult["Award"]["Exp"].ToString()));

                    // Boss battles also show honor, while thief battles show hint "0" instead.
                    if (m_eType == Type.Boss)
                    {
                        box.SetHornor(int.Parse(m_pobjResult["Award"]["Honor"].ToString()));
                    }
                    else
                    {
                        box.SetHint("0");
                    }
                }
                else if (m_eType == Type.WorldTreeBattle)
                {
                    DebugLog.Log(m_pobjResult.ToJson());
                    // World-tree results show item score, combo count and combo score. A condition
                    // is added only when AchievementDesc is present.
                    int propScore = int.Parse(m_pobjResult["Score"].ToString());
                    int steps = int.Parse(m_pobjResult["Combo"].ToString());
                    int stepScore = int.Parse(m_pobjResult["ComboScore"].ToString());

                    box.SetWorldTreeResult(propScore, steps, stepScore);

                    if (m_pobjResult.Contains("AchievementDesc"))
                    {
                        box.SetCondition(m_pobjResult["AchievementDesc"].ToString(), int.Parse(m_pobjResult["Achievement"].ToString()) == 1);
                    }
                    else
                    {
                        box.SetHint("0");
                    }
                }
                else if (m_eType == Type.ThiefBossBattle)
                {
                    DebugLog.Log(m_pobjResult.ToJson());
                    string attackPoint = m_pobjResult["Award"]["attackPoint"].ToString();
                    string coins = m_pobjResult["Award"]["Coins"].ToString();
                    int afterCDTime = int.Parse(m_pobjResult["Award"]["mvpCDTime"].ToString());
                    // A zero mvpCDTime is shown as "0"; any other value is formatted from seconds
                    // by Common.SecondToStrTime.
                    if (afterCDTime == 0)
                    {
                        box.SetThiefBossResult(coins, attackPoint, "0");
                    }
                    else
                    {
                        string afterCDTimeStr = Common.SecondToStrTime(afterCDTime);
                        box.SetThiefBossResult(coins, attackPoint, afterCDTimeStr);
                    }
                    // Positive coin awards from the boss fight are added to the local coin total
                    // here.
                    if (int.Parse(coins) > 0)
                    {
                        UserData.Instance.Info.Coins += int.Parse(coins);
                    }
                    box.SetHint("0");
                }
                else if (m_eType == Type.FieldOfHonorRecord)
                {
                    box.SetHint("0");
                    // The winner's nickname goes first: the attacker's when IsAttackerWin is true,
                    // otherwise the defender's.
                    if (IsAttackerWin)
                    {
                        box.SetFieldOfHonor(retgolab["AttackPlayer"]["NickName"].ToString(), retgolab["DefendPlayer"]["NickName"].ToString());
                    }
                    else
                    {
                        box.SetFieldOfHonor(retgolab["DefendPlayer"]["NickName"].ToString(), retgolab["AttackPlayer"]["NickName"].ToString());
                    }
                    
                }
                else
                {
                    box.SetHint("0");
                }

                // The box reports its button result through OnMessageBoxCallback.
                box.SetCallback(OnMessageBoxCallback);
            });
    }

    /// <summary>
    /// Leaves the battle screen. It restores the main music, goes back in the UI stack, clears
    /// InBattle and unloads unused assets, then invokes the callback.
    /// </summary>
    public void OnClose()
    {
        ResourceSystem.Load("Sound/bgm_main", asset =>
        {
            AudioSystem.PlayBGM(asset as AudioClip);
        });
        // Guards the Backward call against the game object being null.
        if (gameObject != null)
        {
            UISystem.Instance.Backward(gameObject);
        }

        UserData.Instance.InBattle = false;
        Resources.UnloadUnusedAssets();

        if (m_pfuncCallback != null)
        {
            // The callback gets the attacker's win state and the latest result, which may still be
            // null if no reply succeeded.
            m_pfuncCallback(IsAttackerWin, m_pobjResult);
        }
    }
    /// <summary>
    /// Defers the sprite-war exit to the next tick through GameClient.Instance.NextTick.
    /// </summary>
    private void OnSpriteWarBattleByChat()
    {
        GameClient.Instance.NextTick(OndoSpriteWarChatInfo);
    }
    /// <summary>
    /// Makes the same exit as OnClose but invokes no callback. It then opens an alpha message box
    /// and tells the UI to go back to the sprite war boss view.
    /// </summary>
    private void OndoSpriteWarChatInfo()
    {
        ResourceSystem.Load("Sound/bgm_main", asset =>
        {
            AudioSystem.PlayBGM(asset as AudioClip);
        });
        if (gameObject != null)
        {
            UISystem.Instance.Backward(gameObject);
        }

        UserData.Instance.InBattle = false;
        Resources.UnloadUnusedAssets();

        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer =>
        {
            Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
            box.Init("SpriteWarError", "dialog_sclose");
        });

        UISystem.Instance.BroadcastMessage("OnSpriteWarBossReturn");
    }

    /// <summary>
    /// Coroutine form of the exit: it waits for Resources.UnloadUnusedAssets to complete before
    /// going back, clearing InBattle and invoking the callback.
    /// </summary>
    private System.Collections.IEnumerator Finish()
    {
        yield return  Resources.UnloadUnusedAssets(); 
        UISystem.Instance.Backward(gameObject);

        UserData.Instance.InBattle = false;

        if (m_pfuncCallback != null)
        {
            m_pfuncCallback(IsAttackerWin, m_pobjResult);
        }
    }

    /// <summary>
    /// Result buttons 0 and 1 close the battle; any other value leaves the screen open.
    /// </summary>
    void OnMessageBoxCallback(int ret)
    {
        if (ret == 0 || ret == 1)
        {
            OnClose();
        }
    }

}
