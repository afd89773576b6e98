 /*
  * Shows one league's knockout bracket for guessing. InitData splits the server's RoundResult
  * array into up to four rounds (8, 4, 2 and 1 entries) and from them fills the player heads, the
  * advancement markers and the match buttons. The four round fields, ShowCurrentId and the shared
  * FieldOfHonorModal state (live league id, bet logs, cached live-league data) are read by the
  * drawing and button methods, so InitData must run before any button handler. A match button
  * either replays a decided match or opens the guess detail view. The left and right arrows fetch
  * a neighbouring league and feed the reply back into InitData.
  */
 using System;
 using UnityEngine;
using LitJson;

 public class FieldOfHonorGuessView : MonoBehaviour
 {
	/// <summary>
	/// Advancement markers: 0–7 belong to the eight first-round entrants, 8–11 to the four
	/// second-round entrants, and 12–13 to the two finalists.
	/// </summary>
	public UISprite[] m_RedPicList;
	/// <summary>
	/// Match buttons in bracket order: 0–3 are the first-round pairs, 4–5 the next round and 6 the
	/// final. The Background sprite name "btn2_7" also serves as the "match decided" flag that the
	/// OnGuess handlers test.
	/// </summary>
	public UIButton[] m_ButtonList;
	/// <summary>
	/// Slots 0–7 hold the first-round entrants, and the last slot holds the Head1Data entry.
	/// </summary>
	public GameObject[] m_HeaderList;
	public UILabel m_Label_Info;
	/// <summary>
	/// Bracket rounds taken from RoundResult. A later round stays null until it exists, and
	/// InitData fills them in order, so a non-null round implies that all earlier rounds are set.
	/// </summary>
	JsonData Head8Data;
	JsonData Head4Data;
	JsonData Head2Data;
	JsonData Head1Data;
	public UISprite m_Left;
	public UISprite m_Right;
	/// <summary>
	/// League id now on screen, kept as a string. It is compared with
	/// FieldOfHonorModal.Instance.LeagueCurrentId to tell whether the live league is shown, and
	/// parsed as an int to step to its neighbours.
	/// </summary>
	private string ShowCurrentId;
	public FieldofHonorGuessResultView resultView;
	void Start () 
	{
		
	}
	/// <summary>
	/// Resets the view to a blank bracket before InitData redraws it. It clears all rounds, shows
	/// every button with the undecided sprite "btn2_8", and hides the heads and the result view.
	/// Because the rounds are null at this point, OnHideRedPic leaves markers 0–7 shown.
	/// </summary>
	void Test()
	{
		Head8Data = Head4Data = Head2Data = Head1Data = null;
		for (int i = 0;i < m_ButtonList.Length; i++)
		{
			m_ButtonList[i].gameObject.SetActive(true);
			m_ButtonList[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn2_8";
		}
		OnHideRedPic();
		OnHideHeadList();
		resultView.gameObject.SetActive(false);
	}
	public void InitData(JsonData da)
	{
		Test();
		Debug.Log("vvvvvvvvvvvv"+da.ToJson());
		Head8Data = da["RoundResult"][0];
		// The RoundResult count sets how many rounds are filled: 1 gives only Head8Data, 2 adds
		// Head4Data, 3 adds Head2Data and 4 fills all four. Any other count leaves only Head8Data.
		if (da["RoundResult"].Count == 2)
		{
			Head4Data = da["RoundResult"][1];
		}
		else if (da["RoundResult"].Count == 3)
		{
			Head4Data = da["RoundResult"][1];
			Head2Data = da["RoundResult"][2];
		}
		else if (da["RoundResult"].Count == 4)
		{
			Head4Data = da["RoundResult"][1];
			Head2Data = da["RoundResult"][2];
			Head1Data = da["RoundResult"][3];
		}
		// The last head slot shows the Head1Data[0] user. The avatar loads asynchronously, so its
		// texture is set later in the callback.
		if (Head1Data != null)
		{
			GameObject go = m_HeaderList[m_HeaderList.Length - 1];
			go.gameObject.SetActive(true);
			UITexture texture = go.transform.FindChild("Texture").GetComponent<UITexture>();
			UILabel desc = go.transform.FindChild("Label").GetComponent<UILabel>();
			desc.text = Head1Data[0]["BattleInfo"]["User"]["NickName"].ToString();
			ResourceSystem.Load(Common.GetCardHeadPath(Head1Data[0]["BattleInfo"]["User"]["Avatar"].ToString(),Head1Data[0]["BattleInfo"]["User"]["Sex"].ToString()), delegate (UnityEngine.Object asset)
			{
				texture.mainTexture = asset as Texture;
			});
		}
		else
		{
			GameObject go = m_HeaderList[m_HeaderList.Length - 1];
			go.gameObject.SetActive(false);
		}
		m_Label_Info.text = Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorGuessTips"),da["LeagueId"].ToString());
		m_Left.gameObject.SetActive(false);
		m_Right.gameObject.SetActive(false);
		// On the live league only the left arrow is shown, and not even that when the id is "1".
		// On any other league both arrows are shown.
		if (FieldOfHonorModal.Instance.LeagueCurrentId == da["LeagueId"].ToString())
		{
			if (FieldOfHonorModal.Instance.LeagueCurrentId != "1")
			{
				m_Left.gameObject.SetActive(true);
			}
		}
		else
		{
			m_Right.gameObject.SetActive(true);
			m_Left.gameObject.SetActive(true);
		}
		// ShowCurrentId must be set before SetHeadList runs, because SetHeadList compares it with
		// the live league id to decide the guess markers.
		ShowCurrentId = da["LeagueId"].ToString();
		resultView.Init(ShowCurrentId,Head8Data,Head4Data,Head2Data,Head1Data);
		Debug.Log("ShowCurrentId:   "+ShowCurrentId);
		SetHeadList(Head8Data);
		setButtonList();
		OnHideRedPic();
	}
	/// <summary>
	/// Assuming 7 buttons: with Head1Data set, all 7 are shown as decided. With Head2Data, all 7
	/// are shown, 0–5 are decided, and 6 keeps "btn2_8" from Test. With Head4Data, 0–5 are shown
	/// and 0–3 are decided. Otherwise 0–3 are shown and none is decided.
	/// </summary>
	void setButtonList()
	{
		SetHideAllButton();
		if (Head1Data != null)
		{
			for (int i = 0;i<m_ButtonList.Length;i++)
			{
				m_ButtonList[i].gameObject.SetActive(true);
				m_ButtonList[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn2_7";
			}
		}
		else if (Head2Data != null)
		{
			for (int i = 0;i<m_ButtonList.Length;i++)
			{
				m_ButtonList[i].gameObject.SetActive(true);
				if( i <= 5)
				m_ButtonList[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn2_7";
			}
		}
		else if (Head4Data != null)
		{
			for (int i = 0;i<m_ButtonList.Length - 1;i++)
			{
				m_ButtonList[i].gameObject.SetActive(true);
				if( i <= 3)
				m_ButtonList[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn2_7";
			}
		}
		else
		{
			for (int i = 0;i<m_ButtonList.Length -3;i++)
			{
				m_ButtonList[i].gameObject.SetActive(true);
			}
		}
	}
	void SetHideAllButton()
	{
		for (int i = 0;i<m_ButtonList.Length;i++)
		{
			m_ButtonList[i].gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Scans one round linearly for the Uid. A null round yields false.
	/// </summary>
	bool hasThisOne1(string uid,JsonData hData)
	{
		if (hData != null)
		{
			for (int i = 0;i<hData.Count;i++)
			{
				if (hData[i]["BattleInfo"]["User"]["Uid"].ToString() == uid)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns true when the uid appears in every round up to the deepest non-null one, meaning the
	/// player is still in the bracket. For example, with Head4Data set and Head2Data null, a uid
	/// that is in Head8Data but not in Head4Data gives false.
	/// </summary>
	bool hasThisOne2(string uid)
	{
		if (Head1Data != null)
		{
			if (hasThisOne1(uid,Head8Data) && hasThisOne1(uid,Head4Data) && hasThisOne1(uid,Head2Data)&& hasThisOne1(uid,Head1Data))
			{
				return true;
			}
		}
		else if (Head2Data != null)
		{
			if (hasThisOne1(uid,Head8Data) && hasThisOne1(uid,Head4Data) && hasThisOne1(uid,Head2Data))
			{
				return true;
			}
		}
		else if (Head4Data != null)
		{
			if (hasThisOne1(uid,Head8Data) && hasThisOne1(uid,Head4Data))
			{
				return true;
			}
		}
		else if (hasThisOne1(uid,Head8Data))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Expects m_HeaderList to have at least headData.Count slots. Each slot gets the name, an
	/// asynchronously loaded avatar, a black overlay for players that hasThisOne2 reports as
	/// eliminated, and the guess marker.
	/// </summary>
	void SetHeadList(JsonData headData)
	{
		for (int i= 0;i<headData.Count;i++)
		{
			GameObject go = m_HeaderList[i];
			go.gameObject.SetActive(true);
			UITexture texture = go.transform.FindChild("Texture").GetComponent<UITexture>();
			UILabel desc = go.transform.FindChild("Label").GetComponent<UILabel>();
			UISprite blackSprite = go.transform.FindChild("black").GetComponent<UISprite>();
			UISprite guessSprite = go.transform.FindChild("Sprite1").GetComponent<UISprite>();
			desc.text = headData[i]["BattleInfo"]["User"]["NickName"].ToString();
			ResourceSystem.Load(Common.GetCardHeadPath(headData[i]["BattleInfo"]["User"]["Avatar"].ToString(),headData[i]["BattleInfo"]["User"]["Sex"].ToString()), delegate (UnityEngine.Object asset)
			{
				texture.mainTexture = asset as Texture;
			});
			string uid = headData[i]["BattleInfo"]["User"]["Uid"].ToString();
			blackSprite.gameObject.SetActive(false);
			if (!hasThisOne2(uid))
			{
				blackSprite.gameObject.SetActive(true);
			}
			// Guess markers appear only while the live league is shown. On older leagues they are
			// always hidden.
			if (ShowCurrentId == FieldOfHonorModal.Instance.LeagueCurrentId)
			{
				guessSprite.gameObject.SetActive(ShowGuessTips(uid));
			}
			else
			{
				guessSprite.gameObject.SetActive(false);
			}
		}
	} 
	/// <summary>
	/// Lights the guess marker only on the first-round head whose uid equals id and hides the
	/// others. Head8Data must already be loaded.
	/// </summary>
	public void SetHeadGuessTips(string id)
	{
		for (int i= 0;i<Head8Data.Count;i++)
		{
			GameObject go = m_HeaderList[i];
			UISprite guessSprite = go.transform.FindChild("Sprite1").GetComponent<UISprite>();
			string uid = Head8Data[i]["BattleInfo"]["User"]["Uid"].ToString();
			guessSprite.gameObject.SetActive(id == uid);
		}
	}
	/// <summary>
	/// Skips bet log entries that contain a LogTime key, and returns true at the first remaining
	/// entry whose Winner equals uid.
	/// </summary>
	bool ShowGuessTips(string uid)
	{
		if (FieldOfHonorModal.Instance.BetLogs !=null)
		{
			for (int i= 0;i<FieldOfHonorModal.Instance.BetLogs.Length;i++)
			{
				if (!FieldOfHonorModal.Instance.BetLogs[i].Contains("LogTime"))
				{
					if (FieldOfHonorModal.Instance.BetLogs[i]["Winner"].ToString() == uid)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// First hides every marker, then handles each round. A pair 2k and 2k+1 feeds slot k of the
	/// next round, and an entrant's marker lights when its Uid equals that slot's Uid. For example,
	/// marker 5 lights when Head8Data[5] matches Head4Data[2]. If a round exists but the next one
	/// does not, all of that round's markers are shown. Each round must hold its full count of
	/// entries.
	/// </summary>
	void OnHideRedPic()
	{
		for (int i = 0;i<m_RedPicList.Length;i++)
		{
			m_RedPicList[i].gameObject.SetActive(false);
		}
		if (Head1Data != null)
		{
			m_RedPicList[12].gameObject.SetActive(ADataInBData(Head2Data[0],Head1Data[0]));
			m_RedPicList[13].gameObject.SetActive(ADataInBData(Head2Data[1],Head1Data[0]));
		}
		else if (Head2Data != null)
		{
			m_RedPicList[12].gameObject.SetActive(true);
			m_RedPicList[13].gameObject.SetActive(true);
		}

		if (Head2Data != null)
		{
			Debug.Log("Head2Data");
			m_RedPicList[11].gameObject.SetActive(ADataInBData(Head4Data[3],Head2Data[1]));
			m_RedPicList[10].gameObject.SetActive(ADataInBData(Head4Data[2],Head2Data[1]));
			m_RedPicList[9].gameObject.SetActive(ADataInBData(Head4Data[1],Head2Data[0]));
			m_RedPicList[8].gameObject.SetActive(ADataInBData(Head4Data[0],Head2Data[0]));
		}
		else if (Head4Data != null)
		{
			m_RedPicList[11].gameObject.SetActive(true);
			m_RedPicList[10].gameObject.SetActive(true);
			m_RedPicList[9].gameObject.SetActive(true);
			m_RedPicList[8].gameObject.SetActive(true);
		}

		if (Head4Data != null)
		{
			Debug.Log("Head4Data");
			m_RedPicList[7].gameObject.SetActive(ADataInBData(Head8Data[7],Head4Data[3]));
			m_RedPicList[6].gameObject.SetActive(ADataInBData(Head8Data[6],Head4Data[3]));
			m_RedPicList[5].gameObject.SetActive(ADataInBData(Head8Data[5],Head4Data[2]));
			m_RedPicList[4].gameObject.SetActive(ADataInBData(Head8Data[4],Head4Data[2]));
			m_RedPicList[3].gameObject.SetActive(ADataInBData(Head8Data[3],Head4Data[1]));
			m_RedPicList[2].gameObject.SetActive(ADataInBData(Head8Data[2],Head4Data[1]));
			m_RedPicList[1].gameObject.SetActive(ADataInBData(Head8Data[1],Head4Data[0]));
			m_RedPicList[0].gameObject.SetActive(ADataInBData(Head8Data[0],Head4Data[0]));
		}
		else
		{
			m_RedPicList[7].gameObject.SetActive(true);
			m_RedPicList[6].gameObject.SetActive(true);
			m_RedPicList[5].gameObject.SetActive(true);
			m_RedPicList[4].gameObject.SetActive(true);
			m_RedPicList[3].gameObject.SetActive(true);
			m_RedPicList[2].gameObject.SetActive(true);
			m_RedPicList[1].gameObject.SetActive(true);
			m_RedPicList[0].gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Two entries count as the same player when their Uid strings are equal.
	/// </summary>
	bool ADataInBData(JsonData A,JsonData B)
	{
		if (A["BattleInfo"]["User"]["Uid"].ToString() == B["BattleInfo"]["User"]["Uid"].ToString())
		{
			return true;
		}
		return false;
	}
	void OnHideHeadList()
	{
		for (int i = 0; i < m_HeaderList.Length; i++)
		{
			m_HeaderList[i].gameObject.SetActive(false);
		}
	}
	void Update () 
	{
		
	}
	void OnLeft()
	{
		OnGuessInfo(true);
	}
	void OnRight()
	{
		OnGuessInfo(false);
	}
	/// <summary>
	/// Left shows the loading indicator and requests league ShowCurrentId−1. For right, showing "4"
	/// while "6" is live requests league 5. Showing "5" gives 5+1 == 6, so no request is sent:
	/// BetLogs is restored from BetOldLogs and the view is redrawn from the cached
	/// LeagueCurrendData. int.Parse throws FormatException if an id is not numeric.
	/// </summary>
	void OnGuessInfo(bool left)
	{
		Debug.Log("ShowCurrentId:   "+ShowCurrentId);
		if (left)
		{
			UISystem.Instance.ShowLoading(gameObject);
			WWWForm form = new WWWForm();
			form.AddField("LeagueId",int.Parse(ShowCurrentId)-1);
			HttpClient.Instance.Request(Url.FIELDOFHONOR_LASTINFO, form, OnGuessInfoBack);
		}
		else
		{
			if (int.Parse(ShowCurrentId) + 1 != int.Parse(FieldOfHonorModal.Instance.LeagueCurrentId))
			{
				WWWForm form = new WWWForm();
				form.AddField("LeagueId",int.Parse(ShowCurrentId)+1);
				HttpClient.Instance.Request(Url.FIELDOFHONOR_LASTINFO, form, OnGuessInfoBack);
			}
			else
			{
				FieldOfHonorModal.Instance.BetLogs = FieldOfHonorModal.Instance.BetOldLogs;
				InitData(FieldOfHonorModal.Instance.LeagueCurrendData);
			}
		}
	}
	/// <summary>
	/// On a failed response only the loading indicator closes, and the view stays as it was. On
	/// success, BetHistory, when present, replaces BetLogs before the view is redrawn from Info.
	/// </summary>
	void OnGuessInfoBack(Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if (res.Success)
		{
			if (res.Data.Contains("BetHistory"))
			{
				LitJson.JsonData[] datas = new LitJson.JsonData[res.Data["BetHistory"].Count];
				for (int i = 0;i< res.Data["BetHistory"].Count;i++)
				{
					datas[i] = res.Data["BetHistory"][i];
				}
				// Keeps the current league's logs in BetOldLogs when leaving it, so returning to
				// the current league can restore them.
				if (ShowCurrentId == FieldOfHonorModal.Instance.LeagueCurrentId)
					FieldOfHonorModal.Instance.BetOldLogs = FieldOfHonorModal.Instance.BetLogs;
				FieldOfHonorModal.Instance.BetLogs = datas;
			}
			InitData(res.Data["Info"]);
		}
	}
	/// <summary>
	/// All seven OnGuess handlers share this pattern. A decided button replays the match using the
	/// BattleId stored on the next-round entry. An undecided one shows a message box when
	/// LeaguePoint is below 200, and otherwise opens the detail view for the match's two entrants.
	/// Button 0 pairs Head8Data[0] and [1], whose winner slot is Head4Data[0].
	/// </summary>
	void OnGuess1_1()
	{
		if (m_ButtonList[0].transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_7")
		{
			//进入竞技场
			OnClickPlay(Head4Data[0]["BattleId"].ToString());
		}
		else
		{
			if (UserData.Instance.Info.LeaguePoint < 200)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
					Alpha_MsgBox ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init("FieldOfHonorUseMoneyByGuessNoEnough", "dialog_sclose");
				});
			}
			else
			{
				CreateDetailView(Head8Data[0],Head8Data[1]);
			}
		}
	}

	/// <summary>
	/// Hides the main view while the replay layer runs. OnBattleResult shows it again.
	/// </summary>
	void OnClickPlay(string battleId)
	{
		UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer) {

			BattleGround script = layer.GetComponent<BattleGround>();
			FieldOfHonorModal.Instance.mainView.gameObject.SetActive(false);
			//开始录像回放
			script.StartFieldOfHonorRecord(battleId,ShowCurrentId,OnBattleResult);
		});
	}

	/// <summary>
	/// Ignores bWin and result and only restores the main view.
	/// </summary>
	void OnBattleResult(bool bWin,JsonData result){
		FieldOfHonorModal.Instance.mainView.gameObject.SetActive(true);
	}
	void CreateDetailView(JsonData up,JsonData down)
	{
		UISystem.Instance.CreateLayer("Arena/FieldOfHonor/FieldOfHonorGuessDetailView", delegate(GameObject layer) {
			FieldOfHonorGuessDetailView ui = layer.GetComponent<FieldOfHonorGuessDetailView>();
			ui.Init(up,down);
		});   
	}
	/// <summary>
	/// Button 1 pairs Head8Data[2] and [3], whose winner slot is Head4Data[1].
	/// </summary>
	void OnGuess1_2()
	{
		if (m_ButtonList[1].transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_7")
		{
			//进入竞技场
			OnClickPlay(Head4Data[1]["BattleId"].ToString());
		}
		else
		{
			if (UserData.Instance.Info.LeaguePoint < 200)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
					Alpha_MsgBox ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init("FieldOfHonorUseMoneyByGuessNoEnough", "dialog_sclose");
				});
			}
			else
			{
				CreateDetailView(Head8Data[2],Head8Data[3]);
			}
		}
	}
	/// <summary>
	/// Button 2 pairs Head8Data[4] and [5], whose winner slot is Head4Data[2].
	/// </summary>
	void OnGuess2_1()
	{
		if (m_ButtonList[2].transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_7")
		{
			//进入竞技场
			OnClickPlay(Head4Data[2]["BattleId"].ToString());
		}
		else
		{
			if (UserData.Instance.Info.LeaguePoint < 200)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
					Alpha_MsgBox ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init("FieldOfHonorUseMoneyByGuessNoEnough", "dialog_sclose");
				});
			}
			else
			{
				CreateDetailView(Head8Data[4],Head8Data[5]);
			}
		}
	}
	/// <summary>
	/// Button 3 pairs Head8Data[6] and [7], whose winner slot is Head4Data[3].
	/// </summary>
	void OnGuess2_2()
	{
		if (m_ButtonList[3].transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_7")
		{
			//进入竞技场
			OnClickPlay(Head4Data[3]["BattleId"].ToString());
		}
		else
		{
			if (UserData.Instance.Info.LeaguePoint < 200)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
					Alpha_MsgBox ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init("FieldOfHonorUseMoneyByGuessNoEnough", "dialog_sclose");
				});
			}
			else
			{
				CreateDetailView(Head8Data[6],Head8Data[7]);
			}
		}
	}
	/// <summary>
	/// Button 4 pairs Head4Data[0] and [1], whose winner slot is Head2Data[0].
	/// </summary>
	void OnGuess1_3()
	{
		if (m_ButtonList[4].transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_7")
		{
			//进入竞技场
			OnClickPlay(Head2Data[0]["BattleId"].ToString());
		}
		else
		{
			if (UserData.Instance.Info.LeaguePoint < 200)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
					Alpha_MsgBox ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init("FieldOfHonorUseMoneyByGuessNoEnough", "dialog_sclose");
				});
			}
			else
			{
				CreateDetailView(Head4Data[0],Head4Data[1]);
			}
		}	
	}
	/// <summary>
	/// Button 5 pairs Head4Data[2] and [3], whose winner slot is Head2Data[1].
	/// </summary>
	void OnGuess2_3()
	{
		if (m_ButtonList[5].transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_7")
		{
			//进入竞技场
			OnClickPlay(Head2Data[1]["BattleId"].ToString());
		}
		else
		{
			if (UserData.Instance.Info.LeaguePoint < 200)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
					Alpha_MsgBox ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init("FieldOfHonorUseMoneyByGuessNoEnough", "dialog_sclose");
				});
			}
			else
			{
				CreateDetailView(Head4Data[2],Head4Data[3]);
			}
		}
	}
	/// <summary>
	/// Button 6 is the final. It pairs Head2Data[0] and [1], and its winner slot is Head1Data[0].
	/// </summary>
	void OnGuess3_3()
	{
		if (m_ButtonList[6].transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_7")
		{
			//进入竞技场
			OnClickPlay(Head1Data[0]["BattleId"].ToString());
		}
		else
		{
			if (UserData.Instance.Info.LeaguePoint < 200)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
					Alpha_MsgBox ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init("FieldOfHonorUseMoneyByGuessNoEnough", "dialog_sclose");
				});
			}
			else
			{
				CreateDetailView(Head2Data[0],Head2Data[1]);
			}
		}
	}
	/// <summary>
	/// Opens the record view with all four rounds, where later rounds may be null, along with the
	/// league id now shown.
	/// </summary>
	public void setRecordView()
	{
		UISystem.Instance.CreateLayer("Arena/FieldOfHonor/FieldOfHonorRecordView", delegate(GameObject layer) {
            FieldOfHonorRecordView ui = layer.GetComponent<FieldOfHonorRecordView>();
				ui.InitData(Head8Data, Head4Data, Head2Data, Head1Data,ShowCurrentId);
		});
	}
    
 }
