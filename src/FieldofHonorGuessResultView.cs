/*
 * Pops up the result of the player's bet for a league round, at most once per league, round and
 * user on this device. Init stores four bracket result lists. It then either reads the current bet
 * history or, when that is empty and the league id is above 1, fetches the previous league's round
 * results and history. FindRoundIsSeeBattle picks the latest round that was bet on and hides the
 * view if that result was already shown. Otherwise ShowView marks the result as seen in
 * PlayerPrefs, and SetData fills the labels, the win or fail art, the replay battle id, the odds
 * and the winner's avatar. OnSeeBattleData replays the stored battle.
 */
using UnityEngine;
using LitJson;
public class FieldofHonorGuessResultView : MonoBehaviour {
	public UILabel m_Label_CurrentInfo;
	public UILabel m_Label_GuessNum;
	public UILabel m_Label_GuessRate;
	public UILabel m_Label_GuessGet;
	public UISprite m_Sprite_SuccessOrFail;
	public UILabel m_label_UserName;
	public UITexture m_Texture_UserIcon;
    public UITexture m_Texture_SuccessOrFail;
    public Texture m_Texture_Fail;
    public Texture m_Texture_Success;
	/// <summary>
	/// League id whose result is shown. FindRoundIsSeeBattle lowers it by one for previous-league
	/// data, and it is part of the PlayerPrefs key and is passed to the replay.
	/// </summary>
	private string Str_ShowId;
    /// <summary>
    /// Battle id chosen in SetData for the displayed round; OnSeeBattleData reads it to start the
    /// replay.
    /// </summary>
    private string Str_BattleId;
	private string Str_Success = "title4_2";
	private string Str_Fail = "title4_5";
    /// <summary>
    /// Prefix for the PlayerPrefs keys built by SaveData and GetData.
    /// </summary>
    private string Str_Key = "FieldOfHonorBattleKey";
    /// <summary>
    /// Bracket result lists, set by Init or, for the previous league, by OnGuessInfoBack. SetData
    /// searches them by user Uid.
    /// </summary>
    private JsonData Head8Data;
    private JsonData Head4Data;
    private JsonData Head2Data;
    private JsonData Head1Data;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Init(string id,JsonData h8,JsonData h4,JsonData h2,JsonData h1)
	{
        Head8Data = h8;
        Head4Data = h4;
        Head2Data = h2;
        Head1Data = h1;
		Str_ShowId = id;
        // Only the current league shows a result; any other id hides the view.
        if (FieldOfHonorModal.Instance.LeagueCurrentId == id)
        {
            // Local bet history is used directly for the current league, with showCurrent true so
            // the shown id is kept.
            if (FieldOfHonorModal.Instance.CurrentBetHistoryLogs != null && FieldOfHonorModal.Instance.CurrentBetHistoryLogs.Count > 0)
            {
                FindRoundIsSeeBattle(FieldOfHonorModal.Instance.CurrentBetHistoryLogs,true);
            }
            else
            {
                // With no local history, the previous league's data is requested; e.g. id "5"
                // sends LeagueId 4. League 1 has no previous league, so the view hides.
                if (int.Parse(id) > 1)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("LeagueId", int.Parse(id) -1);
                    HttpClient.Instance.Request(Url.FIELDOFHONOR_LASTINFO, form, OnGuessInfoBack);
                }
                else
                {
                    OnClose();
                }
            }
        }
        else
        {
            OnClose();
        }
	}

    /// <summary>
    /// 根据我投注记录查找第几轮结果有看过战报，或者有未读的，跳过已读的
    /// </summary>
    private void FindRoundIsSeeBattle(JsonData Log,bool showCurrent)
    {
        // Previous-league data arrives with showCurrent false, so the id is decremented (e.g. "5"
        // becomes "4"). This keeps the seen key and the replay tied to that league.
        if (!showCurrent)
        {
            Str_ShowId = (int.Parse(Str_ShowId) - 1).ToString();
        }
        // Rounds are searched from 3 down to 1, so the latest round with a bet wins. Only the
        // first history entry for that round is used, and the method returns after showing or
        // hiding the view. If no entry has round 1, 2 or 3, the view's active state is left as it
        // was.
        int id = 3;
        for (int i = 0; i < Log.Count; i++)
        {
            int round = int.Parse(Log[i]["Round"].ToString());
            if (id == round)
            {
                if (GetData(Str_ShowId, round.ToString()))
                {
                    OnClose();
                }
                else
                {
                    ShowView(Str_ShowId, round,Log[i]);
                }
                return;
            }
        }

        id = 2;
        for (int i = 0; i < Log.Count; i++)
        {
            int round = int.Parse(Log[i]["Round"].ToString());
            if (id == round)
            {
                if (GetData(Str_ShowId, round.ToString()))
                {
                    OnClose();
                }
                else
                {
                    ShowView(Str_ShowId, round, Log[i]);
                }
                return;
            }
        }

        id = 1;
        for (int i = 0; i < Log.Count; i++)
        {
            int round = int.Parse(Log[i]["Round"].ToString());
            if (id == round)
            {
                if (GetData(Str_ShowId, round.ToString()))
                {
                    OnClose();
                }
                else
                {
                    ShowView(Str_ShowId, round, Log[i]);
                }
                return;
            }
        }
    }
    /// <summary>
    /// 从服务端获取信息返回
    /// </summary>
    private void OnGuessInfoBack(Response res)
    {
        // A null response does nothing; a response that is not successful also returns without
        // hiding the view.
        if (res == null)
            return;
        if (res.Success)
        {
            // RoundResult entries fill the bracket lists in order. With one entry, or more than
            // four, only the first list is replaced, and the other lists keep what Init stored.
            Head8Data = res.Data["Info"]["RoundResult"][0];
            if (res.Data["Info"]["RoundResult"].Count == 2)
            {
                Head4Data = res.Data["Info"]["RoundResult"][1];
            }
            else if (res.Data["Info"]["RoundResult"].Count == 3)
            {
                Head4Data = res.Data["Info"]["RoundResult"][1];
                Head2Data = res.Data["Info"]["RoundResult"][2];
            }
            else if (res.Data["Info"]["RoundResult"].Count == 4)
            {
                Head4Data = res.Data["Info"]["RoundResult"][1];
                Head2Data = res.Data["Info"]["RoundResult"][2];
                Head1Data = res.Data["Info"]["RoundResult"][3];
            }
            // Without a BetHistory entry there is no bet to report, so the view hides.
            if (res.Data.Contains("BetHistory"))
            {
                FindRoundIsSeeBattle(res.Data["BetHistory"], false);
            }
            else
            {
                OnClose();
            }
        }
    }
	/// <summary>
	/// 关闭窗体
	/// </summary>
	private void OnClose()
	{
		gameObject.SetActive(false);
	}
    /// <summary>
    /// 显示所有数值
    /// </summary>
	private void ShowView(string id,int Round,JsonData Data)
	{
		gameObject.SetActive(true);
        // The result is marked as seen before it is filled in, so GetData hides it on the next
        // Init for the same league, round and user.
        SaveData(id, Round.ToString());
        // The info text is looked up per round, e.g. round 2 uses the key
        // "FieldofHonorResultInfo2", with the league id filled into it.
        m_Label_CurrentInfo.text = Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldofHonorResultInfo" + Round), new string[] { id });
        SetData(Data, Round);
	}
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="da"></param>
    /// <param name="round"></param>
    private void SetData(JsonData da,int round)
    {
        m_label_UserName.text = da["WinnerNick"].ToString();
        m_Label_GuessNum.text = da["LeaguePoint"].ToString();
        m_Label_GuessGet.text = da["Reward"].ToString();
        // In rounds 1 to 3 this value is overwritten with "0" and then the odds. For any other
        // round it is what reaches the clamp below.
        m_Label_GuessRate.text = (float.Parse("1") / float.Parse("3")).ToString();
        string winner = da["Winner"].ToString();
        // Round 1 is a success if the bet's winner appears in Head4Data. The winner's position in
        // Head8Data picks the replayed battle, and index stays 0 if the winner is not found there.
        if (round == 1) 
        {
            if (Head4Data != null)
            {
                // Fail art is set first and switched to success only when the winner's Uid is
                // found.
                m_Texture_SuccessOrFail.mainTexture = m_Texture_Fail;
                m_Sprite_SuccessOrFail.spriteName = Str_Fail;
                for (int i = 0; i < Head4Data.Count; i++)
                {
                    if (Head4Data[i]["BattleInfo"]["User"]["Uid"].ToString() == winner)
                    {
                        m_Texture_SuccessOrFail.mainTexture = m_Texture_Success;
                        m_Sprite_SuccessOrFail.spriteName = Str_Success;
                        break;
                    }
                }
                int index = 0;
                for (int i = 0; i < Head8Data.Count; i++)
                {
                    if (Head8Data[i]["BattleInfo"]["User"]["Uid"].ToString() == winner)
                    {
                        index = i;
                        break;
                    }
                }
                // Two adjacent positions share one battle, so position i reads entry i/2; e.g.
                // index 5 reads Head4Data[2].
                if (index == 0 || index == 1)
                {
                    Str_BattleId = Head4Data[0]["BattleId"].ToString();
                }
                else if (index == 2 || index == 3)
                {
                    Str_BattleId = Head4Data[1]["BattleId"].ToString();
                }
                else if (index == 4 || index == 5)
                {
                    Str_BattleId = Head4Data[2]["BattleId"].ToString();
                }
                else if (index == 6 || index == 7)
                {
                    Str_BattleId = Head4Data[3]["BattleId"].ToString();
                }
            }
            else
            {
                // Hiding here does not end the method; the rate and avatar below are still set.
                OnClose();
            }
            // The odds come from the winner's entry in Head8Data. BetOdds is cut to its first four
            // characters (e.g. "1.8765" shows "1.87"); without BetOdds, Reward divided by
            // LeaguePoint is cut the same way. If the winner is not found, the text stays "0".
            m_Label_GuessRate.text = "0";
            if (Head8Data != null)
            {
                for (int i = 0; i < Head8Data.Count; i++)
                {
                    if (Head8Data[i]["BattleInfo"]["User"]["Uid"].ToString() == winner)
                    {
                        if (Head8Data[i].Contains("BetOdds"))
                        {
                            if (Head8Data[i]["BetOdds"].ToString().Length > 4)
                            {
                                m_Label_GuessRate.text = Head8Data[i]["BetOdds"].ToString().Substring(0, 4);
                            }
                            else
                            {
                                m_Label_GuessRate.text = Head8Data[i]["BetOdds"].ToString();
                            }
                        }
                        else
                        {
                            m_Label_GuessRate.text = (float.Parse(da["Reward"].ToString()) / float.Parse(da["LeaguePoint"].ToString())).ToString();
                            if (m_Label_GuessRate.text.Length > 4)
                            {
                                m_Label_GuessRate.text = m_Label_GuessRate.text.Substring(0, 4);
                            }
                        }
                        break;
                    }
                }
            }
        }
        else if (round == 2)
        {
            // Round 2 repeats the round 1 steps one bracket later. It is a success if the winner
            // is in Head2Data, and the winner's position in Head4Data picks the battle: positions
            // 0-1 read entry 0 and 2-3 read entry 1.
            if (Head2Data != null)
            {
                m_Texture_SuccessOrFail.mainTexture = m_Texture_Fail;
                m_Sprite_SuccessOrFail.spriteName = Str_Fail;
                for (int i = 0; i < Head2Data.Count; i++)
                {
                    if (Head2Data[i]["BattleInfo"]["User"]["Uid"].ToString() == winner)
                    {
                        m_Texture_SuccessOrFail.mainTexture = m_Texture_Success;
                        m_Sprite_SuccessOrFail.spriteName = Str_Success;
                        break;
                    }
                }
                int index = 0;
                for (int i = 0; i < Head4Data.Count; i++)
                {
                    if (Head4Data[i]["BattleInfo"]["User"]["Uid"].ToString() == winner)
                    {
                        index = i;
                        break;
                    }
                }
                if (index == 0 || index == 1)
                {
                    Str_BattleId = Head2Data[0]["BattleId"].ToString();
                }
                else if (index == 2 || index == 3)
                {
                    Str_BattleId = Head2Data[1]["BattleId"].ToString();
                }
            }
            else
            {
                OnClose();
            }
            // Odds for round 2 come from the winner's entry in Head4Data, with the same
            // four-character cut.
            m_Label_GuessRate.text = "0";
            if (Head4Data != null)
            {
                for (int i = 0; i < Head4Data.Count; i++)
                {
                    if (Head4Data[i]["BattleInfo"]["User"]["Uid"].ToString() == winner)
                    {
                        if (Head4Data[i].Contains("BetOdds"))
                        {
                            if (Head4Data[i]["BetOdds"].ToString().Length > 4)
                            {
                                m_Label_GuessRate.text = Head4Data[i]["BetOdds"].ToString().Substring(0, 4);
                            }
                            else
                            {
                                m_Label_GuessRate.text = Head4Data[i]["BetOdds"].ToString();
                            }
                        }
                        else
                        {
                            m_Label_GuessRate.text = (float.Parse(da["Reward"].ToString()) / float.Parse(da["LeaguePoint"].ToString())).ToString();
                            if (m_Label_GuessRate.text.Length > 4)
                            {
                                m_Label_GuessRate.text = m_Label_GuessRate.text.Substring(0, 4);
                            }
                        }
                        break;
                    }
                }
            }
        }
        else if (round == 3)
        {
            // Round 3 uses only the first entry of Head1Data for both the battle id and the winner
            // check. It compares that entry's top-level Uid rather than the BattleInfo.User.Uid
            // path used in the other rounds.
            if (Head1Data != null)
            {
                m_Texture_SuccessOrFail.mainTexture = m_Texture_Fail;
                m_Sprite_SuccessOrFail.spriteName = Str_Fail;
                Str_BattleId = Head1Data[0]["BattleId"].ToString();
                if (Head1Data[0]["Uid"].ToString() == winner)
                {
                    Debug.Log(Head1Data[0].ToJson());
                    m_Texture_SuccessOrFail.mainTexture = m_Texture_Success;
                    m_Sprite_SuccessOrFail.spriteName = Str_Success;
                    Debug.Log(Head1Data[0]["BattleId"].ToString());
                }
            }
            else
            {
                OnClose();
            }
            // Odds for round 3 come from the winner's entry in Head2Data.
            m_Label_GuessRate.text = "0";
            if (Head2Data != null)
            {
                for (int i = 0; i < Head2Data.Count; i++)
                {
                    if (Head2Data[i]["BattleInfo"]["User"]["Uid"].ToString() == winner)
                    {
                        if (Head2Data[i].Contains("BetOdds"))
                        {
                            if (Head2Data[i]["BetOdds"].ToString().Length > 4)
                            {
                                m_Label_GuessRate.text = Head2Data[i]["BetOdds"].ToString().Substring(0, 4);
                            }
                            else
                            {
                                m_Label_GuessRate.text = Head2Data[i]["BetOdds"].ToString();
                            }
                        }
                        else
                        {
                            m_Label_GuessRate.text = (float.Parse(da["Reward"].ToString()) / float.Parse(da["LeaguePoint"].ToString())).ToString();
                            if (m_Label_GuessRate.text.Length > 4)
                            {
                                m_Label_GuessRate.text = m_Label_GuessRate.text.Substring(0, 4);
                            }
                        }
                        break;
                    }
                }
            }
        }
        // The shown rate is clamped: 1.45 or less shows "1.5", and 2.95 or more shows "3". For
        // example, "0" left by a winner who was not found becomes "1.5", while "2.1" stays as it
        // is.
        float theResult = float.Parse(m_Label_GuessRate.text);
        if (theResult <= 1.45f)
        {
            m_Label_GuessRate.text = "1.5";
        }
        else if (theResult >= 2.95f)
        {
            m_Label_GuessRate.text = "3";
        }
        //设置头像
        if (Head8Data != null)
        {
            // The avatar always comes from the winner's entry in Head8Data, whatever the round,
            // and the texture is applied when the asynchronous load completes.
            for (int i = 0; i < Head8Data.Count; i++)
            {
                string key = Head8Data[i]["BattleInfo"]["User"]["Uid"].ToString();
                if (winner == key)
                {
                    ResourceSystem.Load(Common.GetCardHeadPath(Head8Data[i]["BattleInfo"]["User"]["Avatar"].ToString(), Head8Data[i]["BattleInfo"]["User"]["Sex"].ToString()), delegate(Object asset)
                    {
                        m_Texture_UserIcon.mainTexture = asset as Texture;
                    });
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 保存数据
    /// </summary>
    private void SaveData(string id,string Round)
    {
        // The key joins the prefix, league id, round and user UID, e.g. prefix + "4_2_" + UID, so
        // each user sees a given result once on this device.
        PlayerPrefs.SetString(Str_Key + id + "_" + Round + "_" + UserData.Instance.Info.UID, "1");
    }
    /// <summary>
    /// 获取结果
    /// </summary>
    private bool GetData(string id,string Round)
    {
        // Only the key's presence matters; the stored value is never read.
        return PlayerPrefs.HasKey(Str_Key + id + "_" + Round + "_" + UserData.Instance.Info.UID);
    }
    /// <summary>
    /// 看战报
    /// </summary>
    void OnSeeBattleData()
    {
        // The popup hides before the battle layer is created, and the replay uses the battle id
        // from SetData together with the shown league id.
        OnClose();
        UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer)
        {
            BattleGround script = layer.GetComponent<BattleGround>();
            script.StartFieldOfHonorRecord(Str_BattleId,Str_ShowId, OnBattleResult);
        });
    }
    /// <summary>
    /// 战斗后结果
    /// </summary>
    void OnBattleResult(bool bWin, JsonData result)
    {

    }
}
