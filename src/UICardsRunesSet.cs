/*
 * Runs a screen for choosing which cards or runes go into the group being edited. One scrolling
 * CardLoop serves both modes, and m_bIsEditCards decides which mode every handler acts on. Init
 * requests the user's cards or runes from UserData; a successful response schedules a fill half a
 * second later. The fill adds each owned item that passes the star, race or property filter, in
 * the chosen sort order. Equip and unequip actions go to the card and rune placement panels, which
 * hold the chosen set. Saving posts the panels' IDs to SetCardGroup and, on success, makes the
 * returned group the default.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using CardInfos;
using RuneInfos;


public class UICardsRunesSet : MonoBehaviour 
{
    public UICardPlaceMain m_UICardPlaceMain;
    public UIRunePlaceMain m_UIRunePlaceMain;
    public GameObject m_objCardElement;
    public GameObject m_objRuneElement;
    public GameObject m_objCardSeeDetails;
    /// <summary>
    /// Scrolling list shared by the card and rune modes; each fill calls its Init again with that
    /// mode's equip callback, so clicks in the list reach the right placement panel.
    /// </summary>
    public CardLoop m_parentCardLoop;
    public StringIDLabel m_StrIDSort;
    public StringIDLabel m_StrSeeDis;

    /// <summary>
    /// True while cards are shown and false for runes. The sort, star, race and property handlers
    /// read it to decide which filter state to change and which list to rebuild.
    /// </summary>
    private bool m_bIsEditCards = true;
    private GameObject m_LastUI = null;
	private NewUICardGroup m_UICardGroup;
	/// <summary>
	/// True from Init until the first fill finishes. While it is true, equip flags come from the
	/// stored group and the request methods load that group into the placement panels. Afterwards,
	/// flags come from the panels, so unsaved edits survive a refilter.
	/// </summary>
	private bool m_bIsFirstIn = true;
    /// <summary>
    /// Set once a fill has run. Together with m_bIsEditCards it makes a repeated request for the
    /// mode already on screen return at once; Init clears it so its own request always goes
    /// through.
    /// </summary>
    private bool m_bLoaded = false;
    /// <summary>
    /// When true, the stored group is neither loaded into the panels nor used for equip flags, and
    /// no GroupId is posted on save. It is set from outside through IsCreateNewGroud and cleared
    /// after a successful save.
    /// </summary>
    private bool m_bIsCreateNewGroud = false;

    public UISprite m_Sprite_effect;

    private SelectGroup.OnClickElement m_OnClickSoftElement;
    private Common.UICardSortType m_eUICardSortType;
     private Common.UIRuneSortType m_eUIRuneSortType;
    /// <summary>
    /// Cards and runes keep separate star filters, so switching mode restores each list's own star
    /// choice; all filters start at their "all" value.
    /// </summary>
    private Common.UIStar m_eCardUIStar = Common.UIStar.AllStar;
    private Common.UIStar m_eRuneUIStar = Common.UIStar.AllStar;
    private Common.UICardRace m_eUICardRace = Common.UICardRace.AllRace;
    private Common.UIRuneProperty m_eUIRuneProperty = Common.UIRuneProperty.AllProperty;
    void Awake()
    {
        // The two label string IDs are assigned here, before any other method of this component
        // runs.
        m_StrIDSort.stringID = "排序";
        m_StrSeeDis.stringID = "查看详情";
    }

    void HideEffect()
    {
        m_Sprite_effect.gameObject.SetActive(false);
    }

    void ShowEffect()
    {
        m_Sprite_effect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Marks the load operation as busy and routes the CardLoop's drag-finished event to
    /// OnDragFinished before both placement panels are initialised.
    /// </summary>
    void OnLoad(UISystem.LoadOperation op)
    {
        HideEffect();
        op.bInLoading = true;
        m_parentCardLoop.onFinished = OnDragFinished;
        
        m_UICardPlaceMain.Init();
        m_UIRunePlaceMain.Init();
    }

   

	/// <summary>
	/// Clears m_bLoaded and sets the mode before requesting, so the early-return guard in the
	/// request method cannot skip this call. m_bIsFirstIn is read inside that request method before
	/// this method sets it to true. m_UICardGroup is assigned last; only saving and cancelling read
	/// it.
	/// </summary>
	public void Init(bool bShowCards, NewUICardGroup cardGroup)
	{
        // Frees unused assets and forces a collection before the item lists are rebuilt.
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();
        
        m_bLoaded = false;
		m_bIsEditCards = bShowCards;
		OnGUISeeDetails (false);
		if (bShowCards)
		{
			// 显示卡牌
			OnGUIGetUserCards();
		}
		else
		{
			//显示符文
			OnGUIGetUserRunes();
		}
		m_bIsFirstIn = true;

		m_UICardGroup = cardGroup;
	}

    void OnGUIGetUserCards()
    {
        // Skips a reload when cards are already loaded and on screen.
        if (m_bLoaded && m_bIsEditCards) return;

        // The loading overlay stays up until a response handler calls OnLoadOK, on both success
        // and failure.
        UISystem.Instance.ShowLoading(gameObject);
        ClearCardsRunes();
        m_bIsEditCards = true;
        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }
        // The list is filled only after OnGetUserCards receives a successful response.
        UserData.Instance.RequestUserCards();
        
    }
    /// <summary>
    /// On a network error or an unsuccessful response, the overlay is closed and the screen backs
    /// out without filling anything.
    /// </summary>
    void OnGetUserCards(Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            // 未获取到"数据"
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Invoke looks the method up by name, so renaming InvokeOnGetUserCards would silently stop
        // the fill.
        Invoke("InvokeOnGetUserCards", 0.5f);
    }

    /// <summary>
    /// Fills the list, fires the EnterSetCard guide event only on the first fill, and then clears
    /// m_bIsFirstIn so later refills take equip flags from the placement panel.
    /// </summary>
    void InvokeOnGetUserCards()
    {
        UISystem.Instance.OnLoadOK(gameObject);
        m_bLoaded = true;
        setUserCardsLoop();
        UISystem.Instance.OnLoadOK(gameObject);
        if (m_bIsFirstIn)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterSetCard, m_parentCardLoop.m_CardLoopIWrapper);
        }
        m_bIsFirstIn = false;
    }
    void OnGUIGetUserRunes()
    {
        // Same guard as for cards, but for runes already loaded and on screen.
        if (m_bLoaded && !m_bIsEditCards) return;
        
        UISystem.Instance.ShowLoading(gameObject);
        ClearCardsRunes();
        m_bIsEditCards = false;
        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }
        // In rune mode the EnterSetRune guide event fires here, before the request. It fires again
        // in InvokeOnGetUserRunes if this is still the first fill.
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterSetRune, m_parentCardLoop.m_CardLoopIWrapper);
        UserData.Instance.RequestUserRunes();
    }
    void OnGetUserRunes(Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            // 未获取到"数据"
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Like the card path, the fill is deferred by 0.5 s through a by-name Invoke.
        Invoke("InvokeOnGetUserRunes", 0.5f);
    }
    void InvokeOnGetUserRunes()
    {
        UISystem.Instance.OnLoadOK(gameObject);
        m_bLoaded = true;
        setUserRunesLoop();
        UISystem.Instance.OnLoadOK(gameObject);
        if (m_bIsFirstIn)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterSetRune, m_parentCardLoop.m_CardLoopIWrapper);
        }
        m_bIsFirstIn = false;
    }
        
    /// <summary>
    /// Both panels are set up whatever the current mode. Slot limits come from the player's level.
    /// Unless a new group is being created, every card and rune ID of the group being edited is
    /// equipped into its panel one by one.
    /// </summary>
    void setEquipCardsRunes()
    {
		
        int num = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level);
        int next = UserInfo.CardNextSlotLevel(UserData.Instance.Info.Level);
        m_UICardPlaceMain.setMaxEquipNum(num, next);
        if(!m_bIsCreateNewGroud)
        {
            // The group is looked up by the edit model's current group id, not by m_UICardGroup.
            string[] ids = UserData.Instance.CardGroup.GetUserCardGroup(EditCardModel.Instance.CurrentEditCardGroupId).GetUserCardIDs();
            for(int i = 0; i < ids.Length; i++)
            {
                m_UICardPlaceMain.EquipCard(ids[i]);
            }
        }
        num = UserInfo.RuneSlotThatLevel(UserData.Instance.Info.Level);
        m_UIRunePlaceMain.setMaxEquipNum(num);
        if(!m_bIsCreateNewGroud)
        {
            string[] ids = UserData.Instance.CardGroup.GetUserCardGroup(EditCardModel.Instance.CurrentEditCardGroupId).GetUserRuneIDs();
            for(int i = 0; i < ids.Length; i++)
            {
                m_UIRunePlaceMain.EquipRune(ids[i]);
            }
        }
    }

    void setUserCardsLoop()   
    {
        // 给控件传递函数
        m_parentCardLoop.Init(OnGUIClickCardEquip, OnGUISeeDetails);
        // 将卡牌展示在滚动条
        string[] cardIDs = UserData.Instance.Cards.GetUserCardIDs();
        bool bProStatus;
        // Only the four "Down" sort types walk the sorted ID array forward; every other type walks
        // it backward. For example, three IDs with OrderByAttackUp are visited at indices 2, 1, 0.
        bProStatus = (m_eUICardSortType == Common.UICardSortType.OrderByAttackDown || m_eUICardSortType == Common.UICardSortType.OrderByCostDown ||
                       m_eUICardSortType == Common.UICardSortType.OrderByHpDown || m_eUICardSortType == Common.UICardSortType.OrderByLevelDown ? true : false);

        // With an empty array the start and end values are equal in either direction (0 and 0, or
        // -1 and -1), so the loop body never runs.
        int num = bProStatus ? 0 : cardIDs.Length - 1;
        int total = bProStatus ? cardIDs.Length : -1;
        UserCardGroup userCards = UserData.Instance.CardGroup.GetUserCardGroup(EditCardModel.Instance.CurrentEditCardGroupId);
        // Five-star cards and five-star cards at level 10 are counted only among cards that pass
        // the filters, and the totals go to the Mixpanel interface after the loop.
        int nCardFiveStarAmount = 0, nCardMax = 0;
        while (num != total)
        {
            UserCardInfo info = UserData.Instance.Cards.GetUserCardInfo(cardIDs[num]);
            // Cards failing the star or race filter, or missing from the card database, are left
            // out of the list but still advance the index.
            if(isSelectStar(info.CardId, true) && isSelectRace(info.CardId))
            {
                CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(info.CardId);
                if (cardInfo != null)
                {
                    if (cardInfo.Star == 5)
                    {
                        if (info.Level == 10)
                            nCardMax++;
                        nCardFiveStarAmount++;
                    }
                    bool bIsEquip = false;
                    if(m_bIsFirstIn)
                    {
                        if(m_bIsCreateNewGroud)
                        {
                            bIsEquip = false;
                        }
                        else
                        {
                            // On the first fill, a card is marked equipped when the stored group
                            // contains this user card ID.
                            bIsEquip = userCards.GetUserCardInfo(cardIDs[num]) == null ? false : true;
                        }
                       
                    }
                    else
                    {
                        // On later fills, the placement panel's current contents decide the flag,
                        // so unsaved equips stay marked after a refilter.
                        bIsEquip = m_UICardPlaceMain.FindCard(cardIDs[num]);
                    }
                    m_parentCardLoop.addCardElement(cardIDs[num], info.Level, bIsEquip);
                }
            }

            if (bProStatus)
            {
                ++num;
            }
            else
            {
                --num;
            }

        }
        MixpanelControlInterface.Instance.fiveCardMaxNum = nCardFiveStarAmount;
        MixpanelControlInterface.Instance.cardMaxNum = nCardMax;
        m_parentCardLoop.Recenter(true);
        // Sends the current filter values to every component under this object that has these
        // handlers.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar);
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace);
        
    }
    void setUserRunesLoop()   
    {
        // 给控件传递函数
        m_parentCardLoop.Init(OnGUIClickRuneEquip, OnGUISeeDetails);
        // 将卡牌展示在滚动条
        string[] RuneIDs = UserData.Instance.Runes.GetUserRuneIDs();
        // 排序条件
        bool bEquipStatus;
        // Only OrderByLevelDown and OrderByStarDown walk the rune IDs forward; the other rune sort
        // types walk them backward.
        bEquipStatus = (m_eUIRuneSortType == Common.UIRuneSortType.OrderByLevelDown || m_eUIRuneSortType == Common.UIRuneSortType.OrderByStarDown ? true : false);

        int num = bEquipStatus ? 0 : RuneIDs.Length - 1;
        int total = bEquipStatus ? RuneIDs.Length : -1;
        UserCardGroup userCards = UserData.Instance.CardGroup.GetUserCardGroup(EditCardModel.Instance.CurrentEditCardGroupId);
        while (num != total)
        {
            UserRuneInfo info = UserData.Instance.Runes.GetUserRuneInfo(RuneIDs[num]);
            // If the rune info is still null on the second lookup, the method returns at once.
            // Later runes are then not added, and the Recenter and filter broadcasts at the end do
            // not run.
            if (info == null)
            {
                info = UserData.Instance.Runes.GetUserRuneInfo(RuneIDs[num]);
                if (info == null)
                    return;
            }
            if(isSelectStar(info.RuneId, false) && isSelectProperty(info.RuneId))
            {
                bool bIsEquip = false;
                if(m_bIsFirstIn)
                {
                    if(m_bIsCreateNewGroud)
                    {
                        bIsEquip = false;
                    }
                    else
                    {
                        bIsEquip = userCards.GetUserRuneInfo(RuneIDs[num]) == null ? false : true;
                    } 
                }
                else
                {
                    bIsEquip = m_UIRunePlaceMain.FindRune(RuneIDs[num]);
                } 
                // Runes reuse addCardElement with the rune's user ID, level and equip flag.
                m_parentCardLoop.addCardElement(RuneIDs[num],info.Level ,bIsEquip);
            }
            if (bEquipStatus)
            {
                ++num;
            }
            else
            {
                --num;
            }
        }

        m_parentCardLoop.Recenter(false);
        gameObject.BroadcastMessage("OnGUIStar", m_eRuneUIStar);
        gameObject.BroadcastMessage("OnGUIRuneProperty", m_eUIRuneProperty);
    }

    void NetSSetCardGroup()
    {
        // The save analytics event is sent only when an object with this name exists in the scene.
        if(GameObject.Find("Dialog_ClickButtonSave") != null)
        {
            MixpanelControlInterface.Instance.SendEvent("115_2_Button_tap_save");
            FlurryControlInterface.flurryTrackEvent("115_2_Button_tap_save");
        }
        // When the equipped cost exceeds the allowed cost, the LackOfCost guide event fires.
        // Saving stops only if the guide is active; otherwise the group is still posted.
        if(m_UICardPlaceMain.NowCost > m_UICardPlaceMain.AllCost)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.LackOfCost, m_parentCardLoop.m_CardLoopIWrapper);
            if (m_parentCardLoop.m_bActivateGuide)
            {
               return;
            }
        }
	   
        UISystem.Instance.ShowLoading(gameObject);

        WWWForm postData = new WWWForm();
        // Joins the non-empty equipped IDs with underscores, for example {"12", "", "7"} becomes
        // "12_7". A null array gives an empty string.
        string equipCards = string.Empty;
        string[] equipCard = m_UICardPlaceMain.GetEquipCards();
        if(equipCard != null)
        {
            for (int i = 0; i < equipCard.Length; i++)
            {
                if(!string.IsNullOrEmpty(equipCard[i]))
                {
                    if (equipCards != string.Empty)
                        equipCards += "_";
                    equipCards +=  equipCard[i];
                }              
            }
        }
        
		string equipRunes = string.Empty;
        string[] equipRune = m_UIRunePlaceMain.GetEquipRunes();
        if (equipRune != null)
        {
            for (int i = 0; i < equipRune.Length; i++)
            {
                if (!string.IsNullOrEmpty(equipRune[i]))
                {
                    if (equipRunes != string.Empty)
                        equipRunes += "_";
                    equipRunes += equipRune[i].ToString();
                }              
            }
        }

        postData.AddField("Cards", equipCards);
        // A new group is posted without a GroupId.
        if (!m_bIsCreateNewGroud)
        {
        Debug.Log("vvvvvvvvvvvvvvvvvv");
        	postData.AddField("GroupId", m_UICardGroup.NowGroupId);
        }
        // Defence=1 is added when the group id starts with "d" or equals the defined group id.
        // int.Parse runs only when the id does not start with "d", so such ids must be numeric
        // text.
        if (m_UICardGroup.NowGroupId.StartsWith("d") || int.Parse(m_UICardGroup.NowGroupId) == UserData.Instance.CardGroup.DefineGroupId)
        {
        	Debug.Log("cccccccccccccccccccccccccccccccccccceeeeeeeeeeeeeeeeeeeeeeeeeee");
        	postData.AddField("Defence", 1);
        }
        postData.AddField("Runes", equipRunes);
        // NetRSetCardGroup receives the server's answer.
        HttpClient.Instance.Request("card.php?do=SetCardGroup", postData, NetRSetCardGroup);
    }

    void GuideFinish_SettingCard(bool complete)
    {
        // The LostPoint values are sent only when the guide step completed.
        if(!complete)
            return;
        // All three EditLostPoint requests use one form object, to which each AddField appends
        // another LostPoint field.
        WWWForm req = new WWWForm();
        req.AddField("LostPoint", "8");
        HttpClient.Instance.Request("user.php?do=EditLostPoint", req);
        req.AddField("LostPoint", "9");
        HttpClient.Instance.Request("user.php?do=EditLostPoint", req);
        req.AddField("LostPoint", "10");
        HttpClient.Instance.Request("user.php?do=EditLostPoint", req);
    }

    void NetRSetCardGroup(Response ret)
    {
        // Closes the overlay whatever the outcome; a failed save changes nothing else.
        UISystem.Instance.OnLoadOK(gameObject);
        
        if (ret.Success)
        {
        	m_bIsCreateNewGroud = false;
            UISystem.Instance.Backward(gameObject);

            // The saved group's id comes back in the response and is requested as the default
            // group. That request's callback broadcasts ClearData, stores the id as DefaultGroup
            // and refetches the groups.
            string groupId = ret.Data["GroupId"].ToString();
        	WWWForm req = new WWWForm();
        	req.AddField("GroupId", groupId);
        	HttpClient.Instance.Request("card.php?do=SetDefalutGroup", req, delegate(Response ret1) {
        		   if (ret1.Success)
                   {
				         UISystem.Instance.BroadcastMessage("ClearData");                	
				         UserData.Instance.Info.DefaultGroup = groupId;
                       	 UserData.Instance.RequestUserNewCardGroup();
                   }
        		});
        		
        	// Group data is refetched at once as well, so after both requests succeed it is
        	// requested twice.
        	UserData.Instance.RequestUserNewCardGroup();
        }
    }
  
    void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }

    void OnGUICancel()
    {
		// For group ids "0" and "d" nothing is refetched; for any other id the card groups are
		// requested again before the screen backs out.
		if (m_UICardGroup.NowGroupId == "0" || m_UICardGroup.NowGroupId == "d")
		{
		}
		else
		{
			Debug.Log("ccccccccccccc");
			UserData.Instance.RequestUserNewCardGroup();
		}

        Debug.Log("eeeeeeeeee");
        UISystem.Instance.Backward(gameObject);
        Debug.Log("rrrrrrrrr");
    }
    
    void OnGUIClickSoft()
    {
        // Each dialog entry carries a sort enum value cast to int, and the chosen int comes back
        // to OnClickCardSoftElement or OnClickRuneSoftElement.
        UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
        {
            SelectGroup temp = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
                temp.AddElement("cardArrange_1", (int)Common.UICardSortType.OrderByAttackUp);
                temp.AddElement("cardArrange_6", (int)Common.UICardSortType.OrderByLevelUp);
                temp.AddElement("cardArrange_7", (int)Common.UICardSortType.OrderByHpUp);
                temp.AddElement("cardArrange_8", (int)Common.UICardSortType.OrderByCostUp);
                temp.AddElement("cardArrange_8_5", (int)Common.UICardSortType.OrderByCaptainUp);
                temp.AddElement("cardArrange_9", (int)Common.UICardSortType.OrderByStarUp);
                temp.AddElement("cardArrange_10", (int)Common.UICardSortType.OrderByEvolveUp);
                temp.AddElement("cardArrange_2", (int)Common.UICardSortType.OrderByGetTime);
                temp.AddElement("cardArrange_3", (int)Common.UICardSortType.OrderBySpecialtyUp);
                temp.setSelectElement((int)m_eUICardSortType);
                temp.ShowGroup(OnClickCardSoftElement);
            }
            else
            {
                temp.AddElement("cardArrange_1", (int)Common.UIRuneSortType.OrderByLevelUp);
                temp.AddElement("cardArrange_11", (int)Common.UIRuneSortType.OrderByStarUp);
                temp.AddElement("cardArrange_12",(int)Common.UIRuneSortType.OrderByGetTime);
                temp.AddElement("cardArrange_4", (int)Common.UIRuneSortType.OrderByEvolveUp);
                temp.AddElement("cardArrange_5", (int)Common.UIRuneSortType.OrderByFaithUp);
                temp.setSelectElement((int)m_eUIRuneSortType);
                temp.ShowGroup(OnClickRuneSoftElement);
            }
        });
    }
    void OnClickCardSoftElement(int id)
	{
        // Ignored when the screen has switched to runes since the dialog opened.
        if (m_bIsEditCards)
        {
            m_eUICardSortType = (Common.UICardSortType)id;
            setCardSoft();
            ReShowCardsRunes();
        }
	}

    void setCardSoft()
    {
        // Up and Down variants share one data sort key. Any other type falls back to get-time
        // order and resets the stored type, so the dialog then marks get time as chosen. For
        // example, OrderByStarUp lists cards by get time.
        switch (m_eUICardSortType)
        {
            case Common.UICardSortType.OrderByAttackUp:
            case Common.UICardSortType.OrderByAttackDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByAttack);
                break;
            case Common.UICardSortType.OrderByHpUp:
            case Common.UICardSortType.OrderByHpDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByHp);
                break;
            case Common.UICardSortType.OrderByCostUp:
            case Common.UICardSortType.OrderByCostDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByCost);
                break;
           case Common.UICardSortType.OrderByLevelUp:
                case Common.UICardSortType.OrderByLevelDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByLevel);
                break;
            default:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByGetTime);
                m_eUICardSortType = Common.UICardSortType.OrderByGetTime;
                break;
        }
    }

    void OnClickRuneSoftElement(int id)
	{
        if (!m_bIsEditCards)
        {
            m_eUIRuneSortType = (Common.UIRuneSortType)id;
            setRuneSoft();
            ReShowCardsRunes();
        }
	}

    /// <summary>
    /// As for cards: star and level map to their own keys, and every other rune sort type falls
    /// back to get-time order, with the stored type reset.
    /// </summary>
    void setRuneSoft()
    {
        switch (m_eUIRuneSortType)
        {
            case Common.UIRuneSortType.OrderByStarUp:
            case Common.UIRuneSortType.OrderByStarDown:
                UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByStar);
                break;
            case Common.UIRuneSortType.OrderByLevelUp:
            case Common.UIRuneSortType.OrderByLevelDown:
                UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByLevel);
                break;
            default:
                UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByGetTime);
                m_eUIRuneSortType = Common.UIRuneSortType.OrderByGetTime;
                break;
        }
    }


    //选择星级
    void OnGUIClickStar()
    {
        // The star entries are the same for cards and runes; only the preselected value depends on
        // the mode.
        UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
        {
            SelectGroup temp = layer.GetComponent<SelectGroup>();
            temp.AddElement("allStartLv", (int)Common.UIStar.AllStar);
            temp.AddElement("startLv_1", (int)Common.UIStar.OneStar);
            temp.AddElement("startLv_2", (int)Common.UIStar.TwoStar);
            temp.AddElement("startLv_3", (int)Common.UIStar.TherrStar);
            temp.AddElement("startLv_4", (int)Common.UIStar.FourStar);
            temp.AddElement("startLv_5", (int)Common.UIStar.FiveStar);
            if(m_bIsEditCards)
            {
                temp.setSelectElement((int)m_eCardUIStar);
            }
            else
            {
                temp.setSelectElement((int)m_eRuneUIStar);
            }
            temp.ShowGroup(OnClickStarElement);
            
        });
    }

    void OnClickStarElement(int id)
    {
        // The chosen star goes to the filter of the mode shown when the choice arrives.
        if (m_bIsEditCards)
        {
            m_eCardUIStar = (Common.UIStar)id;
        }
        else
        {
            m_eRuneUIStar = (Common.UIStar)id;
        }
        ReShowCardsRunes();
    }
    //选择种族
    void OnGUIClickRaceProperty()
    {
        // Cards are filtered by race and runes by property, so the entries and callbacks differ by
        // mode.
        UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
        {
            SelectGroup temp = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
                temp.AddElement("all_races", (int)Common.UICardRace.AllRace);
                temp.AddElement("kindom", (int)Common.UICardRace.KingdomRace);
                temp.AddElement("senlin", (int)Common.UICardRace.ForestRace);
                temp.AddElement("hell", (int)Common.UICardRace.HellRace);
                temp.AddElement("manghuan",(int)Common.UICardRace.SavageRace);
                temp.AddElement("special_Race",(int)Common.UICardRace.Special);
                
                temp.setSelectElement((int)m_eUICardRace);
                temp.ShowGroup(OnClickCardRaceElement);
            }
            else
            {
                temp.AddElement("all_qua", (int)Common.UIRuneProperty.AllProperty);
                temp.AddElement("g_qua", (int)Common.UIRuneProperty.SoilProperty);
                temp.AddElement("w_qua", (int)Common.UIRuneProperty.WaterProperty);
                temp.AddElement("wi_qua", (int)Common.UIRuneProperty.WindProperty);
                temp.AddElement("f_qua",(int)Common.UIRuneProperty.FireProperty);
                temp.setSelectElement((int)m_eUIRuneProperty);
                temp.ShowGroup(OnClickRunePropertyElement);
            }
        });
    }

    void OnClickCardRaceElement(int id)
    {
        if (m_bIsEditCards)
        {
            m_eUICardRace = (Common.UICardRace)id;
            ReShowCardsRunes();
        }
    }
    //符文属性
    void OnClickRunePropertyElement(int id)
    {
        // Ignored unless runes are on screen.
        if (!m_bIsEditCards)
        {
            m_eUIRuneProperty = (Common.UIRuneProperty)id;
            ReShowCardsRunes();      
        }
    }

    /// <summary>
    /// Rebuilds the list from data already held by UserData, without a server request.
    /// </summary>
    void ReShowCardsRunes()
    {
        ClearCardsRunes();
        if (m_bIsEditCards)
        {
            setUserCardsLoop();
        }
        else
        {
            setUserRunesLoop();
        }
    }

    /// <summary>
    /// Matches when the filter's integer value equals the item's Star, so each UIStar value must
    /// equal its star count. Items missing from the database never match unless the filter is
    /// AllStar.
    /// </summary>
    bool isSelectStar(string userID,bool isCard)
    {
      if (isCard)
      {
        if (m_eCardUIStar == Common.UIStar.AllStar)
        {
          return true;
        }
        else
        {
          CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userID);
          if (cardInfo == null)
            return false;
          if ((int)m_eCardUIStar == cardInfo.Star)
          {
            return true;
          }
        }
      }
      else
      {
        if (m_eRuneUIStar == Common.UIStar.AllStar)
        {
          return true;
        }
        else
        {
          RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
          if (runeInfo == null)
            return false;
          if ((int)m_eRuneUIStar == runeInfo.Star)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Race is stored as text and parsed as an integer. Special, food and gold cards all match when
    /// the filter is Special, food or gold; for example, a gold card passes a Special filter.
    /// </summary>
    bool isSelectRace(string userID)
    {
       if (m_eUICardRace == Common.UICardRace.AllRace)
       {
         return true;
       }
       else
       {
         CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userID);
         if (cardInfo == null)
           return false;
        
         if (int.Parse(cardInfo.Race) == (int)m_eUICardRace)
         {
           return true;
         }
        else
         {
           if(int.Parse(cardInfo.Race) == CardRace.Race_Special || int.Parse(cardInfo.Race) == CardRace.Race_Food || int.Parse(cardInfo.Race) == CardRace.Race_Gold)
           {
             if (m_eUICardRace == Common.UICardRace.Special || m_eUICardRace == Common.UICardRace.food || m_eUICardRace == Common.UICardRace.gold)
             {
               return true;
             }
           }
         }
       }
       return false;
    }

    /// <summary>
    /// A rune matches when its parsed Property equals the filter's integer value, or when the
    /// filter is AllProperty.
    /// </summary>
    bool isSelectProperty(string userID)
    {
       if (m_eUIRuneProperty == Common.UIRuneProperty.AllProperty)
       {
         return true;
       }
       else
       {
         RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
         if (runeInfo == null)
           return false;

         if (int.Parse(runeInfo.Property) == (int)m_eUIRuneProperty)
         {
             return true;
         }
       }
       return false;
    }
    #region OnGUI
    /// <summary>
    /// Shows the details button whenever an element is selected. For a card element that passes the
    /// race filter, the element also shows the count FindCardNum returns for it.
    /// </summary>
    void OnDragFinished()
    {
        if (m_parentCardLoop.SelectCardObj != null)
        {
            OnGUISeeDetails(true);
            UICardElement cardElement = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
            if(cardElement != null)
            {
                string temp = cardElement.cardId;
                // The equip limit is shown only when this ID passes the current race filter.
                if(isSelectRace(cardElement.cardId))
                {
                    cardElement.showLimit( m_UICardPlaceMain.FindCardNum(temp));
                }
                
            }
        }
    }
	public void OnGUISeeDetails(bool bShow)
	{
		m_objCardSeeDetails.SetActive (bShow);
	}

    void OnGUIClickDefDetails()
    {
        // Opens the details popup for the selected element only when the user item and its
        // database entry both exist. Only the card popup gets a callback, showLockOrUnlock.
        if (m_parentCardLoop.SelectCardObj)
        {
                if (m_bIsEditCards)
                {
                    UICardElement item = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                    string temp = item.ID;
                    UserCardInfo info = UserData.Instance.Cards.GetUserCardInfo(item.ID);
                    if (info != null)
                    {
                        CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(info.CardId);
                        if (cardInfo != null)
                        {
                        TiptopCardDetails.CreateCardID(temp, null, null, true, showLockOrUnlock);
                        }
                    }
                    else
                    {
                        DebugLog.LogWarning("not find usercard...");
                    }
                }
                else
                {
                    UIRuneElement item = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement>();
                    string temp = item.ID;
                     UserRuneInfo info = UserData.Instance.Runes.GetUserRuneInfo(item.ID);
                     if (info != null)
                     {
                         RuneInfo cardInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(info.RuneId);
                         if (cardInfo != null)
                         {
                             TiptopCardDetails.CreateRuneID(temp, null, null, null);
                         }
                     }
                     else
                     {
                         DebugLog.LogWarning("not find userRune...");
                     }
                }

        }
    }

    /// <summary>
    /// Passed to CardLoop.Init as the card equip callback; the placement panel's result tells the
    /// loop whether the change took effect.
    /// </summary>
    public bool OnGUIClickCardEquip(string id,bool isEquip)
    {
        if (isEquip)
        {
            return m_UICardPlaceMain.EquipCard(id);
        }
        else
        {
            return m_UICardPlaceMain.UnEquipCard(id);
        }
    }

    void showLockOrUnlock(string id, int btnId)
    {
        // Ignores its arguments and toggles the lock display of whichever element is selected now.
        UICardElement item = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
        item.ShowLockOrUnLock();
    }

    void OnGUIUnEquipCard(string id)
    {
        // The list is updated only when the unequip succeeded and cards are on screen. It receives
        // an EquipStruct with equip false, and a broadcast reaches any child handling
        // OnGUIDownCardEquip.
        if (OnGUIClickCardEquip(id, false) && m_bIsEditCards)
        {
            CardLoop.EquipStruct temp = new CardLoop.EquipStruct();
            temp.id = id;
            temp.equip = false;
            m_parentCardLoop.SendMessage("OnEquipElement", temp);
            m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
        }
    }
    void OnGUIUnEquipRune(string id)
    {
        // The effect sprite is shown even when the unequip fails.
        ShowEffect();
        if (OnGUIClickRuneEquip(id, false)&& !m_bIsEditCards)
        {
             CardLoop.EquipStruct temp = new CardLoop.EquipStruct();
              temp.id = id;
              temp.equip = false;
              m_parentCardLoop.SendMessage("OnEquipElement", temp);
              m_parentCardLoop.BroadcastMessage("OnGUIDownRuneEquip", id, SendMessageOptions.DontRequireReceiver);
        }
    }
    public bool OnGUIClickRuneEquip(string id, bool isEquip)
    {
        // The rune equip callback for CardLoop shows the effect sprite before forwarding to the
        // rune panel.
        ShowEffect();
        if (isEquip)
        {
            return m_UIRunePlaceMain.EquipRune(id);
        }
        else
        {
            return m_UIRunePlaceMain.UnEquipRune(id);
        }
    }
    void OnTestLogin()
    {
        OnGUIGetUserCards();
    }
  
    #endregion
    
    public GameObject LastUI
    {
        get { return m_LastUI; }
        set { m_LastUI = value; }
    }

    /// <summary>
    /// Write-only; it must be set before Init, because the request methods and the fill read it.
    /// </summary>
    public bool IsCreateNewGroud
    {
        set { m_bIsCreateNewGroud = value; }
    }
}
