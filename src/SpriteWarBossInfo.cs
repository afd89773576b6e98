/*
 * Drives a boss screen: it fetches the boss's state from the server, draws the boss's HP and card
 * lineup, lets the player open details for each card, starts a fight and handles the fight's
 * result. OnLoad sends the boss request and OnAckGetInfo fills the view. OnBattleResult sends the
 * same request again after each battle that returns a result, so the view redraws from fresh data.
 * The Cards array from the last successful response is kept in d, which the OnUpCard handlers read
 * by index, so those handlers assume a response has already arrived. Boss state is shared through
 * SpriteWarModel.Instance: BossId selects the boss and is reset to 0 when the boss is beaten or
 * the player leaves, and SpriteWarTimes is the count shown and decremented here.
 */
using UnityEngine;
using System;
using LitJson;


public class SpriteWarBossInfo : MonoBehaviour {

	/// <summary>
	/// Card slots in display order; slot i shows element i of the server's Cards array, so this
	/// array needs at least as many entries as the cards returned.
	/// </summary>
	public GameObject[] GameObject_cardList;
	public UILabel m_label_Times;
	public UILabel m_Label_Num;
	/// <summary>
	/// Drawn as a bar whose fill is the ratio currHp/totalHp from the latest response.
	/// </summary>
	public UISprite m_Sprite_Red;

	/// <summary>
	/// The Cards array from the last successful boss response; OnAckGetInfo draws from it and each
	/// OnUpCard handler indexes into it.
	/// </summary>
	private LitJson.JsonData d;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Called by the UI system when the layer loads; bInLoading keeps the load pending until
	/// OnAckGetInfo calls OnLoadOK.
	/// </summary>
	void OnLoad(UISystem.LoadOperation op) {
		op.bInLoading = true;

		WWWForm form = new WWWForm ();
		// BossId is read from the shared model when the request is sent; OnBattleResult sends the
		// same two fields again.
		form.AddField ("bossNum", (int)SpriteWarModel.Instance.BossId);
		form.AddField ("isNew", 1);
		HttpClient.Instance.Request(Url.SPRITEWAR_GETBOSSINFO, form, OnAckGetInfo);		
	}
	
	
	/// <summary>
	/// Copies SpriteWarTimes from the shared model into the label; OnBattleResult decrements that
	/// value.
	/// </summary>
	void OnRefreshTimes() {
		m_label_Times.text = SpriteWarModel.Instance.SpriteWarTimes.ToString ();
	}


	void OnAckGetInfo(Response res)
	{
		// The load is reported finished before Success is checked, so a failed response still ends
		// the loading state before the screen leaves through OnReturn.
		UISystem.Instance.OnLoadOK (gameObject);
		if (res.Success) {
			OnRefreshTimes();

			d =  res.Data ["Cards"];
			// Example: currHp 300 and totalHp 1200 give the text 300/1200 and a fill of 0.25.
			m_Label_Num.text =  res.Data ["currHp"].ToString()+"/"+res.Data ["totalHp"].ToString();
			m_Sprite_Red.fillAmount=float.Parse(res.Data ["currHp"].ToString())/float.Parse(res.Data ["totalHp"].ToString());

			// A boss at zero HP is cleared from the model. The screen returns only when the map
			// view exists, and the card loop below runs either way.
			if(int.Parse(res.Data ["currHp"].ToString())==0){
				SpriteWarModel.Instance.BossId=0;
				if(SpriteWarModel.Instance.MapView!=null){
					SpriteWarModel.Instance.MapView.RefreshView();
					OnReturn();
				}
			}

			for (int i = 0; i < d.Count; i++) {
				// Unity's overloaded equality makes a destroyed component compare equal to null,
				// so drawing stops once this view has been destroyed.
				if(this == null) return;
				
				GameObject_cardList [i].gameObject.SetActive (true);
				UISprite m_Sprite_Satrt1 = GameObject_cardList [i].transform.FindChild ("starts/1").GetComponent <UISprite>();
				UISprite m_Sprite_Satrt2 = GameObject_cardList [i].transform.FindChild ("starts/2").GetComponent <UISprite>();
				UISprite m_Sprite_Satrt3 = GameObject_cardList [i].transform.FindChild ("starts/3").GetComponent <UISprite>();
				UISprite m_Sprite_Satrt4 = GameObject_cardList [i].transform.FindChild ("starts/4").GetComponent <UISprite>();
				UISprite m_Sprite_Satrt5 = GameObject_cardList [i].transform.FindChild ("starts/5").GetComponent <UISprite>();
				
				UITexture m_Texture_Card =GameObject_cardList [i].transform.FindChild ("Texture").GetComponent <UITexture>();

				UISprite m_Sprite_Rank = GameObject_cardList [i].transform.FindChild ("Sprite1").GetComponent <UISprite>();
				UISprite m_Sprite_Die = GameObject_cardList [i].transform.FindChild ("Sprite11").GetComponent <UISprite>();
				
				// Every indicator is reset before it is set from the data, because the same slots
				// are reused on each refresh.
				m_Sprite_Die.gameObject.SetActive(false);
				
				m_Sprite_Satrt1.gameObject.SetActive(false);
				m_Sprite_Satrt2.gameObject.SetActive(false);
				m_Sprite_Satrt3.gameObject.SetActive(false);
				m_Sprite_Satrt4.gameObject.SetActive(false);
				m_Sprite_Satrt5.gameObject.SetActive(false);
				
				// A card whose Hp is present and zero gets the die marker; a missing Hp leaves the
				// marker hidden.
				if(d[i].Contains("Hp") && int.Parse(d[i]["Hp"].ToString())==0){
					m_Sprite_Die.gameObject.SetActive(true);
				}
				// Star count and head path come from the local card database entry, looked up by
				// the response's CardId.
				CardInfo card=Singleton<CardDataBase>.Instance.GetCardForID(d[i]["CardId"].ToString());
				// The head texture is assigned whenever the load invokes the callback, which
				// writes to the m_Texture_Card captured for this iteration.
				ResourceSystem.Load(Common.GetCardHeadPath(card.CardId), delegate(UnityEngine.Object asset) {
					m_Texture_Card.mainTexture = asset as Texture;
				});
				
				
				// A missing or null Evolution counts as 0.
				int evoLeve = 0;
				if(d[i].Contains("Evolution") && d[i]["Evolution"] != null) {
					evoLeve = int.Parse(d[i]["Evolution"].ToString());
				}
				m_Sprite_Rank.gameObject.SetActive (false);
				// Evolution picks a frame sprite: 5 gives q2_1, 3 or 4 gives q2_3, 1 or 2 gives
				// q2_2, and anything else, including 0, gives kuang. The frame is shown in every
				// case.
				if  (evoLeve==5){
					m_Sprite_Rank.gameObject.SetActive (true);
					m_Sprite_Rank.spriteName = "q2_1";
				}else if  (evoLeve==3 || evoLeve==4)
				{
					m_Sprite_Rank.gameObject.SetActive (true);
					m_Sprite_Rank.spriteName = "q2_3";
				}else if  (evoLeve==1 || evoLeve==2)
				{
					m_Sprite_Rank.gameObject.SetActive (true);
					m_Sprite_Rank.spriteName = "q2_2";
				}else{
					m_Sprite_Rank.gameObject.SetActive (true);
					m_Sprite_Rank.spriteName = "kuang";
				}			
				
				
				
				
				
				int level = int.Parse(d[i]["Level"].ToString());
				UISprite m_Sprite_Num_0 = GameObject_cardList [i].transform.FindChild ("Spritenum0").GetComponent <UISprite>();
				UISprite m_Sprite_Num_1 = GameObject_cardList [i].transform.FindChild ("Spritenum1").GetComponent <UISprite>();
				UISprite m_Sprite_Num_2 = GameObject_cardList [i].transform.FindChild ("Spritenum2").GetComponent <UISprite>();
				m_Sprite_Num_0.gameObject.SetActive(false);
				m_Sprite_Num_1.gameObject.SetActive (false);
				m_Sprite_Num_2.gameObject.SetActive (false);
				// A two-digit level uses one sprite per character, so level 27 gives num_2 and
				// num_7. A single digit such as 5 uses Spritenum0 as num_5.
				if (level >= 10)
				{
					m_Sprite_Num_1.gameObject.SetActive(true);
					m_Sprite_Num_2.gameObject.SetActive(true);
					string temp = level.ToString();
					m_Sprite_Num_1.spriteName = "num_" + temp[0];
					m_Sprite_Num_2.spriteName = "num_" + temp[1];
				}
				else
				{
					m_Sprite_Num_0.gameObject.SetActive(true);
					m_Sprite_Num_0.spriteName = "num_" + level.ToString();
				}
				
				
				// Shows the first Star sprites, from 1 to 5; any other Star value leaves all five
				// hidden.
				if (card.Star == 1) {
					m_Sprite_Satrt1.gameObject.SetActive (true);
				} else if (card.Star == 2) {
					m_Sprite_Satrt1.gameObject.SetActive (true);
					m_Sprite_Satrt2.gameObject.SetActive (true);
				} else if (card.Star == 3) {
					m_Sprite_Satrt1.gameObject.SetActive (true);
					m_Sprite_Satrt2.gameObject.SetActive (true);
					m_Sprite_Satrt3.gameObject.SetActive (true);
				} else if (card.Star == 4) {
					m_Sprite_Satrt1.gameObject.SetActive (true);
					m_Sprite_Satrt2.gameObject.SetActive (true);
					m_Sprite_Satrt3.gameObject.SetActive (true);
					m_Sprite_Satrt4.gameObject.SetActive (true);
				} else if (card.Star == 5) {
					m_Sprite_Satrt1.gameObject.SetActive (true);
					m_Sprite_Satrt2.gameObject.SetActive (true);
					m_Sprite_Satrt3.gameObject.SetActive (true);
					m_Sprite_Satrt4.gameObject.SetActive (true);
					m_Sprite_Satrt5.gameObject.SetActive (true);
				}
				
			}
		} else {
			// On failure the screen is left without drawing anything.
			OnReturn();
		}
	}

	/// <summary>
	/// Opens details for the first card in d. Each optional field that is missing or null is passed
	/// as 0. This needs a successful OnAckGetInfo with at least one card.
	/// </summary>
	void OnUpCard1()
	{
		int level_1 = int.Parse(d[0]["Level"].ToString());
		int id_1 = int.Parse(d[0]["CardId"].ToString());

		int evoLevel = 0;
		
		if (d[0].Contains("Evolution") && d[0]["Evolution"] != null) {
			evoLevel = int.Parse(d[0]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[0].Contains("SkillNew") && d[0]["SkillNew"] != null) {
			skillNes = int.Parse(d[0]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[0].Contains("WashTime") && d[0]["WashTime"] != null) {
			flushTimes = int.Parse(d[0]["WashTime"].ToString());
		}

		// The third argument is fixed at 0, and the later arguments are null apart from the final
		// true.
		TiptopCardDetails.CreateBaseCardID(id_1.ToString(), level_1, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	/// <summary>
	/// Same as OnUpCard1, but for d[1].
	/// </summary>
	void OnUpCard2()
	{
		int level_2 = int.Parse(d[1]["Level"].ToString());
		int id_2 = int.Parse(d[1]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[1].Contains("Evolution") && d[1]["Evolution"] != null) {
			evoLevel = int.Parse(d[1]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[1].Contains("SkillNew") && d[1]["SkillNew"] != null) {
			skillNes = int.Parse(d[1]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[1].Contains("WashTime") && d[1]["WashTime"] != null) {
			flushTimes = int.Parse(d[1]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_2.ToString(), level_2, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	/// <summary>
	/// Same as OnUpCard1, but for d[2]; each later handler moves one index on, up to d[9].
	/// </summary>
	void OnUpCard3()
	{
		int level_3 = int.Parse(d[2]["Level"].ToString());
		int id_3 = int.Parse(d[2]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[2].Contains("Evolution") && d[2]["Evolution"] != null) {
			evoLevel = int.Parse(d[2]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[2].Contains("SkillNew") && d[2]["SkillNew"] != null) {
			skillNes = int.Parse(d[2]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[2].Contains("WashTime") && d[2]["WashTime"] != null) {
			flushTimes = int.Parse(d[2]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_3.ToString(), level_3, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	void OnUpCard4()
	{
		int level_4 = int.Parse(d[3]["Level"].ToString());
		int id_4 = int.Parse(d[3]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[3].Contains("Evolution") && d[3]["Evolution"] != null) {
			evoLevel = int.Parse(d[3]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[3].Contains("SkillNew") && d[3]["SkillNew"] != null) {
			skillNes = int.Parse(d[3]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[3].Contains("WashTime") && d[3]["WashTime"] != null) {
			flushTimes = int.Parse(d[3]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_4.ToString(), level_4, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	void OnUpCard5()
	{
		int level_5 = int.Parse(d[4]["Level"].ToString());
		int id_5 = int.Parse(d[4]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[4].Contains("Evolution") && d[4]["Evolution"] != null) {
			evoLevel = int.Parse(d[4]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[4].Contains("SkillNew") && d[4]["SkillNew"] != null) {
			skillNes = int.Parse(d[4]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[4].Contains("WashTime") && d[4]["WashTime"] != null) {
			flushTimes = int.Parse(d[4]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_5.ToString(), level_5, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	void OnUpCard6()
	{
		int level_6 = int.Parse(d[5]["Level"].ToString());
		int id_6 = int.Parse(d[5]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[5].Contains("Evolution") && d[5]["Evolution"] != null) {
			evoLevel = int.Parse(d[5]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[5].Contains("SkillNew") && d[5]["SkillNew"] != null) {
			skillNes = int.Parse(d[5]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[5].Contains("WashTime") && d[5]["WashTime"] != null) {
			flushTimes = int.Parse(d[5]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_6.ToString(), level_6, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	void OnUpCard7()
	{
		int level_7 = int.Parse(d[6]["Level"].ToString());
		int id_7 = int.Parse(d[6]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[6].Contains("Evolution") && d[6]["Evolution"] != null) {
			evoLevel = int.Parse(d[6]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[6].Contains("SkillNew") && d[6]["SkillNew"] != null) {
			skillNes = int.Parse(d[6]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[6].Contains("WashTime") && d[6]["WashTime"] != null) {
			flushTimes = int.Parse(d[6]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_7.ToString(), level_7, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	void OnUpCard8()
	{
		int level_8 = int.Parse(d[7]["Level"].ToString());
		int id_8 = int.Parse(d[7]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[7].Contains("Evolution") && d[7]["Evolution"] != null) {
			evoLevel = int.Parse(d[7]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[7].Contains("SkillNew") && d[7]["SkillNew"] != null) {
			skillNes = int.Parse(d[7]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[7].Contains("WashTime") && d[7]["WashTime"] != null) {
			flushTimes = int.Parse(d[7]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_8.ToString(), level_8, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	void OnUpCard9()
	{
		int level_9 = int.Parse(d[8]["Level"].ToString());
		int id_9 = int.Parse(d[8]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[8].Contains("Evolution") && d[8]["Evolution"] != null) {
			evoLevel = int.Parse(d[8]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[8].Contains("SkillNew") && d[8]["SkillNew"] != null) {
			skillNes = int.Parse(d[8]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[8].Contains("WashTime") && d[8]["WashTime"] != null) {
			flushTimes = int.Parse(d[8]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_9.ToString(), level_9, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	/// <summary>
	/// Reads d[9], which exists only when the response held ten cards.
	/// </summary>
	void OnUpCard10()
	{
		int level_10 = int.Parse(d[9]["Level"].ToString());
		int id_10 = int.Parse(d[9]["CardId"].ToString());
		int evoLevel = 0;
		
		if (d[9].Contains("Evolution") && d[9]["Evolution"] != null) {
			evoLevel = int.Parse(d[9]["Evolution"].ToString());
		}
		
		int skillNes = 0;
		
		if (d[9].Contains("SkillNew") && d[9]["SkillNew"] != null) {
			skillNes = int.Parse(d[9]["SkillNew"].ToString());
		}
		
		int flushTimes = 0;
		
		if (d[9].Contains("WashTime") && d[9]["WashTime"] != null) {
			flushTimes = int.Parse(d[9]["WashTime"].ToString());
		}
		
		TiptopCardDetails.CreateBaseCardID(id_10.ToString(), level_10, 0, evoLevel,skillNes,flushTimes, null, null, null, true);
	}

	/// <summary>
	/// Opens the store layer on top of this screen.
	/// </summary>
	void OnShop()
	{
		DebugLog.Log("OnShop");
		UISystem.Instance.CreateLayer("Store/UIStore");
	}
	
	void OnCardGroup()
	{
		DebugLog.Log("OnCardGroup");
		UISystem.Instance.CreateLayer("CardGroup/NewOneCardGroup");
	}
	/// <summary>
	/// Pops this layer through the UI system. It runs on a failed response, on a defeated boss and
	/// from the return actions.
	/// </summary>
	void OnReturn() {
		UISystem.Instance.Backward (gameObject);
	}

	/// <summary>
	/// Opens the battle layer and starts the fight once the layer has been created; the outcome
	/// comes back through OnBattleResult.
	/// </summary>
	void OnFight() {
		UISystem.Instance.CreateLayer ("Battle/BattleGround", delegate(GameObject layer) {
			BattleGround bg = layer.GetComponent<BattleGround>();
			bg.StartSpriteWarBattle(OnBattleResult, SpriteWarModel.Instance.BossId);
		});
	}
	
	void OnBattleResult(bool bWin, LitJson.JsonData result)
	{
		// A null result stops here, before the count is decremented or anything is refreshed.
		if (result == null) return;
		SpriteWarModel.Instance.SpriteWarTimes -= 1;
		
		WWWForm form = new WWWForm ();
		form.AddField ("isNew", 1);
		form.AddField ("bossNum", (int)SpriteWarModel.Instance.BossId);
		// The boss is fetched again for both outcomes. The form captures BossId here, before a win
		// clears it below.
		HttpClient.Instance.Request(Url.SPRITEWAR_GETBOSSINFO, form, OnAckGetInfo);	
		DebugLog.Log(result.ToJson());
		if (bWin)
		{
			SpriteWarModel.Instance.BossId = 0;
			CardInfo costEliteCard = null;
			
			
			
			int cash = 0;
			int tickets = 0;
			
			// Each bonus is a string keyed by its prefix, with an amount or id after an
			// underscore.
			if(result["Bonus"].Count > 0)
			{
				for (int i=0; i<result["Bonus"].Count; ++i)
				{
					string strBonus = result["Bonus"][i].ToString();
					if (strBonus.StartsWith("Coins") || strBonus.StartsWith("Exp"))
						BonusShow.AddBonus(strBonus);
					else if(strBonus.StartsWith("Card"))
					{
						// CardChip also starts with Card, so it is separated here and passed
						// through unchanged.
						if(!strBonus.StartsWith("CardChip"))
						{
							// For a card bonus the part after the first underscore is the card id
							// looked up below.
							string cardId = strBonus.Split('_')[1];
							CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(cardId);
							if (cardInfo != null)
							{
								// Only cards of 5 stars or more are remembered; when there are
								// several, the last one is kept.
								if ( cardInfo.Star >= 5 )
								{
									costEliteCard = cardInfo;
								}
							}
							
							BonusShow.AddBonus(strBonus);
						}
						else
							BonusShow.AddBonus(strBonus);
					}
					else if(strBonus.StartsWith("Cash"))
					{
						// Cash and ticket amounts are summed and shown once, so Cash_10 and Cash_5
						// become a single Cash_15.
						cash += int.Parse(strBonus.Split('_')[1]);
					}
					else if(strBonus.StartsWith("Ticket"))
					{
						tickets += int.Parse(strBonus.Split('_')[1]);
					}
				}
			}
			
			// Tickets are added before cash, so they appear in that order after the other bonuses.
			if (tickets > 0)
			{
				BonusShow.AddBonus("Ticket_"+tickets.ToString());
			}
			if (cash > 0)
			{
				BonusShow.AddBonus("Cash_"+cash.ToString());
			}
			
			// After the bonus display returns, a message box opens only if an elite card dropped
			// and showAD is 0 or 2. The box gets the card's star count, its name and the user's
			// invite code.
			BonusShow.Show(delegate(int res) {
				if (costEliteCard != null) {
					if (UserData.Instance.Info.showAD == 0 || UserData.Instance.Info.showAD == 2){
						UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox",
						                                   UISystem.Layer.Layer_MessageBox_High, 
						                                   delegate(GameObject layer) 
						                                   {   
							SoftBlogMsgBox component = layer.GetComponent<SoftBlogMsgBox>();
							layer.AddComponent<TwitterShare>();
							TwitterShare.m_instant.m_ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
							TwitterShare.m_instant.m_ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
							component.Init("Push_facebook2_arc", new string[] { costEliteCard.Star.ToString(), costEliteCard.CardName, UserData.Instance.Info.InviteCode}, "M");
						 });
					}									   
				}
			});
		}
		// These refreshes run for wins and losses alike and do not wait for the boss request sent
		// above. MainView and MapView must both be set.
		SpriteWarModel.Instance.MainView.OnRefreshView();
		SpriteWarModel.Instance.MapView.OnRefreshTimes();
		UserData.Instance.RequestUserInfo();
	}

	/// <summary>
	/// Clears the boss from the model and refreshes the map before leaving; MapView must be set.
	/// </summary>
	void OnSpriteWarBossReturnView()
	{
		SpriteWarModel.Instance.BossId=0;
		SpriteWarModel.Instance.MapView.RefreshView ();
		OnReturn ();
	}
	
	/// <summary>
	/// Defers the return to the next tick through GameClient instead of running it inside the
	/// current call.
	/// </summary>
	void OnSpriteWarBossReturn() {
		GameClient.Instance.NextTick (OnSpriteWarBossReturnView);
	}
}
