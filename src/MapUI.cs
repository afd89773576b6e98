/*
 * Runs a map-selection screen. It builds the map buttons, shows the chosen map's background, name,
 * star tally and reward, opens a stage or maze panel, and applies battle results to the user's
 * progress, energy, experience and coins. OnLoad creates the buttons, asks for user stage data and
 * leaves the load open. OnGetUserStage then unlocks the buttons, chooses the map and calls
 * LoadMap. LoadStage plays any pre-stage dialogue before opening a panel or starting a counter
 * battle, and both battle starters pass OnBattleResult to the battle layer. The selected map ID is
 * kept in PlayerPrefs under "SelectMapID".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class MapUI : MonoBehaviour {
	public UIGrid m_pobjGrid;
	public GameObject m_pobjButtonMapPrefab;
	public GameObject m_pobjMapInstancePrefab;
	public GameObject m_pobjStageUIPrefab;
	public GameObject m_pobjMazeUIPrefab;

	public UITexture m_pobjBackground;
	public UISprite m_pobjName;
	public UITexture m_pobjNameTex;
	public UILabel m_pobjStarCount;
	public UILabel m_pobjAward;
	public UISprite m_pobjCounter;

	string m_strSelectMapID;
	string m_strBattleStageID;
	/// <summary>
	/// Button i matches MapArray[i] once OnGetUserStage has run, while LoadMap and OnBattleResult
	/// index this array by a map's Rank.
	/// </summary>
	ButtonMap[] m_szobjButtons;
	/// <summary>
	/// -1 means no button is highlighted yet, and LoadMap bounds-checks the value before clearing
	/// the old highlight.
	/// </summary>
	int m_n32LastSelected = -1;
	MapInstance m_pobjMapInstance;

	DetailUI m_pobjStageUI;

	bool m_bInited = false;
	/// <summary>
	/// Passed to the guide system when a maze stage of map "2" is opened; if Pause has been called
	/// on it by the time the panel would be built, LoadStage builds nothing.
	/// </summary>
	class MapUIWrapper : IUIWrapper {
		public bool m_bPaused = false;
		public void Pause() { m_bPaused = true; }
		public void Resume() { m_bPaused = false; }
		public bool IsPaused() { return m_bPaused; }
		public void Control(string msg) { }
	}
	MapUIWrapper m_pobjWrapper = new MapUIWrapper();

	public string SelectMapID {
		get { return m_strSelectMapID; }
	}

	/// <summary>
	/// The button count is MaxMapStageId when that is nonzero, otherwise the whole map table. For
	/// example, MaxMapStageId 3 gives three buttons named with suffixes "001" to "003" and IDs "1"
	/// to "3". Setting bInLoading keeps the load pending until OnGetUserStage calls OnLoadOK.
	/// </summary>
	void OnLoad(UISystem.LoadOperation op) {
		if (UserData.Instance.Info.MaxMapStageId == 0) {
			m_szobjButtons = new ButtonMap[Singleton<MapDataBase>.Instance.MapArray.Length];
		} else {
			m_szobjButtons = new ButtonMap[UserData.Instance.Info.MaxMapStageId];
		}
		int i;
		for (i = 0; i < m_szobjButtons.Length; i++) {
			GameObject obj = Instantiate(m_pobjButtonMapPrefab) as GameObject;
			obj.transform.parent = m_pobjGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.name = m_pobjButtonMapPrefab.name + (i + 1).ToString ("000");
			m_szobjButtons[i] = obj.GetComponent<ButtonMap>();
			// This is a provisional ID, which OnGetUserStage overwrites with the map table's ID
			// for the same index.
			m_szobjButtons [i].ID = (i + 1).ToString ();
		}
		m_pobjGrid.Reposition();

		UserData.Instance.RequestUserStage();
		op.bInLoading = true;
	}

	/// <summary>
	/// Only an open stage panel receives the refresh; with no panel this does nothing.
	/// </summary>
	void OnRefresh(UISystem.LoadOperation op) {
		if (m_pobjStageUI != null) {
			m_pobjStageUI.OnRefresh(op);
		}
	}

	void OnTestLogin() {
		UserData.Instance.RequestUserStage();
        UserData.Instance.RequestUserInfo();
	}

	void OnGetUserInfo(Response ret) {
    }

    /// <summary>
    /// Loading is reported as finished before the null check. That way, missing stage data sends
    /// the screen back instead of leaving the load pending.
    /// </summary>
    void OnGetUserStage(Response ret) {
        m_bInited = true;

		//Finished Login Procedure, close Login UI
		UISystem.Instance.OnLoadOK(gameObject);

		if (UserData.Instance.Stages == null) {
			UISystem.Instance.Backward(gameObject);
			return;
		}

		string strMaxStageID = string.Empty;

		int i;
		// The loop stops at the shorter of the button array and the map table, so extra buttons
		// keep their provisional IDs and stay locked.
		for (i = 0; i < m_szobjButtons.Length; i++) {
			if (i >= Singleton<MapDataBase>.Instance.MapArray.Length) break;
			MapDataBase.MapData mapData = Singleton<MapDataBase>.Instance.MapArray[i];
			UserMap userMap = UserData.Instance.Stages.GetMap(mapData.ID);
			m_szobjButtons[i].ID = mapData.ID;
			// strMaxStageID ends up as the ID of the last active map in table order, not the
			// highest number seen.
			if (userMap.isActive) {
				m_szobjButtons[i].SetUnLock(this);
				strMaxStageID = mapData.ID;
			}
		}

		MixpanelControlInterface.Instance.mapMaxID = strMaxStageID;

		// An ID held in memory wins, then the saved PlayerPrefs value. currentStageId becomes the
		// parsed map ID, or 0 for an unknown ID, and is left alone when there is no ID at all.
		string mapID = m_strSelectMapID;
		if (string.IsNullOrEmpty(mapID) && PlayerPrefs.HasKey("SelectMapID")) {
			mapID = PlayerPrefs.GetString("SelectMapID");
		}

		MapDataBase.MapData curMapData = null;
		if (!string.IsNullOrEmpty(mapID)) {
			curMapData = Singleton<MapDataBase>.Instance.GetMapData(mapID);
			if (curMapData != null) {
				UserData.Instance.currentStageId = int.Parse(curMapData.ID);
			} else {
				UserData.Instance.currentStageId = 0;
			}
		}

		// An unknown map or a map that is not active falls back to the first entry of the map
		// table.
		if (curMapData == null || !UserData.Instance.Stages.GetMap(curMapData.ID).isActive) {
			curMapData = Singleton<MapDataBase>.Instance.MapArray[0];
		}

		// Cleared so that LoadMap's same-ID early return cannot skip rebuilding the chosen map.
		m_strSelectMapID = null;  
		LoadMap(curMapData.ID);

		Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterMapUI);
	}

	/// <summary>
	/// Rebuilds the whole display for one map and returns at once if it is already selected. The
	/// old MapInstance is destroyed before a new one is made, and the choice is saved before
	/// anything is drawn.
	/// </summary>
	public void LoadMap(string mapID) {
		if (mapID == m_strSelectMapID) return;

		if (m_pobjMapInstance != null) {
			Destroy(m_pobjMapInstance.gameObject);
			m_pobjMapInstance = null;
		}

		m_strSelectMapID = mapID;

		PlayerPrefs.SetString("SelectMapID", m_strSelectMapID);
		PlayerPrefs.Save();

		MapDataBase.MapData mapData = Singleton<MapDataBase>.Instance.GetMapData(SelectMapID);
		UserMap userMap = UserData.Instance.Stages.GetMap(mapData.ID);

		// Maps with numeric ID 14 or less use the atlas sprite "Crossing"+ID. Later maps load a
		// texture asynchronously and size the widget to its pixels; a 256 by 64 texture gives a
		// scale of (256, 64, z).
		if (int.Parse(mapData.ID) <= 14) {
			m_pobjName.gameObject.SetActive(true);
			m_pobjNameTex.gameObject.SetActive(false);
			m_pobjName.spriteName = "Crossing" + mapData.ID;
			m_pobjName.MakePixelPerfect();
		} else {
			m_pobjName.gameObject.SetActive(false);
			m_pobjNameTex.gameObject.SetActive(true);
			ResourceSystem.Load(Common.GetMapLanPath("Crossing" + mapData.ID), delegate(UnityEngine.Object asset) {
				Texture tex = asset as Texture;
				if (tex != null) {
					m_pobjNameTex.mainTexture = tex;
					m_pobjNameTex.transform.localScale = new Vector3(tex.width, tex.height, m_pobjNameTex.transform.localScale.z);
				}
			});
		}
		m_pobjStarCount.text = userMap.Star + " / " + mapData.StarMax;
		
		// A map with a counter shows an award of "0" plus the counter icon. Otherwise the award is
		// the star share of Reward, multiplied before dividing and truncated: Reward 300, Star 7,
		// StarMax 21 gives 2100/21 = 100.
		if (userMap.hasCounter) {
			m_pobjAward.text = "0";
			m_pobjCounter.gameObject.SetActive(true);
		} else {
			m_pobjAward.text = (mapData.Reward * userMap.Star / mapData.StarMax).ToString();
			m_pobjCounter.gameObject.SetActive(false);
		}

		// The background arrives in a load callback, so it may appear after the rest of the map
		// has been drawn.
		ResourceSystem.Load("Imgs/Maps/" + SelectMapID, delegate(UnityEngine.Object asset) {
			m_pobjBackground.mainTexture = asset as Texture;
		});
		GameObject obj = Instantiate(m_pobjMapInstancePrefab) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.name = "Map_" + mapID;

		m_pobjMapInstance = obj.GetComponent<MapInstance>();
		m_pobjMapInstance.Init(this);

		// The map's Rank is used directly as the button index, so the highlight moves from the
		// previous button to this map's button.
		if (m_n32LastSelected >= 0 && m_n32LastSelected < m_szobjButtons.Length) m_szobjButtons[m_n32LastSelected].OnSelected(false);
		m_n32LastSelected = Singleton<MapDataBase>.Instance.GetMapData(m_strSelectMapID).Rank;
		m_szobjButtons[m_n32LastSelected].OnSelected(true);
	}

	/// <summary>
	/// Only logs the new pause state.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		DebugLog.Log("OnApplicationPause = " + pause);
		if (pause)
		{
			return;
		}
	}

	/// <summary>
	/// Does nothing while a panel is open. Pre-stage dialogue is queued only for a stage with no
	/// user record, with dialogue to show, and whose ID is above the last dialogue ID stored for
	/// this user's UID. Everything else runs in the callback given to DialogueShow.Show.
	/// </summary>
	public void LoadStage(string stageID) {
		if (m_pobjStageUI != null) return;

		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance.GetStageData(stageID);
		UserStage userStage = UserData.Instance.Stages.GetStage(stageID);
		int lastDialogue = PlayerPrefs.GetInt(UserData.Instance.Info.UID.ToString() + "_LastDialogue", 0);
		if (userStage == null && stageData.DialoguePrev != null && stageData.DialoguePrev.Count > 0 && int.Parse(stageID) > lastDialogue) {
			DialogueShow.Add(stageData.DialoguePrev);
		}
		DialogueShow.Show(delegate(int ret) {
			// Keeps the highest stage ID reached. With 5 stored, opening stage 7 stores 7, and
			// opening stage 6 afterwards leaves 7.
			if (int.Parse(stageID) > lastDialogue) {
				PlayerPrefs.SetInt(UserData.Instance.Info.UID.ToString() + "_LastDialogue", int.Parse(stageID));
				PlayerPrefs.Save();
			}
			if (userStage != null && userStage.hasCounter) {
				StartCounterBattle(stageID);
			} else {
				GameObject obj;
				if (stageData.isMaze) {
					if (stageData.MapID == "2") {
						Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.MazeStageUnlock, m_pobjWrapper);
					}
					obj = m_pobjMazeUIPrefab;
				} else {
					obj = m_pobjStageUIPrefab;
				}

				// Checked after the guide event so that a pause set in response to it stops the
				// panel from being created.
				if (m_pobjWrapper.IsPaused())
					return;

				GameObject clone = Instantiate(obj) as GameObject;
				clone.transform.parent = transform;
				clone.transform.localPosition = Vector3.zero;
				clone.transform.localScale = Vector3.one;

				m_pobjStageUI = clone.GetComponent<DetailUI>();
				m_pobjStageUI.Init(this, stageID);
			}
		});
	}

	public void CloseStage() {
		if (m_pobjStageUI == null) return;
		Destroy (m_pobjStageUI.gameObject);
		m_pobjStageUI = null;
		// -1 marks that no stage panel is open.
		UserData.Instance.currentStageId = -1;
	}

	/// <summary>
	/// Closes any panel and records the stage ID, because OnBattleResult looks up the stage by
	/// m_strBattleStageID rather than by a parameter.
	/// </summary>
	public void StartCounterBattle(string stageID) {
		CloseStage();
		m_strBattleStageID = stageID;
		UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer) {
			BattleGround battleGround = layer.GetComponent<BattleGround>();
			battleGround.StartStageCounterBattle(stageID, OnBattleResult);
		});
	}

	/// <summary>
	/// Same flow as StartCounterBattle, but calls StartStageBattle on the battle layer.
	/// </summary>
	public void StartBattle(string stageID) {
		CloseStage();
		m_strBattleStageID = stageID;
		UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer) {
			BattleGround battleGround = layer.GetComponent<BattleGround>();
			battleGround.StartStageBattle(stageID, OnBattleResult);
		});
	}

	/// <summary>
	/// A null result changes nothing: no stars, energy, experience or bonuses.
	/// </summary>
	void OnBattleResult(bool bWin, LitJson.JsonData result) {
		if (result == null) {
			DebugLog.LogWarning("Battle result is null when back to MapUI");
			return;
		}

		bool bDialogue = false;
		bool bMapClear = false;
		bool bConsumEnergy = true;

		MapDataBase.StageData stageData = Singleton<MapDataBase>.Instance.GetStageData(m_strBattleStageID);
		UserStage userStage = UserData.Instance.Stages.GetStage(m_strBattleStageID);
		MapDataBase.MapData mapData = Singleton<MapDataBase>.Instance.GetMapData(SelectMapID);
		UserMap userMap = UserData.Instance.Stages.GetMap(SelectMapID);
		// The star count is read before a win can increment it, so energy is charged for the level
		// that was actually fought.
		int playedLevel = userStage == null ? 0 : userStage.Star;
		
		if(userStage != null && userStage.hasCounter) bConsumEnergy=false;
		
		if (bWin) {
			// Winning a counter battle clears the stage's counter flag. The award line is redrawn
			// from the map's own counter flag, and the map and its button are refreshed.
			if (userStage != null && userStage.hasCounter) {
				userStage.hasCounter = false;
				if (userMap.hasCounter) {
					m_pobjAward.text = "0";
					m_pobjCounter.gameObject.SetActive(true);
				} else {
					m_pobjAward.text = (mapData.Reward * userMap.Star / mapData.StarMax).ToString();
					m_pobjCounter.gameObject.SetActive(false);
				}
				m_pobjMapInstance.Init(this);
				m_szobjButtons[m_n32LastSelected].SetUnLock(this);
			} else {
				// A StarUp of 1 is progress. On a first clear the stage record is created and
				// post-battle dialogue is flagged. Clearing a boss stage also marks the map
				// cleared and unlocks the next map's button when that map is active; otherwise the
				// existing record gains a star.
				if (int.Parse(result["StarUp"].ToString()) == 1) {
					if (userStage == null) {
						bDialogue = true;
						userStage = UserData.Instance.Stages.CreateStage(m_strBattleStageID);
						MapDataBase.StageData nextStageData = Singleton<MapDataBase>.Instance.GetStageData(stageData.Next);
						if (stageData.isBoss) {
							bMapClear = true;

							UserMap userMapNext = UserData.Instance.Stages.GetMap(mapData.Next);
							MapDataBase.MapData mapDataNext = Singleton<MapDataBase>.Instance.GetMapData(mapData.Next);
							if (userMapNext != null && userMapNext.isActive) {
								m_szobjButtons[mapDataNext.Rank].UnLock(this);
							}
						}
						if (nextStageData != null) {
							NoticeUI.Create("stageUnlocked", new string[] { nextStageData.Name });
						}
					} else {
						userStage.Star++;
					}
					// When stars reach LevelCount, the branch stage named by NextBranch is
					// announced.
					if (userStage.Star >= stageData.LevelCount) {
						MapDataBase.StageData nextStageData = Singleton<MapDataBase>.Instance.GetStageData(stageData.NextBranch);
						if (nextStageData != null) {
							NoticeUI.Create("stageUnlocked", new string[] { nextStageData.Name });
						}
					}
					m_pobjMapInstance.Init(this);
					m_pobjStarCount.text = userMap.Star + " / " + mapData.StarMax;
					m_pobjAward.text = (mapData.Reward * userMap.Star / mapData.StarMax).ToString();
				}
			}
		}

		if (UserData.Instance.GuideFinish) {
			UserData.Instance.Info.Cash = 300;
			UserData.Instance.RequestUserInfo();
			Singleton<GuideSystem>.Instance.guideDataNew();
			Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.FinishStage1_2);

			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
				Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
				messageBox.Init("guideFinsh", "dialog_sclose");
				messageBox.SetCallback(new MessageBox.MessageBoxCallback(MagBoxBack));
			});
		}

		// Energy comes from the level fought, the star count before the battle (level 0 for a stage
		// with no record), as the stage panel showed it; a counter battle costs none.
		int nEnerge = bConsumEnergy ? stageData.GetLevel(playedLevel).Energy : 0;

		UserData.Instance.Info.Exp = int.Parse(result["Exp"].ToString());
		UserData.Instance.Info.PrevExp = int.Parse(result["PrevExp"].ToString());
		DebugLog.Log(result.ToJson());
		// A NextExp of "MAX" is stored as -1; any other value is parsed as an integer.
		if (result["NextExp"].ToString() == "MAX") {
			UserData.Instance.Info.NextExp = -1;
		} else {
			UserData.Instance.Info.NextExp = int.Parse(result["NextExp"].ToString());
		}
		if (bConsumEnergy) {
			UserData.Instance.Info.Energy -= nEnerge;
		}
		int nCoins = 0;
		CardInfo eliteCard = null;

		// The lists are handled in the order Bonus, FirstBonusWin, addBonus, and missing or empty
		// lists are skipped.
		Queue<JsonData> queue = new Queue<JsonData>();

		if (result.Contains("Bonus")) {
			queue.Enqueue(result["Bonus"]);
		}
		if (result.Contains("FirstBonusWin")) {
			queue.Enqueue(result["FirstBonusWin"]);	
		}
		if (result.Contains("addBonus")) {
			queue.Enqueue(result["addBonus"]);
		}

		while (queue.Count > 0) {
			JsonData jsonList = queue.Dequeue();

			if (jsonList == null || jsonList.Count == 0) {
				continue;
			}
			for (int i = 0; i < jsonList.Count; ++i) {
				// Entries are split on underscores. "Coins_50" adds 50 to nCoins, and Exp entries
				// are dropped; neither reaches BonusShow. Card entries other than CardChip raise
				// MaxStar, and a card of 5 stars or more becomes eliteCard, where the last one
				// wins. All other entries go to BonusShow.
				string[] strId = jsonList[i].ToString().Split('_');
				if (jsonList[i].ToString().StartsWith("Coins")) {
					if (jsonList[i].ToString().StartsWith("Coins")) {
						nCoins += int.Parse(strId[1]);
					}
					continue;
				}
				if (jsonList[i].ToString().StartsWith("Exp")) {
					continue;
				}
				if (jsonList[i].ToString().StartsWith("Card") && !jsonList[i].ToString().StartsWith("CardChip")) {
					string cardID = jsonList[i].ToString().Split('_')[1];
					CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(cardID);
					if (cardInfo != null) {
						if (cardInfo.Star >= 5) {
							eliteCard = cardInfo;
						}
						if (cardInfo.Star > UserData.Instance.Cards.MaxStar) {
							UserData.Instance.Cards.MaxStar = cardInfo.Star;
						}
					}
				}
				BonusShow.AddBonus(jsonList[i].ToString());
			}
		}
		// Coins are credited once, after every list has been summed.
		UserData.Instance.Info.Coins += nCoins;

		// Runs after the bonus display. A map clear takes priority over an elite card for the
		// share box, and either box appears only when showAD is 0 or 2.
		BonusShow.Show(delegate(int ret) {
			if (bDialogue && stageData.DialoguePost != null && stageData.DialoguePost.Count > 0) {
				DialogueShow.Add(stageData.DialoguePost);
			}
			if (bMapClear) {
				if (UserData.Instance.Info.showAD == 0 || UserData.Instance.Info.showAD == 2)
				{
					UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer) {
						SoftBlogMsgBox messageBox = layer.GetComponent<SoftBlogMsgBox>();
						layer.AddComponent<TwitterShare>();
						TwitterShare.m_instant.m_ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
						TwitterShare.m_instant.m_ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";					
						messageBox.Init("Push_facebook3_arc", new string[] { mapData.Name, UserData.Instance.Info.InviteCode }, true, "M", DiffusionPlatform.Custom);
						
						// Only button 4 acts. It sends an AwardClear request for this map,
						// refreshes user info on success, and removes the callback after the
						// request is sent.
						messageBox.SetCallback(delegate(int button) {
							if (button != 4) return;
							WWWForm form = new WWWForm();
							form.AddField("MapStageId", mapData.ID);
							HttpClient.Instance.Request("mapstage.php?do=AwardClear", form, delegate(Response response) {
								if (!response.Success) return; 
								UserData.Instance.RequestUserInfo();
							});
							messageBox.SetCallback(null);
						});
					});
				}
			} else if (eliteCard != null) {
				if (UserData.Instance.Info.showAD == 0 || UserData.Instance.Info.showAD == 2) {
					UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer) {
						SoftBlogMsgBox messageBox = layer.GetComponent<SoftBlogMsgBox>();
						layer.AddComponent<TwitterShare>();
						TwitterShare.m_instant.m_ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
						TwitterShare.m_instant.m_ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";					
						messageBox.Init("Push_facebook2_arc", new string[] { eliteCard.Star.ToString(), eliteCard.CardName, UserData.Instance.Info.InviteCode }, "M");
					});
				}
			}

			// After any queued dialogue, the guide event fires, and user info is reloaded if the
			// reported UserLevel is above the stored level.
			DialogueShow.Show(delegate(int ret1) {
				Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterMapUI);

				if (int.Parse(result["UserLevel"].ToString()) > UserData.Instance.Info.Level) {
					UserData.Instance.RequestUserInfo();
				}
			});
		});
	}

	/// <summary>
	/// The guide event fires first. An open stage panel is closed instead of leaving the screen.
	/// </summary>
	public void Backward() {

		Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickButtonReturnToMainFromStageView);

		if (m_pobjStageUI != null) {
			CloseStage();
			return;
		}
		
		UISystem.Instance.Backward(gameObject);
	}
	
	/// <summary>
	/// Callback for the message box shown when the guide finishes.
	/// </summary>
	void MagBoxBack(int t) {
		Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickButtonTipInfo);
	}

}
