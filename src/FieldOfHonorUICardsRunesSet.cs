/*
 * Builds a screen for choosing which owned cards and runes to submit, then sends that choice to
 * the server. Init resets state and requests the card list. The response handlers rebuild one
 * shared CardLoop list, holding either cards or runes depending on m_bIsEditCards, and apply the
 * current sort and the star, race or property filters. On the first fill after Init, the slot
 * panels are pre-filled from the underscore-separated CardUserAllId and RuneUserAllId strings;
 * later fills read equip marks back from those panels. NetSSetCardGroup joins the equipped IDs
 * with underscores and posts them, and a successful reply refreshes the main view and closes this
 * screen.
 */
using System;
using UnityEngine;
using CardInfos;
using RuneInfos;

/// <summary>
/// Unity component that keeps the mode flags and filter or sort selections between popups, so a
/// redraw can rebuild the list from already loaded user data without a new request.
/// </summary>
public class FieldOfHonorUICardsRunesSet : MonoBehaviour
{
    /// <summary>
    /// Slot panel holding the equipped cards; it is the source of truth for equip marks after the
    /// first fill and for the IDs submitted by NetSSetCardGroup.
    /// </summary>
    public UICardPlaceMain m_UICardPlaceMain;
    public UIRunePlaceMain m_UIRunePlaceMain;
    public GameObject m_objCardElement;
    public GameObject m_objRuneElement;
    public GameObject m_objCardSeeDetails;
    /// <summary>
    /// Single scrolling list reused for both modes; each fill re-initialises it with the card or
    /// rune equip callback, so its click behaviour follows the current mode.
    /// </summary>
    public CardLoop m_parentCardLoop;
    public StringIDLabel m_StrIDSort;
    public StringIDLabel m_StrSeeDis;
    /// <summary>
    /// Only consulted while m_bIsFirstIn is true, and then only for list marks: when set, no list
    /// element starts marked equipped, although setEquipCardsRunes still fills the slot panels.
    /// </summary>
    private bool m_bIsCreateNewGroud;
    /// <summary>
    /// True means card mode, false means rune mode; it selects which list, sort popup, filter
    /// fields and equip callbacks apply, and several popup callbacks ignore a choice made for the
    /// other mode.
    /// </summary>
    private bool m_bIsEditCards = true;
    private GameObject m_LastUI;
    /// <summary>
    /// Set once a list has been filled; together with rune mode it makes OnGUIGetUserRunes skip a
    /// reload when runes are already shown.
    /// </summary>
    private bool m_bLoaded;
    /// <summary>
    /// True from Init until the first list fill finishes; while true, slots are pre-filled from the
    /// ID strings and list equip marks are tested against those strings rather than the slot
    /// panels.
    /// </summary>
    private bool m_bIsFirstIn = true;
    private SelectGroup.OnClickElement m_OnClickSoftElement;
    private Common.UICardSortType m_eUICardSortType;
    private Common.UIRuneSortType m_eUIRuneSortType;
    private Common.UIStar m_eCardUIStar;
    private Common.UIStar m_eRuneUIStar;
    private Common.UICardRace m_eUICardRace;
    private Common.UIRuneProperty m_eUIRuneProperty;
    public UILabel m_Label_Info;
    /// <summary>
    /// Underscore-separated user card IDs; it must be non-null before the first fill because
    /// setEquipCardsRunes calls Split on it.
    /// </summary>
    public string CardUserAllId;
    public string RuneUserAllId;

    void Awake()
    {
        // Both labels get their localisation keys once, at Awake, before any fill.
        m_StrIDSort.stringID = "排序"; ;
        m_StrSeeDis.stringID = "查看详情";
    }

    //ioninit相关-----begin
    private void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        // When the list's spring scroll settles, OnDragFinished decides whether the details button
        // and the card limit display are shown.
        m_parentCardLoop.onFinished = new SpringPanel.OnFinished(OnDragFinished);
        // Both slot panels are initialised here, before any EquipCard or EquipRune call from
        // setEquipCardsRunes.
        m_UICardPlaceMain.Init();
        m_UIRunePlaceMain.Init();
    }

    /// <summary>
    /// Starts a fresh session: it frees memory, shows loading, hides the details button and
    /// requests the cards. The list is built later, when a card response handler runs, so Init
    /// itself draws nothing.
    /// </summary>
    public void Init(string condition)
    {
        //加载读取上阵卡牌
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();
        m_bLoaded = false;
        m_bIsEditCards = true;
        OnGUISeeDetails(false);
        UISystem.Instance.ShowLoading(gameObject);
        UserData.Instance.RequestUserCards();
        // Re-arming the first-entry flag makes the next fill pre-equip the slots from
        // CardUserAllId and RuneUserAllId again.
        m_bIsFirstIn = true;
        m_Label_Info.text = condition;
    }

    /// <summary>
    /// Redraws the card list straight away from data already held, with no network request.
    /// </summary>
    private void OnGetUserCardAndRuneList()
    {
        OnGUIGetUserCards();
    }

    /// <summary>
    /// Switches to card mode on a cleared list, pre-fills the slots only on first entry, then fills
    /// the list and closes loading through InvokeOnGetUserCards.
    /// </summary>
    private void OnGUIGetUserCards()
    {
        ClearCardsRunes();
        m_bIsEditCards = true;

        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }

        InvokeOnGetUserCards();
    }

    /// <summary>
    /// On a network or server failure the loading overlay is closed and the screen navigates back
    /// with nothing drawn.
    /// </summary>
    private void OnGetUserCards(Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // The list is filled at once and again 0.5 s later. The first pass clears m_bIsFirstIn, so
        // the delayed pass takes its equip marks from the slot panels.
        OnGUIGetUserCards();
        Invoke("InvokeOnGetUserCards", 0.5f);
    }

    /// <summary>
    /// The fill must run before m_bIsFirstIn is cleared, because setUserCardsLoop reads the flag to
    /// choose where equip marks come from.
    /// </summary>
    private void InvokeOnGetUserCards()
    {
        UISystem.Instance.OnLoadOK(gameObject);
        m_bLoaded = true;
        setUserCardsLoop();
        UISystem.Instance.OnLoadOK(gameObject);
        m_bIsFirstIn = false;
    }

    /// <summary>
    /// Entry point for rune mode. It returns early when runes are already loaded and shown;
    /// otherwise it clears the list, switches mode and requests runes, and the list is filled once
    /// the rune response arrives.
    /// </summary>
    private void OnGUIGetUserRunes()
    {
        if (m_bLoaded && !m_bIsEditCards)
        {
            return;
        }
        UISystem.Instance.ShowLoading(gameObject);
        ClearCardsRunes();
        m_bIsEditCards = false;

        // Normally false here, because the card fill already ran; it is still true only if runes
        // are opened before that first fill completes.
        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterSetRune, m_parentCardLoop.m_CardLoopIWrapper);
        UserData.Instance.RequestUserRunes();
    }

    /// <summary>
    /// Unlike the card handler, a successful reply fills nothing immediately; the rune list appears
    /// only after the 0.5 s delay.
    /// </summary>
    private void OnGetUserRunes(Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        Invoke("InvokeOnGetUserRunes", 0.5f);
    }

    private void InvokeOnGetUserRunes()
    {
        UISystem.Instance.OnLoadOK(gameObject);
        m_bLoaded = true;
        setUserRunesLoop();
        UISystem.Instance.OnLoadOK(gameObject);
        // The guide event is raised again only when this is the first fill of the session, before
        // the flag is cleared below.
        if (m_bIsFirstIn)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterSetRune, m_parentCardLoop.m_CardLoopIWrapper);
        }
        m_bIsFirstIn = false;
    }

    /// <summary>
    /// Sets slot limits from the user's level, then equips every ID from the two strings that can
    /// be found. The submitted card group is searched first and owned cards second, so IDs missing
    /// from both are skipped.
    /// </summary>
    private void setEquipCardsRunes()
    {
        // The slot count unlocked at the current level and the level of the next slot are both
        // passed, so the panel can size itself and show what unlocks next.
        int slot = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level);
        int nextSlotLevel = UserInfo.CardNextSlotLevel(UserData.Instance.Info.Level);
        m_UICardPlaceMain.setMaxEquipNum(slot, nextSlotLevel);

        // Split on an empty string yields one empty token, which goes through the same lookup as
        // any other ID.
        string[] tempStrList = CardUserAllId.Split('_');
        for (int i = 0; i < tempStrList.Length; i++)
        {
            UserCardInfo userCardInfo = null;
            if (UserData.Instance.CardGroup != null)
            {
                userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo(tempStrList[i].ToString());
            }
            if (userCardInfo == null && UserData.Instance.Cards != null)
            {
                userCardInfo = UserData.Instance.Cards.GetUserCardInfo(tempStrList[i].ToString());
            }

            if (userCardInfo != null)
            {
                m_UICardPlaceMain.EquipCard(tempStrList[i]);
            }
        }

        //设置上阵的符文
        slot = UserInfo.RuneSlotThatLevel(UserData.Instance.Info.Level);
        m_UIRunePlaceMain.setMaxEquipNum(slot);

        string[] tempStrRuneList = RuneUserAllId.Split('_');
        for (int i = 0; i < tempStrRuneList.Length; i++)
        {
            UserRuneInfo userRuneInfo = null;
            if (UserData.Instance.CardGroup != null)
            {
                userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(tempStrRuneList[i]);
            }
            if (userRuneInfo == null && UserData.Instance.Runes != null)
            {
                userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(tempStrRuneList[i]);
            }
            // A missing rune is only logged; the equip below is skipped for it, exactly as missing
            // cards are skipped silently.
            if (userRuneInfo == null)
            {
                DebugLog.LogError("userruneInfo == null---: " + tempStrRuneList[i]);
            }
            if (userRuneInfo != null)
            {
                m_UIRunePlaceMain.EquipRune(tempStrRuneList[i]);
            }
        }
    }

    /// <summary>
    /// GetUserCardIDs returns IDs in the data order chosen by setCardSoft, and the Up or Down
    /// direction comes only from which end this loop starts at. Cards failing the star or race
    /// filter, or absent from the catalog, are left out.
    /// </summary>
    private void setUserCardsLoop()
    {
        m_parentCardLoop.Init(OnGUIClickCardEquip, OnGUISeeDetails);
        string[] cards = UserData.Instance.Cards.GetUserCardIDs();
        //正序
        bool isSmallToBig = m_eUICardSortType == Common.UICardSortType.OrderByAttackDown ||
            m_eUICardSortType == Common.UICardSortType.OrderByCostDown || m_eUICardSortType == Common.UICardSortType.OrderByHpDown ||
            m_eUICardSortType == Common.UICardSortType.OrderByLevelDown;


        // For an empty array both modes give start equal to end (0 and 0, or -1 and -1), so the
        // loop body never runs.
        int start = isSmallToBig ? 0 : cards.Length - 1;
        int end = isSmallToBig ? cards.Length : -1;

        int sum = 0;
        int maxLvSum = 0;

        for (int i = start; i != end; )
        {
            UserCardInfo card = UserData.Instance.Cards.GetUserCardInfo(cards[i]);
            if (isSelectStar(card.CardId, true) && isSelectRace(card.CardId))
            {
                CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId);
                if (cardInfo != null)
                {
                    // These counts cover only cards that passed the current filters: every
                    // five-star card is counted, and those at level 10 are counted again
                    // separately.
                    if (cardInfo.Star == 5)
                    {
                        if (card.Level == 10)
                        {
                            maxLvSum++;
                        }
                        sum++;
                    }
                    bool isEquip = false;
                    if (m_bIsFirstIn)
                    {
                        if (m_bIsCreateNewGroud)
                        {
                            isEquip = false;
                        }
                        else
                        {
                            // Membership is a substring search on the raw ID string, not a match
                            // against the split tokens.
                            isEquip = isEquip = CardUserAllId.Contains(cards[i]);
                        }
                    }
                    else
                    {
                        // After the first fill, marks mirror whatever the slot panel currently
                        // holds, so equips made in this session survive re-sorting and filtering.
                        isEquip = m_UICardPlaceMain.FindCard(cards[i]);
                    }
                    m_parentCardLoop.addCardElement(cards[i], card.Level, isEquip);
                }
            }
            if (isSmallToBig)
            {
                i++;
            }
            else
            {
                i--;
            }
        }

        // The totals are written into MixpanelControlInterface fields and reflect the filtered
        // list, not every owned card.
        MixpanelControlInterface.Instance.fiveCardMaxNum = sum;
        MixpanelControlInterface.Instance.cardMaxNum = maxLvSum;

        m_parentCardLoop.Recenter(true);
        // These broadcasts reach this object and its children so the filter controls show the
        // current selection; RequireReceiver makes Unity report an error if nothing handles a
        // message.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Mirrors the card fill for runes: Level and Star Down types walk forward, and the other types
    /// walk backward. No five-star counting happens here.
    /// </summary>
    private void setUserRunesLoop()
    {
        m_parentCardLoop.Init(OnGUIClickRuneEquip, OnGUISeeDetails);
        string[] cards = UserData.Instance.Runes.GetUserRuneIDs();
        //正序
        bool isSmallToBig = m_eUIRuneSortType == Common.UIRuneSortType.OrderByLevelDown ||
            m_eUIRuneSortType == Common.UIRuneSortType.OrderByStarDown;
        int start = isSmallToBig ? 0 : cards.Length - 1;
        int end = isSmallToBig ? cards.Length : -1;

        for (int i = start; i != end; )
        {
            UserRuneInfo card = UserData.Instance.Runes.GetUserRuneInfo(cards[i]);
            // isSelectProperty branches on m_bIsEditCards, so this rune filter depends on rune
            // mode already being set when the loop runs.
            if (isSelectStar(card.RuneId, false) && isSelectProperty(card.RuneId))
            {

                bool isEquip = false;
                if (m_bIsFirstIn)
                {
                    if (m_bIsCreateNewGroud)
                    {
                        isEquip = false;
                    }
                    else
                    {
                        isEquip = RuneUserAllId.Contains(cards[i]);
                    }
                }
                else
                {
                    isEquip = m_UIRunePlaceMain.FindRune(cards[i]);
                }
                m_parentCardLoop.addCardElement(cards[i], card.Level, isEquip);
            }
            if (isSmallToBig)
            {
                i++;
            }
            else
            {
                i--;
            }
        }

        m_parentCardLoop.Recenter(false);
        gameObject.BroadcastMessage("OnGUIStar", m_eRuneUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUIRuneProperty", m_eUIRuneProperty, SendMessageOptions.RequireReceiver);

    }

    /// <summary>
    /// Builds the submission from the slot panels: empty entries are dropped and the rest are
    /// joined with underscores, for example ["12", "", "7"] becomes "12_7". Without any card it
    /// shows a message and sends nothing, while an empty rune string is still allowed.
    /// </summary>
    private void NetSSetCardGroup()
    {
        WWWForm wf = new WWWForm();
        string Cards = string.Empty;
        string[] equipCardStr = m_UICardPlaceMain.GetEquipCards();
        if (equipCardStr != null)
        {
            for (int i = 0; i < equipCardStr.Length; i++)
            {
                if (!string.IsNullOrEmpty(equipCardStr[i]))
                {
                    // Since only non-empty IDs are appended, an empty accumulator reliably marks
                    // the first element, so no leading separator is written.
                    if (Cards != string.Empty)
                    {
                        Cards += "_";
                    }
                    Cards += equipCardStr[i];
                }
            }
        }

        string Runes = string.Empty;
        string[] equipRuneStr = m_UIRunePlaceMain.GetEquipRunes();
        if (equipRuneStr != null)
        {
            for (int i = 0; i < equipRuneStr.Length; i++)
            {
                if (!string.IsNullOrEmpty(equipRuneStr[i]))
                {
                    if (Runes != string.Empty)
                    {
                        Runes += "_";
                    }
                    Runes += equipRuneStr[i].ToString();
                }
            }
        }

        if (Cards == string.Empty)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                messageBox.setInfoText(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorSignNoCard"));
            });
            return;
        }


        UISystem.Instance.ShowLoading(gameObject);
        Debug.Log("Cards:" + Cards);
        Debug.Log("Runes:" + Runes);
        wf.AddField("Cards", Cards);
        wf.AddField("Runes", Runes);
        //设置所有符文,卡牌的索引.$CardIds 卡牌id多张卡牌用_分割 符文也是相同
        HttpClient.Instance.Request(Url.FIELDOFHONOR_SIGN, wf, NetRSetCardGroup);
    }

    /// <summary>
    /// Loading closes whatever the outcome; only a successful reply refreshes the main view and
    /// leaves this screen, and a failure keeps it open with the selection intact.
    /// </summary>
    private void NetRSetCardGroup(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            Debug.Log(ret.Data.ToJson());
            FieldOfHonorModal.Instance.mainView.OnGetInfo();
            OnGUICancel();
        }
    }

    /// <summary>
    /// With the list emptied no element is selected, so the details button is hidden as well.
    /// </summary>
    private void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }
    //ioninit相关-----end

    //排序相关--begin
    private void OnGUICancel()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// The sort popup offers card or rune orderings depending on the current mode. Each option
    /// carries its enum value as an int, which the matching callback casts back.
    /// </summary>
    private void OnGUIClickSoft()
    {
        UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
                group.AddElement("cardArrange_1", (int)Common.UICardSortType.OrderByGetTime);
                group.AddElement("cardArrange_6", (int)Common.UICardSortType.OrderByAttackUp);
                group.AddElement("cardArrange_7", (int)Common.UICardSortType.OrderByAttackDown);
                group.AddElement("cardArrange_8", (int)Common.UICardSortType.OrderByHpUp);
                group.AddElement("cardArrange_8_5", (int)Common.UICardSortType.OrderByHpDown);
                group.AddElement("cardArrange_9", (int)Common.UICardSortType.OrderByCostUp);
                group.AddElement("cardArrange_10", (int)Common.UICardSortType.OrderByCostDown);
                group.AddElement("cardArrange_2", (int)Common.UICardSortType.OrderByLevelUp);
                group.AddElement("cardArrange_3", (int)Common.UICardSortType.OrderByLevelDown);
                group.setSelectElement((int)m_eUICardSortType);
                group.ShowGroup(OnClickCardSoftElement);
            }
            else
            {
                group.AddElement("cardArrange_1", (int)Common.UIRuneSortType.OrderByGetTime);
                group.AddElement("cardArrange_11", (int)Common.UIRuneSortType.OrderByStarUp);
                group.AddElement("cardArrange_12", (int)Common.UIRuneSortType.OrderByStarDown);
                group.AddElement("cardArrange_4", (int)Common.UIRuneSortType.OrderByLevelUp);
                group.AddElement("cardArrange_5", (int)Common.UIRuneSortType.OrderByLevelDown);
                group.setSelectElement((int)m_eUIRuneSortType);
                group.ShowGroup(OnClickRuneSoftElement);
            }
        });
    }

    private void OnClickCardSoftElement(int id)
    {
        // A pick is dropped if the mode changed while the popup was open, so a card sort can never
        // be applied to the rune list.
        if (m_bIsEditCards)
        {
            m_eUICardSortType = (Common.UICardSortType)id;
            setCardSoft();
            ReShowCardsRunes();
        }
    }

    /// <summary>
    /// Each Up and Down pair maps to one data sort, and setUserCardsLoop supplies the direction.
    /// Any other value, including an unknown id cast from the popup, falls to the default and is
    /// reset to OrderByGetTime so later highlighting stays valid.
    /// </summary>
    private void setCardSoft()
    {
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

    private void OnClickRuneSoftElement(int id)
    {
        if (!m_bIsEditCards)
        {
            m_eUIRuneSortType = (Common.UIRuneSortType)id;
            setRuneSoft();
            ReShowCardsRunes();
        }
    }

    /// <summary>
    /// Same mapping as for cards: Star and Level pairs share one data sort, and any other value is
    /// reset to OrderByGetTime.
    /// </summary>
    private void setRuneSoft()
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
    //排序相关--end

    //过滤星级
    private void OnGUIClickStar()
    {
        // One star list serves both modes; only the highlighted entry differs, because cards and
        // runes keep separate star selections.
        UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer) 
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            group.AddElement("allStartLv", (int)Common.UIStar.AllStar);
            group.AddElement("startLv_1", (int)Common.UIStar.OneStar);
            group.AddElement("startLv_2", (int)Common.UIStar.TwoStar);
            group.AddElement("startLv_3", (int)Common.UIStar.TherrStar);
            group.AddElement("startLv_4", (int)Common.UIStar.FourStar);
            group.AddElement("startLv_5", (int)Common.UIStar.FiveStar);
            if(m_bIsEditCards)
            {
                group.setSelectElement((int)m_eCardUIStar);
            }
            else
            {
                group.setSelectElement((int)m_eRuneUIStar);
            }
            
            group.ShowGroup(OnClickStarElement);
        });   
    }

    /// <summary>
    /// Unlike the other callbacks there is no mode check here, so the choice is stored for
    /// whichever mode is active when it returns.
    /// </summary>
    private void OnClickStarElement(int id)
    {
        if(m_bIsEditCards)
        {
            m_eCardUIStar = (Common.UIStar)id;
        }
        else
        {
            m_eRuneUIStar = (Common.UIStar)id;
        }
        ReShowCardsRunes();
    }

    //过滤种族,属性
    private void OnGUIClickRaceProperty()
    {
        // The second filter popup means race in card mode and elemental property in rune mode,
        // each with its own callback.
        UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            if(m_bIsEditCards)
            {
                group.AddElement("all_races", (int)Common.UICardRace.AllRace);
                group.AddElement("kindom", (int)Common.UICardRace.KingdomRace);
                group.AddElement("senlin", (int)Common.UICardRace.ForestRace);
                group.AddElement("hell", (int)Common.UICardRace.HellRace);
                group.AddElement("manghuan", (int)Common.UICardRace.SavageRace);
                group.AddElement("special_Race", (int)Common.UICardRace.Special);
                group.setSelectElement((int)m_eUICardRace);
                group.ShowGroup(OnClickCardRaceElement);
            }
            else
            {
                group.AddElement("all_qua", (int)Common.UIRuneProperty.AllProperty);
                group.AddElement("g_qua", (int)Common.UIRuneProperty.SoilProperty);
                group.AddElement("w_qua", (int)Common.UIRuneProperty.WaterProperty);
                group.AddElement("wi_qua", (int)Common.UIRuneProperty.WindProperty);
                group.AddElement("f_qua", (int)Common.UIRuneProperty.FireProperty); 
                group.setSelectElement((int)m_eUIRuneProperty);
                group.ShowGroup(OnClickRunePropertyElement);
            }
        });   
    }

    private void OnClickCardRaceElement(int id)
    {
        if (m_bIsEditCards)
        {
            m_eUICardRace = (Common.UICardRace)id;
            ReShowCardsRunes();
        }
    }

    private void OnClickRunePropertyElement(int id)
    {
        if(!m_bIsEditCards)
        {
            m_eUIRuneProperty = (Common.UIRuneProperty)id;
            ReShowCardsRunes();
        }
    }




    /// <summary>
    /// Rebuilds the current mode's list from data already loaded, without a request. Equip marks
    /// come from the slot panels unless the first fill has not finished.
    /// </summary>
    private void ReShowCardsRunes()
    {
        ClearCardsRunes();
        if(m_bIsEditCards)
        {
            
            setUserCardsLoop();
        }
        else
        {
            setUserRunesLoop();
        }
        
    }

    /// <summary>
    /// The catalog entry for the card or rune ID is looked up, and the item passes when its integer
    /// Star equals the numeric value of the selected UIStar. AllStar passes everything without a
    /// lookup, and a missing catalog entry fails.
    /// </summary>
    private bool isSelectStar(string userID,bool isCard)
    {
        if(isCard)
        {
            if(m_eCardUIStar == Common.UIStar.AllStar)
            {
                return true;
            }
            else
            {
                CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userID); 
                if(cardInfo == null)
                {
                    return false;
                }

                if(m_eCardUIStar == (Common.UIStar)cardInfo.Star)
                {
                    return true;
                }
            }
        }
        else
        {
            if(m_eRuneUIStar == Common.UIStar.AllStar)
            {
                return true;
            }
            else
            {
                RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(userID); 
                if(runeInfo == null)
                {
                    return false;
                }

                if(m_eRuneUIStar == (Common.UIStar)runeInfo.Star)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

    private bool isSelectRace(string userID)
    {
        if(m_eUICardRace == Common.UICardRace.AllRace)
        {
            return true;
        }
        else
        {
            CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userID); 
            if(cardInfo == null)
            {
                return false;
            }

            // Race is stored as text and parsed here, so a non-numeric value makes int.Parse throw
            // instead of filtering the card out.
            if((int)m_eUICardRace == int.Parse(cardInfo.Race))
            {
                return true;
            }

            // The three special races are grouped: a card of any of them passes when the selected
            // race is any one of Special, food or gold.
            if (int.Parse(cardInfo.Race) == CardRace.Race_Special || int.Parse(cardInfo.Race) == CardRace.Race_Food || int.Parse(cardInfo.Race) == CardRace.Race_Gold )  //商店对应99   福禄寿对应96  95
            {
                if (m_eUICardRace == Common.UICardRace.Special
                || m_eUICardRace == Common.UICardRace.food
                || m_eUICardRace == Common.UICardRace.gold)    //商店 96-对应财富  95-对应食品
                {
                    return true;
                }

            }
        }
        return false;
    }

    /// <summary>
    /// In card mode this repeats the exact race match without the special-race grouping of
    /// isSelectRace; in rune mode it compares the rune's parsed Property with the selected
    /// property.
    /// </summary>
    private bool isSelectProperty(string userID)
    {
        if (m_bIsEditCards)
        {
            if(m_eUICardRace == Common.UICardRace.AllRace)
            {
                return true;
            }
            else
            {
                CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userID); 
                if(cardInfo != null && int.Parse(cardInfo.Race) == (int)m_eUICardRace)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            if(m_eUIRuneProperty == Common.UIRuneProperty.AllProperty)
            {
                return true;
            }
            else
            {
                RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(userID); 
                if(runeInfo != null && int.Parse(runeInfo.Property) == (int)m_eUIRuneProperty)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// After scrolling stops on an element, the details button is shown. In card mode the element
    /// also gets the count the card slots report for its catalog card ID, but only when it passes
    /// the exact race test.
    /// </summary>
    private void OnDragFinished()
    {
        if (m_parentCardLoop.SelectCardObj != null)
        {
            OnGUISeeDetails(true);
            if(m_bIsEditCards)
            {
                UICardElement tempCardElement = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                if(tempCardElement != null)
                {
                    string carID = tempCardElement.cardId;
                    if(isSelectProperty(tempCardElement.cardId))
                    {
                        tempCardElement.showLimit(m_UICardPlaceMain.FindCardNum(carID));
                    }
                }
                
            }

        }
    }


    /// <summary>
    /// Also handed to the list as a callback in both fills, so list elements can toggle the details
    /// button.
    /// </summary>
    public void OnGUISeeDetails(bool bShow)
    {
        m_objCardSeeDetails.SetActive(bShow);
    }



    //弹出详情界面
    private void OnGUIClickDefDetails()
    {
        if (m_parentCardLoop.SelectCardObj)
        {
            if(m_bIsEditCards)
            {
                UICardElement cardElement = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                string s_ID = cardElement.ID;
                UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardElement.ID);
                if (userCardInfo != null)
                {
                    CardInfo tempCard = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
                    if (tempCard != null)
                    {
                        TiptopCardDetails.CreateCardID(s_ID, null, null, true, showLockOrUnlock);
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find usercard...");
                }
            }
            else
            {
                UIRuneElement runeElement = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement>();
                string s_ID = runeElement.ID;
                UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(runeElement.ID);
                if (userRuneInfo != null)
                {
                    RuneInfo tempRune = Singleton<RuneDataBase>.Instance.GetRuneForID(userRuneInfo.RuneId);
                    if (tempRune != null)
                    {
                        TiptopCardDetails.CreateRuneID(s_ID, null, null, null);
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
    /// Called by the list when an element is toggled; the slot panel's boolean result is returned
    /// unchanged to the caller.
    /// </summary>
    public bool OnGUIClickCardEquip(string id, bool isEquip)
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

    /// <summary>
    /// Both arguments are ignored; the refresh goes to whichever element is currently selected,
    /// which must still exist when the popup calls back.
    /// </summary>
    private void showLockOrUnlock(string id, int btnId)
    {
        UICardElement cardElement = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
        cardElement.ShowLockOrUnLock();
    }

    /// <summary>
    /// Removes a card through the slot side, then un-marks its list element by message. The list is
    /// touched only when the removal succeeded and card mode is active, because otherwise it holds
    /// runes.
    /// </summary>
    private void OnGUIUnEquipCard(string id)
    {

        if (OnGUIClickCardEquip(id, false) && m_bIsEditCards)
        {
            CardLoop.EquipStruct equipStruct = new CardLoop.EquipStruct();
            equipStruct.id = id; equipStruct.equip = false;
            m_parentCardLoop.SendMessage("OnEquipElement", equipStruct);
            m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
        }
    }
    private void OnGUIUnEquipRune(string id)
    {
        if (OnGUIClickRuneEquip(id, false) && !m_bIsEditCards)
        {
            CardLoop.EquipStruct equipStruct = new CardLoop.EquipStruct();
            equipStruct.id = id; equipStruct.equip = false;
            m_parentCardLoop.SendMessage("OnEquipElement", equipStruct);
            m_parentCardLoop.BroadcastMessage("OnGUIDownRuneEquip", id, SendMessageOptions.DontRequireReceiver);
        }
    }

    public bool OnGUIClickRuneEquip(string id, bool isEquip)
    {
        if (isEquip)
        {
            return m_UIRunePlaceMain.EquipRune(id);
        }
        else
        {
            return m_UIRunePlaceMain.UnEquipRune(id);
        }
    }







    /// <summary>
    /// Redraws the card list directly from already held data, without a request or the delayed
    /// second fill.
    /// </summary>
    private void OnTestLogin()
    {
        OnGUIGetUserCards();
    }

    public GameObject LastUI
    {
        get { return m_LastUI; }
        set { m_LastUI = value; }
    }

    /// <summary>
    /// Write-only switch; it has an effect only when set before a fill that runs while m_bIsFirstIn
    /// is still true.
    /// </summary>
    public bool IsCreateNewGroud
    {
        set { m_bIsCreateNewGroud = value; }
    }
}
