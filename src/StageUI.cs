/*
 * Fills in the detail panel for one map stage and runs its battle, explore and ten-explore
 * buttons. Init reads the player's record and the static data for the stage, works out the star
 * count and the energy to show, removes buttons that cannot apply, builds the star icons and sets
 * up the per-level battle buttons. Battle passes through a warning check kept in per-user player
 * preferences before the stage id goes to the map UI. Explore and ten-explore post to the server,
 * and both replies go to OnGetExplore, which updates the user's info and queues bonus displays.
 * Every later handler reads the stage id and star count that Init stores, so Init must run first.
 */
using System;
using UnityEngine;
using System.Collections;

//MapUI只管理stage地图节点
//StageUI管理一个stage的详情
public class StageUI : DetailUI
{
	public GridAutoCenter	m_pobjStarGrid;
	public UISprite 		m_pobjName;
    public UITexture m_pobjNameTex;
	public UILabel			m_pobjPower;
	public UIButton			m_pobjButtonBattle;
	public UIButton			m_pobjButtonExplore;
    public UIButton m_Button_ExploreTen;
	public GameObject 		m_pobjStarPrefab;
	public ButtonBattle[]	m_szobjButtons;

	/// <summary>
	/// Energy cost of the next unbeaten level; set to zero once every level has a star.
	/// </summary>
	private int				m_n32BattleEnergy;
	/// <summary>
	/// Explore cost at the highest level the player has starred; stays at its default when the
	/// player has no stars.
	/// </summary>
	private int				m_n32ExploreEnergy;
	/// <summary>
	/// Stars earned on this stage, copied from the user's record; stays 0 when the user has no
	/// record for the stage.
	/// </summary>
	private int				m_n32StarCount;
	
	public override void Init(MapUI pMap, string stageID)
	{
		m_strStageID = stageID;
		m_pobjMapUI = pMap;

		UserStage	userStage		= UserData.Instance.Stages.GetStage(stageID);
		MapDataBase.StageData	stageData		= MapDataBase.Instance.GetStageData(stageID);

        // Map ids up to 14 use an atlas sprite, and later maps load a texture of the same name
        // asynchronously. The name joins the map id and the one-based rank, so MapID "3" with Rank
        // 0 gives "Crossing3_1". int.Parse throws if MapID is not numeric.
        if (int.Parse(stageData.MapID) <= 14)
        {
            m_pobjName.gameObject.SetActive(true);
            m_pobjNameTex.gameObject.SetActive(false);
            m_pobjName.spriteName = "Crossing" + stageData.MapID + "_" + (stageData.Rank + 1).ToString();
        }
        else
        {
            m_pobjName.gameObject.SetActive(false);
            m_pobjNameTex.gameObject.SetActive(true);
            string TextureName = "Crossing" + stageData.MapID + "_" + (stageData.Rank + 1).ToString();
            ResourceSystem.Load(Common.GetMapLanPath(TextureName), delegate(UnityEngine.Object asset)
            {
                Texture textrue = asset as Texture;
                if (textrue != null)
                {
                    m_pobjNameTex.mainTexture = textrue;
                    
                    // Scaling by the texture's pixel size shows it at native size and keeps the
                    // existing z.
                    m_pobjNameTex.transform.localScale = new Vector3(textrue.width, textrue.height, m_pobjNameTex.transform.localScale.z);

                }
                
            });
            
        }

	    // This runs on the sprite in both branches, even when the sprite is hidden.
	    m_pobjName.MakePixelPerfect();
		int		n32Energy	= 0;//耗能不能放这里
		if(userStage != null)
		{
			m_n32StarCount	= userStage.Star;
			if(m_n32StarCount > 0)
			{
				// Star count n maps to level index n-1, so two stars reads level 1's explore cost.
				m_n32ExploreEnergy	= stageData.GetLevel(userStage.Star - 1).EnergyExplore;
			}
		}
		// With every level starred, the label shows the last level's explore cost and battle costs
		// nothing. Otherwise it shows the Energy of the next unbeaten level, whose index equals
		// the star count: one star out of three reads level 1.
		if(m_n32StarCount >= stageData.LevelCount)
		{
			n32Energy			= stageData.GetLevel(stageData.LevelCount - 1).EnergyExplore;
			m_n32BattleEnergy	= 0;
		}
		else
		{
			 n32Energy			
				= m_n32BattleEnergy
				= stageData.GetLevel(m_n32StarCount).Energy;
		}
		
		m_pobjPower.text	= n32Energy.ToString();
		if(m_n32StarCount >= stageData.LevelCount)
		{
			Destroy(m_pobjButtonBattle.gameObject); //工口BUG，去掉战斗按钮，从而用户无法前往下一个战斗
		}
		
		// With no stars there is nothing to explore yet, so the explore button is removed.
		if(m_n32StarCount == 0)
		{
			Destroy(m_pobjButtonExplore.gameObject);
		}
		
		// One star icon is made per earned star and parented to the grid. The grid then recenters
		// them, and the whole grid is shifted by a fixed offset.
		for(int i = 0; i < m_n32StarCount; i++)
		{
			GameObject pobjStar		= Instantiate(m_pobjStarPrefab) as GameObject;
			pobjStar.transform.parent		= m_pobjStarGrid.transform;
			pobjStar.transform.localPosition= Vector3.zero;
			pobjStar.transform.localScale	= new Vector3(32, 32, 1);
			pobjStar.GetComponent<UISprite>().MakePixelPerfect();
			pobjStar.name = "Star";
		}
		m_pobjStarGrid.RefreshPosition();
		m_pobjStarGrid.transform.localPosition += new Vector3(-350, 42, 0);
		// Each battle button takes its array position as its level index before Init, so it can
		// compare that index with the star count.
		for(int i = 0; i < m_szobjButtons.Length; i++)
		{
			m_szobjButtons[i].SetLevel(i);
			m_szobjButtons[i].Init(stageData, m_n32StarCount);
		}
				
		GuideSystem.Instance.OnEvent(GuideCondition.EnterStageUI);

        // Ten-explore starts hidden and is shown only with exactly three stars, the one-key flag
        // at 1 and a VIP level above 0.
        if (m_Button_ExploreTen != null)
        {
            m_Button_ExploreTen.gameObject.SetActive(false);
        }
        DebugLog.Log("UserData.Instance.Stages.ExploreOneKey"+ UserData.Instance.Stages.ExploreOneKey);
        if (m_n32StarCount == 3 && UserData.Instance.Stages.ExploreOneKey == 1 && UserData.Instance.Info.VipLevel > 0)
        {
            m_Button_ExploreTen.gameObject.SetActive(true);
            m_Button_ExploreTen.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "ExploreTen_AI";//如果满足条件的话，显示十次探险的UI
        }

        // When the stored warning star value is below 5, the user's card list is requested again.
        if (hasFightRefreshCards())
        {
            UserData.Instance.RequestUserCards();
        }


        
        
	}
	
	/// <summary>
	/// Analytics events are sent only for stage "1" while an object named Battle_Dialog exists;
	/// every path then goes through the warning check.
	/// </summary>
	private void OnStartBattle()
	{
        if (GameObject.Find("Battle_Dialog") != null && m_strStageID == "1")
        {
            MixpanelControlInterface.Instance.SendEvent("112_Button_Quest1-1Fight");
            FlurryControlInterface.flurryTrackEvent("112_Button_Quest1-1Fight");
        }

        HasFightWarning();
	}
    
    /// <summary>
    /// Reads "&lt;uid&gt;_warningStar" and takes its first '_' segment as a star value, or 0 when
    /// it is empty. The value is raised to the default group's max star, written back, and the
    /// method returns true while it is under 5. For example, a stored "3" with a group max of 4
    /// saves "4" and returns true.
    /// </summary>
    private bool hasFightRefreshCards()
    {
        string str_hashave = PlayerPrefs.GetString(UserData.Instance.Info.UID + "_warningStar");
        string[] hasArry = str_hashave.Split('_');
        Debug.Log("" + str_hashave);
        int required_star = 0; ;//记录安排中5星卡的数量
        if (str_hashave != string.Empty)
        {
            required_star = int.Parse(hasArry[0]); 
        }
        int maxStar = (int)UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).MaxStar;
        if (required_star < maxStar)//新手引导，可能五星卡和C卡一起上阵，需要重置警告
        {
            required_star = maxStar;
        }
        PlayerPrefs.SetString(UserData.Instance.Info.UID + "_warningStar", required_star.ToString());
        PlayerPrefs.Save();


        if (required_star >= 5)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The preference stores "&lt;star&gt;_&lt;count&gt;". When the default group's max star is
    /// above the stored star, the record resets to that star with count 0. A confirm box appears
    /// only when the player's best card star is above both the stored star and the group's max and
    /// the count is below 3; otherwise battle starts at once.
    /// </summary>
    private void HasFightWarning()
    {
        string str_hashave = PlayerPrefs.GetString(UserData.Instance.Info.UID + "_warningStarAndNum");
        string[] hasArry = str_hashave.Split('_');
        Debug.Log("" + str_hashave);
        int required_star = 0;//记录安排中5星卡的数量
        int num = 0;
        if (str_hashave != string.Empty)
        {
            required_star = int.Parse(hasArry[0]);
            num = int.Parse(hasArry[1]);

        }
        if (UserData.Instance.Info == null)
        {
            return;
        }
        
        int maxStar = (int)UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).MaxStar;
        if (required_star < maxStar)//新手引导，可能五星卡和C卡一起上阵，需要重置警告
        {
            required_star = maxStar;
            num = 0;
            PlayerPrefs.SetString(UserData.Instance.Info.UID + "_warningStarAndNum", required_star.ToString() + "_" + num.ToString());
            PlayerPrefs.Save();
        }
        
        if (UserData.Instance.Cards.MaxStar > required_star && UserData.Instance.Cards.MaxStar > maxStar && num < 3)
        {
            
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
            {
                Agree_Cancel_MsgBox agree_cancle = layer.GetComponent<Agree_Cancel_MsgBox>();
                agree_cancle.Init("fightWarning");
                agree_cancle.SetCallback(delegate(int ret)
                {
                    // Choosing to edit the group opens the card group layer and stores the current
                    // best card star with count 3, so the count check fails on later battles until
                    // the record is reset.
                    if (ret == 1)//去编队
                    {
                        UISystem.Instance.CreateLayer("CardGroup/NewOneCardGroup");
                        PlayerPrefs.SetString(UserData.Instance.Info.UID + "_warningStarAndNum", UserData.Instance.Cards.MaxStar.ToString() + "_" + 3.ToString());

                        PlayerPrefs.Save();

                    }
                    else//开打
                    {
                        // Fighting anyway raises the count by one. On the third ignore (count was
                        // 2), the record stores the best card star with count 0, so "4_2" becomes
                        // "5_0" when the best card is 5, and later checks fail because the best
                        // card no longer exceeds the stored star.
                        if (num == 2) //忽略三次，重置记录
                        {
                            PlayerPrefs.SetString(UserData.Instance.Info.UID + "_warningStarAndNum", UserData.Instance.Cards.MaxStar.ToString() + "_" + 0.ToString());
                        }else
                        {
                            PlayerPrefs.SetString(UserData.Instance.Info.UID + "_warningStarAndNum", required_star.ToString() + "_" + (num + 1).ToString());
                        }
                        
                        PlayerPrefs.Save();

                        m_pobjMapUI.StartBattle(m_strStageID);
                    }
                    ;
                });
                
            });


            return;
        }
        m_pobjMapUI.StartBattle(m_strStageID);
    }
	
	/// <summary>
	/// Posts a single explore for this stage, and the loading overlay stays up until OnGetExplore
	/// clears it.
	/// </summary>
	private void OnExplore()
	{
		WWWForm form	= new WWWForm();
		form.AddField("MapStageDetailId", m_strStageID);
		HttpClient.Instance.Request(
			"mapstage.php?do=Explore"
			, form
			, OnGetExplore);
		UISystem.Instance.ShowLoading(gameObject);
	}
	
	/// <summary>
	/// Opens the stage record layer with this stage's id and the star count.
	/// </summary>
	private void OnShowGuide()
	{
		UISystem.Instance.CreateLayer(
		"MapStage/StageRecord"
		, delegate(GameObject layer)
		{
			layer.GetComponent<StageRecordUI>().Init(m_strStageID, m_n32StarCount);
		});
	}

	/// <summary>
	/// Clears the loading overlay and stops on failure. A thief or hydra entry in the reply opens
	/// its layer, and the rewards below are still processed.
	/// </summary>
	private void OnGetExplore(Response ret)
	{
		if(this.gameObject == null)
		{
			return;
		}
		
		UISystem.Instance.OnLoadOK(gameObject);
		
		if(!ret.Success)
		{
			return;
		}
        DebugLog.Log(ret.Data.ToJson());
        if (ret.Data.Contains("ThievesInfo"))
        {
            UISystem.Instance.CreateLayer("ThieveWar/ThieveWar", delegate(GameObject layer)
            {
                ThieveWar thiefwar = layer.GetComponent<ThieveWar>();
                
                Thief thiefTem = new Thief(ret.Data["ThievesInfo"]);
                
                thiefwar.SetThief(thiefTem, int.Parse(ret.Data["Countdown"].ToString()));
            });
        }else if (ret.Data.Contains("HydraInfo"))
        {
            ThiefBossModel.Instance.BossId = int.Parse(ret.Data["HydraInfo"]["UserHydraId"].ToString());
            UISystem.Instance.CreateLayer("ThiefBoss/ThiefBossMainView");
        }

		// When the server reports a higher level, the full user info is requested again instead of
		// setting the level locally.
		if(int.Parse(ret.Data["UserLevel"].ToString())> UserData.Instance.Info.Level)
        {
            UserData.Instance.RequestUserInfo();
        }
		
		UserData.Instance.Info.Exp = int.Parse(ret.Data["Exp"].ToString());
		UserData.Instance.Info.PrevExp = int.Parse(ret.Data["PrevExp"].ToString());
		// "MAX" means no next threshold and is stored as -1.
		if(ret.Data["NextExp"].ToString() == "MAX")
		{
			UserData.Instance.Info.NextExp = -1;
		}
		else
		{
			UserData.Instance.Info.NextExp = int.Parse(ret.Data["NextExp"].ToString());
		}
		UserData.Instance.Info.Energy = int.Parse(ret.Data["Energy"].ToString());

		CardInfo	eliteCard	= null;
		
		// With OneKey at 1, coins and exp are summed over all entries and shown as one combined
		// entry with the energy spent. For example, "Coins_100", "Coins_50" and "Exp_20" give
		// "CoinsExpEmery_150_20_<EnergyDec>". Cards and chips are collected into separate lists.
		if(int.Parse(ret.Data["OneKey"].ToString()) == 1)
		{
			int	n32Coins	= 0;
			int n32Exp		= 0;
			for(int i = 0; i < ret.Data["Bonus"].Count; i++)
			{
				string strBounce = ret.Data["Bonus"][i].ToString();
				if(strBounce.StartsWith("Coins"))
				{
					n32Coins	+= int.Parse(strBounce.Split('_')[1]);
				}
				else if(strBounce.StartsWith("Exp"))
				{
					n32Exp		+= int.Parse(strBounce.Split('_')[1]);
				}
			}
			UserData.Instance.Info.Coins	+= n32Coins;
			string strBonus = "CoinsExpEmery_" + n32Coins + "_" + n32Exp + "_" + ret.Data["EnergyDec"].ToString();
			BonusShow.AddBonus(strBonus);
			System.Collections.ArrayList	cards = new System.Collections.ArrayList();
			System.Collections.ArrayList	chips = new System.Collections.ArrayList();
			for(int i = 0; i < ret.Data["Bonus"].Count; i++)
			{
				string strBounce = ret.Data["Bonus"][i].ToString();
				
				if(strBounce.StartsWith("Coins") || strBounce.StartsWith("Exp"))
				{
					continue;
				}
				else if(strBounce.StartsWith("Card"))
				{
					 // Chip entries also start with "Card", so they are split off here. A chip
					 // entry is "CardChip_<id>_<num>" and is kept as "id*num".
					 if(!strBounce.StartsWith("CardChip"))
					{
						string strCardID = strBounce.Split('_')[1];
						CardInfo	card	= CardDataBase.Instance.GetCardForID(strCardID);
						cards.Add(strCardID);
						// When several cards have five or more stars, the last one in the list
						// becomes eliteCard.
						if(card != null && card.Star >= 5)
						{
							eliteCard	= card;
						}						
					}
					else
					{
						string strCardID = strBounce.Split('_')[1];
						string strChipNum = strBounce.Split('_')[2];
						chips.Add(strCardID + "*" + strChipNum);
					}
				}
			}
			
			// Card ids are grouped six per bonus entry, joined by '*' and prefixed "MostCards_",
			// so eight cards produce one entry of six and one of two.
			string strCardS = "";
			for(int i = 0; i < cards.Count; i++)
			{
				if(i % 6 <= 5)
				{
					if(i % 6 == 5 || i == cards.Count - 1)
					{
						strCardS += cards[i];
						strCardS = "MostCards_" + strCardS;
						DebugLog.Log(strCardS);
						BonusShow.AddBonus(strCardS);
						strCardS = "";
					}
					else
					{
						strCardS += cards[i] + "*";
					}
				}
			}
			
			strCardS = "";
			// Chips are grouped the same way but joined by '_', since each chip already uses '*'
			// between its id and count.
			for(int i = 0; i < chips.Count; i++)
			{
				if(i % 6 <= 5)
				{
					if(i % 6 == 5 || i == chips.Count - 1)
					{
						strCardS += chips[i];
						strCardS = "MostCardChips_" + strCardS;
						DebugLog.Log(strCardS);
						BonusShow.AddBonus(strCardS);
						strCardS = "";
					}
					else
					{	
						strCardS += chips[i] + "_";
					}
				}
			}
			
			
			
		}
		else
		{
			// A single explore takes coins and exp from the last matching entry rather than
			// summing them, and passes every other entry to BonusShow unchanged.
			string strCoins = "0";
			string strExp	= "0";
			for(int i = 0; i < ret.Data["Bonus"].Count; i++)
			{
				string strBounce = ret.Data["Bonus"][i].ToString();
				if(strBounce.StartsWith("Coins"))
				{
					strCoins	= strBounce.Split('_')[1];
				}
				else if(strBounce.StartsWith("Exp"))
				{
					strExp	= strBounce.Split('_')[1];
				}
			}
			UserData.Instance.Info.Coins	+= int.Parse(strCoins);
			string strBonus = "CoinsExp_" + strCoins + "_" + strExp;
			BonusShow.AddBonus(strBonus);
			for(int i = 0; i < ret.Data["Bonus"].Count; i++)
			{
				string strBounce = ret.Data["Bonus"][i].ToString();
				
				if(strBounce.StartsWith("Coins") || strBounce.StartsWith("Exp"))
				{
					continue;
				}
				else if(strBounce.StartsWith("Card") && !strBounce.StartsWith("CardChip"))
				{
					string strCardID = strBounce.Split('_')[1];
					CardInfo	card	= CardDataBase.Instance.GetCardForID(strCardID);
					if(card != null && card.Star >= 5)
					{
						eliteCard	= card;
					}
						
				}
				BonusShow.AddBonus(strBounce);
			}

		}
		// After the bonus display closes, a share box opens when a five-star-or-higher card was
		// gained and showAD is 0 or 2. It shows the card's star, its name and the user's invite
		// code.
		BonusShow.Show(delegate(int res){
			if(eliteCard != null)
			{
				if(UserData.Instance.Info.showAD == 0 || UserData.Instance.Info.showAD == 2)
				{
					UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer) 
					{
							SoftBlogMsgBox softblog = layer.GetComponent<SoftBlogMsgBox>();
							layer.AddComponent<TwitterShare>();
							TwitterShare.m_instant.m_ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
							TwitterShare.m_instant.m_ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
							
							softblog.Init(
								"Push_facebook2_arc"
								,new string[] {eliteCard.Star.ToString(), eliteCard.CardName, UserData.Instance.Info.InviteCode}
								,"M");
					});	
				}
			}
		});
	}
    /// <summary>
    /// When the player earlier saved a choice of 1 under the uid plus the SaveBossInfo key, the
    /// server pre-check and prompt are skipped.
    /// </summary>
    private void OnExploreTen() {
        if (PlayerPrefs.HasKey(UserData.Instance.Info.UID + Ok_Save_Cancel_MsgBox.SaveBossInfo) && PlayerPrefs.GetInt(UserData.Instance.Info.UID + Ok_Save_Cancel_MsgBox.SaveBossInfo) == 1)
        {
            OnExploreTenOk(1);
                
            return;
        }
        
        HttpClient.Instance.Request(
            "mapstage.php?do=ExplorePre"
            , null
            , OnExploreTenBack);
    }
    /// <summary>
    /// Status 1 asks the player to confirm the higher energy cost, and the box's callback feeds
    /// OnExploreTenOk. Any other status explores at once, and a failed request does nothing.
    /// </summary>
    private void OnExploreTenBack(Response res)
    {
        if (res.Success)
        {
            if (int.Parse(res.Data["status"].ToString()) == 1)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Ok_Save_Cancel_MsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
                {
                    Ok_Save_Cancel_MsgBox boxinfo = layer.GetComponent<Ok_Save_Cancel_MsgBox>();
                    boxinfo.Init("CostEmeryMore");
                    boxinfo.SetCallback(OnExploreTenOk);
                });
            }
            else
            {
                OnExploreTenOk(1);
            }
        }
        
    }
    /// <summary>
    /// Only t equal to 1 proceeds. The request is the same explore call with OneKey and ExploreAI
    /// both set to 1, and the reply goes to OnGetExplore.
    /// </summary>
    private void OnExploreTenOk(int t)
    {
        if (t == 1)
        {
            WWWForm form = new WWWForm();
            form.AddField("MapStageDetailId", m_strStageID);
            form.AddField("OneKey", 1);
            form.AddField("ExploreAI", 1);
            HttpClient.Instance.Request(
            "mapstage.php?do=Explore"
            , form
            , OnGetExplore);
            UISystem.Instance.ShowLoading(gameObject);
        }
        
    }



}
