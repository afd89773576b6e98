/*
 * A Unity screen lets the player pick one target card or rune, or a set of material cards or
 * runes, from their collection, and records every choice in a shared StrengthenOpData. Init stores
 * the mode, sets labels and widgets, and requests the user's cards or runes. OnGetUserCards and
 * OnGetUserRunes then apply the sort order and fill the CardLoop grid through setUserCards or
 * setUserRunes, which filter by star, race or property and by the mode's visibility rules. Sort,
 * filter and checkbox handlers change the filter fields in StrengthenOpData and rebuild the grid
 * through ReShowCardsRunes. Grid clicks come back through OnSelectCardEquip, and in material modes
 * showCardExpAndLevel previews the level the target would reach.
 */
using UnityEngine;


using System.Collections.Generic;

using CardInfos;





using LitJson;



using RuneInfos;


using System;



/// <summary>
/// MonoBehaviour that drives the selection screen. Every mode-dependent method branches on
/// m_InterfaceType, and the card or rune half is chosen by m_bIsEditCards, which Init derives from
/// the mode.
/// </summary>
public class SelectInterface : MonoBehaviour
{
	/// <summary>
	/// Screen modes. eCard and eRune pick a single target, held in m_strSelectCard or
	/// m_strSelectRune. eCardMaterial and eRuneMaterial build a list in m_strCardMaterial or
	/// m_strRuneMaterial. Init treats eCreateCard as a card mode.
	/// </summary>
	public enum InterfaceType
	{
		eCard,
		eCardMaterial,
		eRune,
		eRuneMaterial,
		eCreateCard,
		eCreateRune
	}

	/// <summary>
	/// Scrolling grid that shows the elements. setUserCards, setUserRunes and OnCheckBox_AI each
	/// re-bind its click and details callbacks through Init before adding elements, and
	/// SelectCardObj tells the drag and details handlers which element is current.
	/// </summary>
	public CardLoop m_parentGrid;

	/// <summary>
	/// Prefab fields for the card and rune element types. OnGUIClickDefDetails reads the matching
	/// UICardElement or UIRuneElement component from the grid's selected object.
	/// </summary>
	public GameObject m_objCardElement;

	public GameObject m_objRuneElement;

	/// <summary>
	/// Details button. OnGUISeeDetails toggles it, and the grid fill, drag-end and clear paths
	/// decide whether it shows.
	/// </summary>
	public GameObject m_objCardSeeDetails;

	public UICheckbox m_objCheckBox;

	/// <summary>
	/// Select-all checkbox. Init hides it in the single-pick modes, OnCheckBox_AI hides it while
	/// auto-pick is on, and every filter change unticks it.
	/// </summary>
	public UICheckbox m_AllSelect;

	/// <summary>
	/// Auto-pick checkbox. Awake hides it, and Init shows it only in material modes with
	/// _sellOrStreng equal to 1.
	/// </summary>
	public UICheckbox m_AI;

	public StringIDLabel m_StrIDCheckBox;

	/// <summary>
	/// Experience preview widgets. m_labeExpNum shows "gained/needed" or "Max", and the fill amount
	/// of m_uisprExpRed is the fraction of the current level band.
	/// </summary>
	public UILabel m_labeExpNum;

	public UISprite m_uisprExpRed;

	/// <summary>
	/// Selected-count label, formatted by setSelectNum with one argument.
	/// </summary>
	public StringIDLabel m_SelectNum;

	public StringIDLabel m_StrIDSort;

	public StringIDLabel m_stringIDLab1;

	public StringIDLabel m_stringIDLab2;

	public StringIDLabel m_stringIDLab3;

	public StringIDLabel m_stringIDLab4;

	public StringIDLabel m_stringIDLab5;

	/// <summary>
	/// Container whose active state gates the OnGUIStar and OnGUICardRace/OnGUIRuneProperty
	/// broadcasts after a grid fill. OnCheckBox_AI hides it while auto-pick is on.
	/// </summary>
	public GameObject m_go;

	public StringIDLabel m_StrAI;

	public UISprite m_ExpBg;

	/// <summary>
	/// Level label for the preview. ShowExp and HideExp both turn it off, and Init turns it back on
	/// only when the preview is used.
	/// </summary>
	public UILabel m_Lv;

	/// <summary>
	/// Shared selection state passed into Init. The sort, star, race and property filters and the
	/// chosen target and materials all live here and are edited in place, so they persist in the
	/// caller's object.
	/// </summary>
	private StrengthenOpData m_StrengthenOpData;

	/// <summary>
	/// "Only equipped/only unlevelled" toggles. In eCard or eRune, true lists only the ids from
	/// UserData.Instance.CardGroup. In material modes, true hides any item with a level above 0
	/// (see isShowCard and isShowRune).
	/// </summary>
	private bool m_bShowEquipCard;

	private bool m_bShowEquipRune;

	/// <summary>
	/// Current select-all state. OnCheckBox_All compares against it to ignore repeated values, and
	/// every filter change resets it to false.
	/// </summary>
	private bool m_bEquipAll;

	private bool m_bCheckBox;

	/// <summary>
	/// Last state applied by OnCheckBox_AI. After a run it decides whether the select-all box and
	/// filter container are hidden.
	/// </summary>
	private bool m_bAI;

	/// <summary>
	/// Passed through Init. In material modes a value of 1 turns on the level preview and the
	/// auto-pick checkbox, and setUserCards uses it to choose which race to recommend.
	/// </summary>
	private int _sellOrStreng;

	private SelectInterface.InterfaceType m_InterfaceType;

	/// <summary>
	/// True when the screen lists cards and false when it lists runes. Init sets it from msgType,
	/// and the handlers use it to pick the card or rune half.
	/// </summary>
	private bool m_bIsEditCards = true;

	/// <summary>
	/// Callback stored by Init, typed as OnSelectInterfaceEnd.
	/// </summary>
	private SelectInterface.OnSelectInterfaceEnd m_OnSelectInterfaceEnd;

	/// <summary>
	/// Sets the fixed label ids and starts the count label at 0. It also hides the auto-pick
	/// checkbox until Init decides whether the mode uses it.
	/// </summary>
	private void Awake()
	{
		m_StrIDSort.stringID = "排序";
		m_stringIDLab1.stringID = "查看详情";
		m_stringIDLab2.stringID = "已选择$0张";
		m_StrAI.stringID = "AI";
		m_AI.gameObject.SetActive(false);
		string[] formatArgs = new string[1];
		formatArgs[0] = "0";
		m_stringIDLab2.Format(formatArgs);
		m_stringIDLab4.stringID = "单击选择/取消";
	}

	/// <summary>
	/// Marks the load operation as still loading. OnGetUserCards and OnGetUserRunes call
	/// UISystem.Instance.OnLoadOK on this object once the data response arrives.
	/// </summary>
	private void OnLoad(UISystem.LoadOperation op)
	{
		op.bInLoading = true;
	}

	/// <summary>
	/// Sets up the screen for one mode. msgType 0 means cards and 1 means runes, and eCreateCard counts
	/// as cards. The StrengthenOpData passed in is the shared selection state and is edited in
	/// place. It is also the data type passed to OnSelectInterfaceEnd.
	/// </summary>
	public void Init(StrengthenOpData opData, SelectInterface.InterfaceType type, SelectInterface.OnSelectInterfaceEnd callback, int sellOrStengthen)
	{
		m_bEquipAll = false;
		m_OnSelectInterfaceEnd = callback;
		m_InterfaceType = type;
		this._sellOrStreng = sellOrStengthen;
		m_StrengthenOpData = opData;
		// Resetting the counter makes the first OnCheckBox_AI call after Init take its branch that
		// restores the stored AI flag instead of the incoming value.
		opData.m_IntCount = 0;
		// The details button stays hidden until the grid has content. The exp widgets are shown
		// here, and the mode branches below may hide them again.
		OnGUISeeDetails(false);
		ShowExp();
		int msgType;
		// The first test sends every mode other than eCard and eCardMaterial to 1, including
		// eCreateCard. The next block puts eCreateCard back to 0, so it lists cards.
		if (type == SelectInterface.InterfaceType.eCard || type == SelectInterface.InterfaceType.eCardMaterial)
		{
			msgType = 0;
		}
		else
		{
			msgType = 1;
		}
		if (type == SelectInterface.InterfaceType.eCreateCard)
		{
			msgType = 0;
			m_StrIDCheckBox.stringID = "select_showNotStrengCardOnly";
		}
		if (msgType == 0)
		{
			m_stringIDLab3.stringID = "仅显示在编卡牌";
		}
		else
		{
			m_stringIDLab3.stringID = "仅显示在编符文";
		}
		// Tells child components whether the screen lists cards (0) or runes (1).
		// DontRequireReceiver keeps Unity from logging an error when no child handles the message.
		base.gameObject.BroadcastMessage("OnMsgType", msgType, SendMessageOptions.DontRequireReceiver);
		// When a drag of the grid ends, OnDragFinished shows or hides the details button depending
		// on whether an element is selected.
		m_parentGrid.onFinished = new SpringPanel.OnFinished(OnDragFinished);
		// Single-pick modes have no select-all and no experience preview, so both are hidden.
		if (type == SelectInterface.InterfaceType.eCard || type == SelectInterface.InterfaceType.eRune)
		{
			m_AllSelect.gameObject.SetActive(false);
			HideExp();
		}
		else if (type == SelectInterface.InterfaceType.eCardMaterial)
		{
			m_StrIDCheckBox.stringID = "select_showNotStrengCardOnly";
			// Only a value of 1 shows the level label, the auto-pick box and an initial preview.
			// With any other value the preview widgets stay hidden for this material mode.
			if (this._sellOrStreng == 1)
			{
				m_Lv.gameObject.SetActive(true);
				m_AI.gameObject.SetActive(true);
				showCardExpAndLevel();
			}
			else
			{
				HideExp();
			}
		}
		else if (type == SelectInterface.InterfaceType.eRuneMaterial)
		{
			m_StrIDCheckBox.stringID = "select_showNotStrengRuneOnly";
			if (this._sellOrStreng == 1)
			{
				m_Lv.gameObject.SetActive(true);
				m_AI.gameObject.SetActive(true);
				showCardExpAndLevel();
			}
			else
			{
				HideExp();
			}
		}
		// Sets the card/rune flag and requests the collection. The grid stays empty here and is
		// filled later by setUserCards or setUserRunes.
		if (msgType == 0)
		{
			m_bIsEditCards = true;
			UserData.Instance.RequestUserCards();
			m_stringIDLab5.stringID = "卡牌";
			if (type == SelectInterface.InterfaceType.eCreateCard)
			{
				m_StrIDCheckBox.stringID = "select_showNotStrengCardOnly";
			}
		}
		else
		{
			m_bIsEditCards = false;
			UserData.Instance.RequestUserRunes();
			m_stringIDLab5.stringID = "符文";
		}
		// Formats the count label from whatever selection opData already holds, so returning to
		// the screen with earlier picks shows the right number.
		setSelectNum();
	}

	/// <summary>
	/// Hides the level label and all experience widgets, used for modes without a preview.
	/// </summary>
	private void HideExp()
	{
		m_Lv.gameObject.SetActive(false);
		m_ExpBg.gameObject.SetActive(false);
		m_labeExpNum.gameObject.SetActive(false);
		m_uisprExpRed.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the experience widgets but keeps the level label off. Init turns the label on
	/// separately only when the preview is active.
	/// </summary>
	private void ShowExp()
	{
		m_Lv.gameObject.SetActive(false);
		m_ExpBg.gameObject.SetActive(true);
		m_labeExpNum.gameObject.SetActive(true);
		m_uisprExpRed.gameObject.SetActive(true);
	}

	/// <summary>
	/// Previews the target after consuming the selected materials. It adds the materials'
	/// experience to the target's own Exp, then places the total against the target's ExpArray
	/// thresholds to set the level text, fill fraction and "gained/needed" text. It does nothing
	/// without a selected target or when _sellOrStreng is not 1.
	/// </summary>
	private void showCardExpAndLevel()
	{
		if (m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
		{
			if (string.IsNullOrEmpty(m_StrengthenOpData.m_strSelectCard))
			{
				return;
			}
			if (this._sellOrStreng == 1)
			{
				float materialExpSum = 0f;
				// Each material card is worth (BaseExp + Exp) times its star multiplier
				// m_zn32CardBaseExp[Star - 1], floored. For example, BaseExp 100 and Exp 20 with a
				// multiplier of 1.5 gives floor(180) = 180. Ids with no user info or no card data
				// add nothing.
				foreach (string materialId in m_StrengthenOpData.m_strCardMaterial)
				{
					UserCardInfo materialCardInfo = UserData.Instance.Cards.GetUserCardInfo(materialId);
					if (materialCardInfo == null)
					{
					} else {
						CardInfo materialCard = Singleton<CardDataBase>.Instance.GetCardForID(materialCardInfo.CardId);
						if (materialCard == null) {
							continue;
						}
						float materialExp = (float)(materialCard.BaseExp + materialCardInfo.Exp);
						materialExpSum += Mathf.Floor(materialExp * CardInfo.m_zn32CardBaseExp[materialCard.Star - 1]);
					}
				}
				UserCardInfo targetCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_StrengthenOpData.m_strSelectCard);
				CardInfo targetCard = Singleton<CardDataBase>.Instance.GetCardForID(targetCardInfo.CardId);
				float totalExp = (float)targetCardInfo.Exp + Mathf.Floor(materialExpSum);
				// The cap is the threshold at index m_cn32EvolveLevel + Evolution. Reaching or
				// passing it shows that index as the level, a full bar and "Max".
				int maxExp = targetCard.ExpArray[CardInfo.m_cn32EvolveLevel + targetCardInfo.Evolution];
				if (totalExp >= (float)maxExp)
				{
					m_Lv.text = "Lv." + (CardInfo.m_cn32EvolveLevel + targetCardInfo.Evolution).ToString();
					m_uisprExpRed.fillAmount = 1f;
					m_labeExpNum.text = "Max";
				}
				else
				{
					// Totals below the first threshold are level 0. For example, with ExpArray[1]
					// = 100 and a total of 40, the bar is 0.4 and the text is "40/100".
					if (totalExp < (float)targetCard.ExpArray[1])
					{
						m_Lv.text = "Lv.0";
						m_uisprExpRed.fillAmount = totalExp / (float)targetCard.ExpArray[1];
						m_labeExpNum.text = totalExp + "/" + targetCard.ExpArray[1].ToString();
					}
					else
					{
						// Finds the first i from 1 with total <= ExpArray[i] and uses level i - 1,
						// then measures progress inside the band between ExpArray[level] and
						// ExpArray[level + 1]. For example, with thresholds {0, 100, 300, 600} and
						// a total of 250, i is 2, level is 1, the fill is 150/200 = 0.75 and the
						// text is "150/200".
						int level = 0;
						for (int i = 1; i < targetCard.ExpArray.Length; i++)
						{
							if (totalExp <= targetCard.ExpArray[i])
							{
								level = i - 1;
								break;
							}
						}
						m_Lv.text = "Lv." + level.ToString();
						m_uisprExpRed.fillAmount = (totalExp - (float)targetCard.ExpArray[level]) / ((float)targetCard.ExpArray[level + 1] - (float)targetCard.ExpArray[level]);
						m_labeExpNum.text = (totalExp - (float)targetCard.ExpArray[level]).ToString() + "/" + ((float)targetCard.ExpArray[level + 1] - (float)targetCard.ExpArray[level]);
					}
				}
			}
		}
		if (m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
		{
			if (string.IsNullOrEmpty(m_StrengthenOpData.m_strSelectRune))
			{
				return;
			}
			if (this._sellOrStreng == 1)
			{
				// Rune materials count BaseExp + Exp, floored, with no star multiplier.
				float materialExpSum = 0f;
				foreach (string materialId in m_StrengthenOpData.m_strRuneMaterial)
				{
					UserRuneInfo materialRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(materialId);
					RuneInfo materialRune = Singleton<RuneDataBase>.Instance.GetRuneForID(materialRuneInfo.RuneId);
					float materialExp = (float)(materialRune.BaseExp + materialRuneInfo.Exp);
					materialExpSum += Mathf.Floor(materialExp);
				}
				UserRuneInfo targetRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(m_StrengthenOpData.m_strSelectRune);
				RuneInfo targetRune = Singleton<RuneDataBase>.Instance.GetRuneForID(targetRuneInfo.RuneId);
				float totalExp = (float)targetRuneInfo.Exp + Mathf.Floor(materialExpSum);
				UnityEngine.Debug.Log("exp:" + totalExp);
				// For runes the cap is the fixed threshold ExpArray[4], so a full preview always
				// reads "Lv.4".
				int maxExp = targetRune.ExpArray[4];
				UnityEngine.Debug.Log("currentMaxCardExp:" + maxExp);
				if (totalExp >= (float)maxExp)
				{
					m_Lv.text = "Lv.4";
					m_uisprExpRed.fillAmount = 1f;
					m_labeExpNum.text = "Max";
				}
				else
				{
					if (totalExp < (float)targetRune.ExpArray[1])
					{
						m_Lv.text = "Lv.0";
						m_uisprExpRed.fillAmount = totalExp / (float)targetRune.ExpArray[1];
						m_labeExpNum.text = totalExp + "/" + targetRune.ExpArray[1].ToString();
					}
					else
					{
						// The rune search works like the card one. Its level starts at 1 and keeps
						// that value only when no threshold is reached inside the loop.
						int level = 1;
						for (int j = 1; j < targetRune.ExpArray.Length; j++)
						{
							if (totalExp <= (float)targetRune.ExpArray[j])
							{
								level = j - 1;
								break;
							}
						}
						m_Lv.text = "Lv." + level.ToString();
						m_uisprExpRed.fillAmount = (totalExp - (float)targetRune.ExpArray[level]) / ((float)targetRune.ExpArray[level + 1] - (float)targetRune.ExpArray[level]);
						m_labeExpNum.text = (totalExp - (float)targetRune.ExpArray[level]).ToString() + "/" + ((float)targetRune.ExpArray[level + 1] - (float)targetRune.ExpArray[level]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles the "only equipped/unlevelled" toggle and acts only when the value changes. Once it
	/// rebuilds, the select-all state is always cleared and its box is unticked, whether or not
	/// anything changed.
	/// </summary>
	private void OnCheckBox_OnlyEquip(bool ck)
	{
		if (m_bIsEditCards)
		{
			if (m_bShowEquipCard != ck)
			{
				m_bShowEquipCard = ck;
				m_bCheckBox = ck;
				// If select-all was active, materials that pass the star and race filters but that
				// isShowCard now hides are removed from the list. isShowCard already sees the new
				// toggle value, so in material mode every selected card above level 0 is dropped
				// and no hidden card stays selected.
				if (m_bShowEquipCard && m_bEquipAll)
				{
					string[] cardIds = null;
					cardIds = UserData.Instance.Cards.GetUserCardIDs();
					for (int i = 0; i < cardIds.Length; i++)
					{
						UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardIds[i]);
						if (this.isSelectStar(userCardInfo.CardId, true) && this.isSelectRace(userCardInfo.CardId) && !this.isShowCard(userCardInfo.UserCardId, userCardInfo.Level))
						{
							if (m_InterfaceType != SelectInterface.InterfaceType.eCreateCard)
							{
								if (m_StrengthenOpData.m_strCardMaterial.Contains(cardIds[i]))
								{
									m_StrengthenOpData.m_strCardMaterial.Remove(cardIds[i]);
								}
							}
						}
					}
				}
				ReShowCardsRunes();
			}
		}
		else if (m_bShowEquipRune != ck)
		{
			m_bShowEquipRune = ck;
			m_bCheckBox = ck;
			// Same cleanup for runes. Selected runes that the new toggle hides are removed before
			// the rebuild.
			if (m_bShowEquipRune && m_bEquipAll)
			{
				string[] runeIds = null;
				runeIds = UserData.Instance.Runes.GetUserRuneIDs();
				for (int j = 0; j < runeIds.Length; j++)
				{
					UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(runeIds[j]);
					if (this.isSelectStar(userRuneInfo.RuneId, false) && this.isSelectProperty(userRuneInfo.RuneId) && !this.isShowRune(userRuneInfo.UserRuneId, userRuneInfo.Level))
					{
						if (m_StrengthenOpData.m_strRuneMaterial.Contains(runeIds[j]))
						{
							m_StrengthenOpData.m_strRuneMaterial.Remove(runeIds[j]);
						}
					}
				}
			}
			ReShowCardsRunes();
		}
		m_bEquipAll = false;
		m_AllSelect.isChecked = false;
	}

	/// <summary>
	/// Select-all. Only items currently visible under the star, race or property filter and
	/// isShowCard or isShowRune are affected. Ticking adds each one not yet in the material list,
	/// and unticking removes them. The preview and grid are then refreshed.
	/// </summary>
	private void OnCheckBox_All(bool ck)
	{
		if (m_bEquipAll != ck)
		{
			m_bEquipAll = ck;
			if (m_bIsEditCards)
			{
				string[] cardIds = null;
				cardIds = UserData.Instance.Cards.GetUserCardIDs();
				for (int i = 0; i < cardIds.Length; i++)
				{
					UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardIds[i]);
					if (this.isSelectStar(userCardInfo.CardId, true) && this.isSelectRace(userCardInfo.CardId) && this.isShowCard(userCardInfo.UserCardId, userCardInfo.Level))
					{
						if (m_bEquipAll)
						{
							// Cards also have to pass isAllSelectCard, so in material mode
							// select-all skips cards at level 6 or above and cards with 5 or more
							// stars. eCreateCard never adds.
							if (m_InterfaceType != SelectInterface.InterfaceType.eCreateCard && !m_StrengthenOpData.m_strCardMaterial.Contains(cardIds[i]) && this.isAllSelectCard(userCardInfo.CardId, userCardInfo.Level))
							{
								m_StrengthenOpData.m_strCardMaterial.Add(cardIds[i]);
							}
						}
						else
						{
							if (m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
							{
								continue;
							}
							m_StrengthenOpData.m_strCardMaterial.Remove(cardIds[i]);
						}
					}
				}
				showCardExpAndLevel();
			}
			else
			{
				string[] runeIds = null;
				runeIds = UserData.Instance.Runes.GetUserRuneIDs();
				for (int j = 0; j < runeIds.Length; j++)
				{
					UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(runeIds[j]);
					if (this.isSelectStar(userRuneInfo.RuneId, false) && this.isSelectProperty(userRuneInfo.RuneId) && this.isShowRune(userRuneInfo.UserRuneId, userRuneInfo.Level))
					{
						if (m_bEquipAll)
						{
							// Runes are added without an isAllSelectRune check, so every visible
							// rune is selected.
							if (!m_StrengthenOpData.m_strRuneMaterial.Contains(runeIds[j]))
							{
								m_StrengthenOpData.m_strRuneMaterial.Add(runeIds[j]);
							}
						}
						else
						{
							m_StrengthenOpData.m_strRuneMaterial.Remove(runeIds[j]);
						}
					}
				}
				showCardExpAndLevel();
			}
			ReShowCardsRunes();
		}
	}

	/// <summary>
	/// Handles the user-card response. OnLoadOK runs first so the loading state ends on both the
	/// failure and success paths. On a network error or a failed result the screen is closed with
	/// Backward.
	/// </summary>
	private void OnGetUserCards(Response ret)
	{
		UISystem.Instance.OnLoadOK(base.gameObject);
		if (ret.NetError || !ret.Success)
		{
			UISystem.Instance.Backward(base.gameObject);
			return;
		}
		if (ret.Success)
		{
			// On success, sorting and filling the grid are deferred to the next tick through
			// GameClient.NextTick. The guide system is then told the screen was entered and is
			// given the grid's wrapper.
			GameClient.Instance.NextTick(delegate
			{
				this.setCardSoft();
				this.setUserCards();
				Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterSelectInterface, this.m_parentGrid.m_CardLoopIWrapper);
			});
		}
	}

	/// <summary>
	/// Rune counterpart of OnGetUserCards. It sorts and fills right away instead of on the next
	/// tick.
	/// </summary>
	private void OnGetUserRunes(Response ret)
	{
		UISystem.Instance.OnLoadOK(base.gameObject);
		if (ret.NetError || !ret.Success)
		{
			UISystem.Instance.Backward(base.gameObject);
			return;
		}
		if (ret.Success)
		{
			this.setRuneSoft();
			this.setUserRunes();
			Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterSelectInterface, this.m_parentGrid.m_CardLoopIWrapper);
		}
	}

	/// <summary>
	/// Reports whether any of the given user cards has a given race. A type of 1 tests for
	/// Race_Gold and any other value tests for Race_Food. It returns on the first match and skips
	/// ids with no user info or card data. Race is stored as text and parsed with int.Parse.
	/// </summary>
	private bool hasGoldOrFoodCard(string[] cards, int type)
	{
		if (type == 1)
		{
			for (int i = 0; i < cards.Length; i++)
			{
				UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cards[i]);
				if (userCardInfo != null)
				{
					CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
					if (card != null && int.Parse(card.Race) == CardRace.Race_Gold)
					{
						return true;
					}
				}
			}
		}
		else
		{
			for (int j = 0; j < cards.Length; j++)
			{
				UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cards[j]);
				if (userCardInfo != null)
				{
					CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
					if (card != null && int.Parse(card.Race) == CardRace.Race_Food)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Fills the grid with cards for the current mode. It picks the id source, works out the walk
	/// direction from the stored sort type, and adds each card that passes the star, race and
	/// visibility filters, marked as selected when it is already chosen.
	/// </summary>
	private void setUserCards()
	{
		string[] cardIds = null;
		// In eCard with the toggle on, only the card group's ids are listed. Every other case
		// lists the whole collection.
		if (m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			if (m_bShowEquipCard)
			{
				cardIds = UserData.Instance.CardGroup.GetUserCardIDs();
			}
			else
			{
				cardIds = UserData.Instance.Cards.GetUserCardIDs();
			}
		}
		else
		{
			cardIds = UserData.Instance.Cards.GetUserCardIDs();
		}
		bool walkForward = false;
		if (m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			// walkForward is true for the "Down" sort types. In that case the id array is walked front to
			// back; otherwise it is walked back to front. The Up and Down variants share one
			// underlying sort and differ only in this walk direction.
			walkForward = (m_StrengthenOpData.m_eCardSortType == Common.UICardSortType.OrderByAttackDown || m_StrengthenOpData.m_eCardSortType == Common.UICardSortType.OrderByCostDown || m_StrengthenOpData.m_eCardSortType == Common.UICardSortType.OrderByHpDown || m_StrengthenOpData.m_eCardSortType == Common.UICardSortType.OrderByLevelDown);
		}
		else
		{
			if (m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
			{
				//推荐种族金/食物强化和售卖。仅限第一次进入强化界面。
				if (UserData.Instance.Info.Level >= 15 && UserData.Instance.FirstTime == 1)
				{
					if (this._sellOrStreng == 1)
					{
						if (this.hasGoldOrFoodCard(cardIds, 2))
						{
							m_StrengthenOpData.m_eCardMetralRace = Common.UICardRace.food;
						}
					}
					else if (this.hasGoldOrFoodCard(cardIds, 1))
					{

						m_StrengthenOpData.m_eCardMetralRace = Common.UICardRace.gold;
					}
				}
				// FirstTime is set to 2 on every material-mode fill, so the recommendation can
				// apply only on the first fill.
				UserData.Instance.FirstTime = 2;
				// When auto-pick is on and m_IntCount is exactly 2, the method returns before
				// touching the grid.
				if (m_StrengthenOpData.m_strCardAI && m_StrengthenOpData.m_IntCount == 2)
				{
					return;
				}
				DebugLog.Log("m_StrengthenOpData.m_eCardMetralRace:" + m_StrengthenOpData.m_eCardMetralRace);
				walkForward = (m_StrengthenOpData.m_eCardMetralSortType == Common.UICardSortType.OrderByAttackDown || m_StrengthenOpData.m_eCardMetralSortType == Common.UICardSortType.OrderByCostDown || m_StrengthenOpData.m_eCardMetralSortType == Common.UICardSortType.OrderByHpDown || m_StrengthenOpData.m_eCardMetralSortType == Common.UICardSortType.OrderByLevelDown);
			}
		}
		int shownCount = 0;
		// Walk bounds: walkForward true runs from 0 up to Length (exclusive), otherwise from Length-1
		// down to -1. An empty array makes start equal end, so no elements are added.
		int index = walkForward ? 0 : (cardIds.Length - 1);
		int end = walkForward ? cardIds.Length : -1;
		// Re-binding the callbacks before adding elements routes clicks to OnSelectCardEquip and
		// details toggles to OnGUISeeDetails.
		m_parentGrid.Init(new CardLoop.OnGUIClickEquip(OnSelectCardEquip), new CardLoop.OnGUISeeDetails(OnGUISeeDetails));
		while (index != end)
		{
			UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardIds[index]);
			if (isSelectStar(userCardInfo.CardId, true) && this.isSelectRace(userCardInfo.CardId) && this.isShowCard(userCardInfo.UserCardId, userCardInfo.Level))
			{
				bool isSelectEquip = this.isInSelectCard(userCardInfo.UserCardId);
				m_parentGrid.addCardElement(cardIds[index], userCardInfo.Level, isSelectEquip);
				shownCount++;
			}
			if (walkForward)
			{
				index++;
			}
			else
			{
				index--;
			}
		}
		m_parentGrid.Recenter(true);
		// The details button is shown whenever the source has any ids, even if the filters hide
		// them all.
		if (cardIds.Length != 0)
		{
			OnGUISeeDetails(true);
		}
		// Re-broadcasts the current star and race filters so the filter buttons match the stored
		// values. It runs only while the filter container is active, and RequireReceiver makes
		// Unity log an error if no child handles the message.
		if (m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			if (m_go.gameObject.activeSelf)
			{
				base.gameObject.BroadcastMessage("OnGUIStar", m_StrengthenOpData.m_eCardStar, SendMessageOptions.RequireReceiver);
				base.gameObject.BroadcastMessage("OnGUICardRace", m_StrengthenOpData.m_eCardRace, SendMessageOptions.RequireReceiver);
			}
		}
		else
		{
			if (m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
			{
				if (m_go.gameObject.activeSelf)
				{
					base.gameObject.BroadcastMessage("OnGUIStar", m_StrengthenOpData.m_eCardMetralStar, SendMessageOptions.RequireReceiver);
					base.gameObject.BroadcastMessage("OnGUICardRace", m_StrengthenOpData.m_eCardMetralRace, SendMessageOptions.RequireReceiver);
				}
			}
			else
			{
				if (m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
				{
				}
			}
		}
	}

	/// <summary>
	/// Rune version of setUserCards. In eRune with the toggle on, the source is the card group's
	/// runes. The walk runs front to back for the LevelDown and StarDown sorts and back to front
	/// otherwise. Runes are filtered by star, property and isShowRune.
	/// </summary>
	private void setUserRunes()
	{
		string[] runeIds = null;
		if (m_InterfaceType == SelectInterface.InterfaceType.eRune)
		{
			if (m_bShowEquipRune)
			{
				runeIds = UserData.Instance.CardGroup.GetUserRuneIDs();
			}
			else
			{
				runeIds = UserData.Instance.Runes.GetUserRuneIDs();
			}
		}
		else
		{
			runeIds = UserData.Instance.Runes.GetUserRuneIDs();
		}
		bool walkForward = false;
		if (m_InterfaceType == SelectInterface.InterfaceType.eRune)
		{
			walkForward = (m_StrengthenOpData.m_eRuneSortType == Common.UIRuneSortType.OrderByLevelDown || m_StrengthenOpData.m_eRuneSortType == Common.UIRuneSortType.OrderByStarDown);
		}
		else
		{
			if (m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
			{
				// As with cards, when rune auto-pick is on and m_IntCount is 2, the grid is left
				// untouched.
				if (m_StrengthenOpData.m_strRuneAI && m_StrengthenOpData.m_IntCount == 2)
				{
					return;
				}
				walkForward = (m_StrengthenOpData.m_eRuneMetralSortType == Common.UIRuneSortType.OrderByLevelDown || m_StrengthenOpData.m_eRuneMetralSortType == Common.UIRuneSortType.OrderByStarDown);
			}
		}
		int shownCount = 0;
		int index = walkForward ? 0 : (runeIds.Length - 1);
		int end = walkForward ? runeIds.Length : -1;
		m_parentGrid.Init(new CardLoop.OnGUIClickEquip(OnSelectCardEquip), new CardLoop.OnGUISeeDetails(OnGUISeeDetails));
		while (index != end)
		{
			UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(runeIds[index]);
			if (this.isSelectStar(userRuneInfo.RuneId, false) && this.isSelectProperty(userRuneInfo.RuneId) && this.isShowRune(userRuneInfo.UserRuneId, userRuneInfo.Level))
			{
				bool isSelectEquip = this.isInSelectRune(userRuneInfo.UserRuneId);
				m_parentGrid.addCardElement(runeIds[index], userRuneInfo.Level, isSelectEquip);
				shownCount++;
			}
			if (walkForward)
			{
				index++;
			}
			else
			{
				index--;
			}
		}
		m_parentGrid.Recenter(false);
		if (runeIds.Length != 0)
		{
			OnGUISeeDetails(true);
		}
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
		{
			if (this.m_go.gameObject.activeSelf)
			{
				base.gameObject.BroadcastMessage("OnGUIStar", this.m_StrengthenOpData.m_eRuneStar, SendMessageOptions.RequireReceiver);
				base.gameObject.BroadcastMessage("OnGUIRuneProperty", this.m_StrengthenOpData.m_eRuneProperty, SendMessageOptions.RequireReceiver);
			}
		}
		else if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial && this.m_go.gameObject.activeSelf)
		{
			base.gameObject.BroadcastMessage("OnGUIStar", this.m_StrengthenOpData.m_eRuneMetralStar, SendMessageOptions.RequireReceiver);
			base.gameObject.BroadcastMessage("OnGUIRuneProperty", this.m_StrengthenOpData.m_eRuneMetralProperty, SendMessageOptions.RequireReceiver);
		}
	}

	/// <summary>
	/// Empties the grid and hides the details button. ReShowCardsRunes calls it before refilling so
	/// elements are not duplicated.
	/// </summary>
	private void ClearCardsRunes()
	{
		m_parentGrid.Clear();
		OnGUISeeDetails(false);
	}

	/// <summary>
	/// Callback from the grid when an element is toggled. It always returns true. Single-pick modes
	/// keep one id, and material modes add or remove the id from the list. The count label is
	/// refreshed at the end.
	/// </summary>
	public bool OnSelectCardEquip(string id, bool isEquip)
	{
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			if (isEquip)
			{
				// Picking a new target first broadcasts OnGUIDownCardEquip with the previous id so
				// the old element can be shown as unselected. Only then is the selection replaced.
				if (!string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
				{
					base.gameObject.BroadcastMessage("OnGUIDownCardEquip", this.m_StrengthenOpData.m_strSelectCard, SendMessageOptions.DontRequireReceiver);
				}
				this.m_StrengthenOpData.m_strSelectCard = id;
			}
			else
			{
				this.m_StrengthenOpData.m_strSelectCard = null;
			}
		}
		else
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
			{
				if (isEquip)
				{
					// The id is added without a Contains check, and the preview is then recomputed
					// with the changed material list.
					this.m_StrengthenOpData.m_strCardMaterial.Add(id);
				}
				else
				{
					this.m_StrengthenOpData.m_strCardMaterial.Remove(id);
				}
				showCardExpAndLevel();
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
				{
					if (isEquip)
					{
						if (!string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectRune))
						{
							base.gameObject.BroadcastMessage("OnGUIDownRuneEquip", this.m_StrengthenOpData.m_strSelectRune, SendMessageOptions.DontRequireReceiver);
						}
						this.m_StrengthenOpData.m_strSelectRune = id;
					}
					else
					{
						this.m_StrengthenOpData.m_strSelectRune = null;
					}
				}
				else
				{
					if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
					{
						if (isEquip)
						{
							this.m_StrengthenOpData.m_strRuneMaterial.Add(id);
						}
						else
						{
							this.m_StrengthenOpData.m_strRuneMaterial.Remove(id);
						}
						showCardExpAndLevel();
					}
					else
					{
						if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
						{
						}
					}
				}
			}
		}
		this.setSelectNum();
		return true;
	}

	/// <summary>
	/// When a drag ends, the details button is visible exactly when the grid has a selected
	/// element.
	/// </summary>
	private void OnDragFinished()
	{
		if (this.m_parentGrid.SelectCardObj == null)
		{
			this.OnGUISeeDetails(false);
			return;
		}
		this.OnGUISeeDetails(true);
	}

	public void OnGUISeeDetails(bool bShow)
	{
		this.m_objCardSeeDetails.SetActive(bShow);
	}

	/// <summary>
	/// Opens the details view for the selected element. It reads the card or rune element
	/// component, depending on the screen, and acts only when both the user entry and its static
	/// data exist. A missing user entry logs a warning.
	/// </summary>
	private void OnGUIClickDefDetails()
	{
		if (this.m_parentGrid.SelectCardObj)
		{
			if (this.m_bIsEditCards)
			{
				UICardElement cardElement = this.m_parentGrid.SelectCardObj.GetComponent<UICardElement>();
				UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardElement.ID);
				if (userCardInfo != null)
				{
					CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
					if (card != null)
					{
						TiptopCardDetails.CreateCardID(cardElement.ID, null, null, null);
					}
				}
				else
				{
					DebugLog.LogWarning("not find usercard...");
				}
			}
			else
			{
				UIRuneElement runeElement = this.m_parentGrid.SelectCardObj.GetComponent<UIRuneElement>();
				UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(runeElement.ID);
				if (userRuneInfo != null)
				{
					RuneInfo rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userRuneInfo.RuneId);
					if (rune != null)
					{
						TiptopCardDetails.CreateRuneID(runeElement.ID, null, null, null);
					}
				}
				else
				{
					DebugLog.LogWarning("not find usercard...");
				}
			}
		}
	}

	/// <summary>
	/// Closes this screen through UISystem.Backward. The selection is already stored in
	/// StrengthenOpData.
	/// </summary>
	private void OnGUIClickOk()
	{
		GameObject topLayer = UISystem.Instance.Backward(base.gameObject);
	}

	/// <summary>
	/// Opens a choice box of sort orders. Each option's number is cast directly to
	/// Common.UICardSortType or UIRuneSortType by the click handlers, so these numbers must match
	/// the enum values. The current sort is preselected.
	/// </summary>
	private void OnGUIClickSoft()
	{
		UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
		{
			SelectGroup box = layer.GetComponent<SelectGroup>();
			if (this.m_bIsEditCards)
			{
				box.AddElement("cardArrange_1", 0);
				box.AddElement("cardArrange_6", 1);
				box.AddElement("cardArrange_7", 2);
				box.AddElement("cardArrange_8", 3);
				box.AddElement("cardArrange_8_5", 4);
				box.AddElement("cardArrange_9", 5);
				box.AddElement("cardArrange_10", 6);
				box.AddElement("cardArrange_2", 7);
				box.AddElement("cardArrange_3", 8);
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
				{
					box.setSelectElement((int)this.m_StrengthenOpData.m_eCardSortType);
				}
				else if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
				{
					box.setSelectElement((int)this.m_StrengthenOpData.m_eCardMetralSortType);
				}
				else
				{
					if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
					{
					}
				}
				box.ShowGroup(new SelectGroup.OnClickElement(this.OnClickCardSoftElement));
			}
			else
			{
				box.AddElement("cardArrange_1", 0);
				box.AddElement("cardArrange_11", 1);
				box.AddElement("cardArrange_12", 2);
				box.AddElement("cardArrange_4", 3);
				box.AddElement("cardArrange_5", 4);
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
				{
					box.setSelectElement((int)this.m_StrengthenOpData.m_eRuneSortType);
				}
				else
				{
					if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
					{
						box.setSelectElement((int)this.m_StrengthenOpData.m_eRuneMetralSortType);
					}
				}
				box.ShowGroup(new SelectGroup.OnClickElement(this.OnClickRuneSoftElement));
			}
		});
	}

	/// <summary>
	/// Stores the chosen card sort for the current mode, applies it to the data collections, then
	/// rebuilds the grid.
	/// </summary>
	private void OnClickCardSoftElement(int id)
	{
		if (this.m_bIsEditCards)
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
			{
				this.m_StrengthenOpData.m_eCardSortType = (Common.UICardSortType)id;
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
				{
					this.m_StrengthenOpData.m_eCardMetralSortType = (Common.UICardSortType)id;
				}
				else
				{
					if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
					{
					}
				}
			}
			this.setCardSoft();
			this.ReShowCardsRunes();
		}
	}

	/// <summary>
	/// Maps the UI sort onto the data-side sort. The Up and Down variants map to the same
	/// CardSortType, and setUserCards chooses the walk direction. For example, OrderByAttackDown
	/// sets OrderByAttack and the grid is walked front to back.
	/// </summary>
	private void setCardSoft()
	{
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			switch (this.m_StrengthenOpData.m_eCardSortType)
			{
			case Common.UICardSortType.OrderByAttackUp:
			case Common.UICardSortType.OrderByAttackDown:
				// Both Cards and CardGroup get the sort, so either id source used by setUserCards
				// comes back in the same order.
				UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByAttack);
				UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByAttack);
				break;
			case Common.UICardSortType.OrderByHpUp:
			case Common.UICardSortType.OrderByHpDown:
				UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByHp);
				UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByHp);
				break;
			case Common.UICardSortType.OrderByCostUp:
			case Common.UICardSortType.OrderByCostDown:
				UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByCost);
				UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByCost);
				break;
			case Common.UICardSortType.OrderByLevelUp:
			case Common.UICardSortType.OrderByLevelDown:
				UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByLevel);
				UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByLevel);
				break;
			// Any value not listed, including an out-of-range id cast from the choice box, falls
			// back to OrderByGetTime, and the stored UI value is overwritten to match.
			default:
				UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByGetTime);
				UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByGetTime);
				m_StrengthenOpData.m_eCardSortType = Common.UICardSortType.OrderByGetTime;
				break;
			}
		}
		else
		{
			if (m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
			{
				switch (m_StrengthenOpData.m_eCardMetralSortType)
				{
				case Common.UICardSortType.OrderByAttackUp:
				case Common.UICardSortType.OrderByAttackDown:
					UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByAttack);
					UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByAttack);
					break;
				case Common.UICardSortType.OrderByHpUp:
				case Common.UICardSortType.OrderByHpDown:
					UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByHp);
					UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByHp);
					break;
				case Common.UICardSortType.OrderByCostUp:
				case Common.UICardSortType.OrderByCostDown:
					UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByCost);
					UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByCost);
					break;
				case Common.UICardSortType.OrderByLevelUp:
				case Common.UICardSortType.OrderByLevelDown:
					UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByLevel);
					UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByLevel);
					break;
				default:
					UserData.Instance.Cards.SetCardsSortType(CardInfos.CardSortType.OrderByGetTime);
					UserData.Instance.CardGroup.SetCardsSortType(CardInfos.CardSortType.OrderByGetTime);
					m_StrengthenOpData.m_eCardMetralSortType = Common.UICardSortType.OrderByGetTime;
					break;
				}
			}
			else
			{
				if (m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
				{
				}
			}
		}
	}

	/// <summary>
	/// Rune counterpart of OnClickCardSoftElement. It is ignored while the screen lists cards.
	/// </summary>
	private void OnClickRuneSoftElement(int id)
	{
		if (!this.m_bIsEditCards)
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
			{
				this.m_StrengthenOpData.m_eRuneSortType = (Common.UIRuneSortType)id;
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
				{
					this.m_StrengthenOpData.m_eRuneMetralSortType = (Common.UIRuneSortType)id;
				}
			}
			this.setRuneSoft();
			this.ReShowCardsRunes();
		}
	}

	/// <summary>
	/// Rune version of setCardSoft. StarUp/StarDown and LevelUp/LevelDown map onto one data sort
	/// each, and any other value falls back to OrderByGetTime and is written back.
	/// </summary>
	private void setRuneSoft()
	{
		if (m_InterfaceType == SelectInterface.InterfaceType.eRune)
		{
			switch (m_StrengthenOpData.m_eRuneSortType)
			{
			case Common.UIRuneSortType.OrderByStarUp:
			case Common.UIRuneSortType.OrderByStarDown:
				UserData.Instance.Runes.SetRunesSortType(RuneInfos.RuneSortType.OrderByStar);
				UserData.Instance.CardGroup.SetRunesSortType(RuneInfos.RuneSortType.OrderByStar);
				break;
			case Common.UIRuneSortType.OrderByLevelUp:
			case Common.UIRuneSortType.OrderByLevelDown:
				UserData.Instance.Runes.SetRunesSortType(RuneInfos.RuneSortType.OrderByLevel);
				UserData.Instance.CardGroup.SetRunesSortType(RuneInfos.RuneSortType.OrderByLevel);
				break;
			default:
				UserData.Instance.Runes.SetRunesSortType(RuneInfos.RuneSortType.OrderByGetTime);
				UserData.Instance.CardGroup.SetRunesSortType(RuneInfos.RuneSortType.OrderByGetTime);
				m_StrengthenOpData.m_eRuneSortType = Common.UIRuneSortType.OrderByGetTime;
				break;
			}
		}
		else
		{
			if (m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
			{
				switch (m_StrengthenOpData.m_eRuneMetralSortType)
				{
				case Common.UIRuneSortType.OrderByStarUp:
				case Common.UIRuneSortType.OrderByStarDown:
					UserData.Instance.Runes.SetRunesSortType(RuneInfos.RuneSortType.OrderByStar);
					UserData.Instance.CardGroup.SetRunesSortType(RuneInfos.RuneSortType.OrderByStar);
					break;
				case Common.UIRuneSortType.OrderByLevelUp:
				case Common.UIRuneSortType.OrderByLevelDown:
					UserData.Instance.Runes.SetRunesSortType(RuneInfos.RuneSortType.OrderByLevel);
					UserData.Instance.CardGroup.SetRunesSortType(RuneInfos.RuneSortType.OrderByLevel);
					break;
				default:
					UserData.Instance.Runes.SetRunesSortType(RuneInfos.RuneSortType.OrderByGetTime);
					UserData.Instance.CardGroup.SetRunesSortType(RuneInfos.RuneSortType.OrderByGetTime);
					m_StrengthenOpData.m_eRuneMetralSortType = Common.UIRuneSortType.OrderByGetTime;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Opens the star filter box. Value 0 means every star, because isSelectStar passes everything
	/// when the stored filter is 0, and 1 to 5 match card.Star or rune.Star directly.
	/// </summary>
	private void OnGUIClickStar()
	{
		UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
		{
			SelectGroup box = layer.GetComponent<SelectGroup>();
			box.AddElement("allStartLv", 0);
			box.AddElement("startLv_1", 1);
			box.AddElement("startLv_2", 2);
			box.AddElement("startLv_3", 3);
			box.AddElement("startLv_4", 4);
			box.AddElement("startLv_5", 5);
			if (m_bIsEditCards)
			{
				if (m_InterfaceType == SelectInterface.InterfaceType.eCard)
				{
					box.setSelectElement((int)m_StrengthenOpData.m_eCardStar);
				}
				else
				{
					if (m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
					{
						box.setSelectElement((int)m_StrengthenOpData.m_eCardMetralStar);
					}
					else
					{
						if (m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
						{
						}
					}
				}
			}
			else
			{
				if (m_InterfaceType == SelectInterface.InterfaceType.eRune)
				{
					box.setSelectElement((int)m_StrengthenOpData.m_eRuneStar);
				}
				else
				{
					if (m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
					{
						box.setSelectElement((int)m_StrengthenOpData.m_eRuneMetralStar);
					}
				}
			}
			box.ShowGroup(new SelectGroup.OnClickElement(this.OnClickStarElement));
		});
	}

	/// <summary>
	/// Stores the chosen star in the field for the current mode. After the rebuild, select-all is
	/// cleared and unticked because the visible set has changed.
	/// </summary>
	private void OnClickStarElement(int id)
	{
		if (m_bIsEditCards)
		{
			if (m_InterfaceType == SelectInterface.InterfaceType.eCard)
			{
				m_StrengthenOpData.m_eCardStar = (Common.UIStar)id;
			}
			else
			{
				if (m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
				{
					m_StrengthenOpData.m_eCardMetralStar = (Common.UIStar)id;
				}
				else
				{
					if (m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
					{
					}
				}
			}
		}
		else
		{
			if (m_InterfaceType == SelectInterface.InterfaceType.eRune)
			{
				m_StrengthenOpData.m_eRuneStar = (Common.UIStar)id;
			}
			else
			{
				if (m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
				{
					m_StrengthenOpData.m_eRuneMetralStar = (Common.UIStar)id;
				}
			}
		}
		ReShowCardsRunes();
		this.m_bEquipAll = false;
		this.m_AllSelect.isChecked = false;
	}

	/// <summary>
	/// Opens the race box for cards or the property box for runes. Each option's number is later
	/// cast to UICardRace or UIRuneProperty and compared with the parsed Race or Property text,
	/// with 0 meaning all. The display order differs from the number order in places.
	/// </summary>
	private void OnGUIClickRaceProperty()
	{
		UISystem.Instance.CreateMessageBox("CommonWindows/SelectGroup", delegate(GameObject layer)
		{
			SelectGroup box = layer.GetComponent<SelectGroup>();
			if (m_bIsEditCards)
			{
				box.AddElement("all_races", 0);
				box.AddElement("kindom", 1);
				box.AddElement("senlin", 2);
				box.AddElement("hell", 4);
				box.AddElement("manghuan", 3);
				box.AddElement("special_Race", 99);
				box.AddElement("Race_Food", 96);
				box.AddElement("Race_Gold", 95);
				if (m_InterfaceType == SelectInterface.InterfaceType.eCard)
				{
					box.setSelectElement((int)m_StrengthenOpData.m_eCardRace);
				}
				else
				{
					if (m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
					{
						box.setSelectElement((int)m_StrengthenOpData.m_eCardMetralRace);
					}
					else
					{
						if (m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
						{
						}
					}
				}
				box.ShowGroup(new SelectGroup.OnClickElement(this.OnClickCardRaceElement));
			}
			else
			{
				box.AddElement("all_qua", 0);
				box.AddElement("g_qua", 1);
				box.AddElement("w_qua", 2);
				box.AddElement("wi_qua", 3);
				box.AddElement("f_qua", 4);
				if (m_InterfaceType == SelectInterface.InterfaceType.eRune)
				{
					box.setSelectElement((int)m_StrengthenOpData.m_eRuneProperty);
				}
				else
				{
					if (m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
					{
						box.setSelectElement((int)m_StrengthenOpData.m_eRuneMetralProperty);
					}
				}
				box.ShowGroup(new SelectGroup.OnClickElement(this.OnClickRunePropertyElement));
			}
		});
	}

	/// <summary>
	/// Stores the chosen race in the field for the current mode, rebuilds the grid and clears
	/// select-all. It is ignored while the screen lists runes.
	/// </summary>
	private void OnClickCardRaceElement(int id)
	{
		if (this.m_bIsEditCards)
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
			{
				this.m_StrengthenOpData.m_eCardRace = (Common.UICardRace)id;
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
				{
					this.m_StrengthenOpData.m_eCardMetralRace = (Common.UICardRace)id;
				}
				else
				{
					if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
					{
					}
				}
			}
			DebugLog.Log("dsadasdasdasdasdas" + ((Common.UICardRace)id).ToString());
			this.ReShowCardsRunes();
			this.m_bEquipAll = false;
			this.m_AllSelect.isChecked = false;
		}
	}

	/// <summary>
	/// Stores the chosen rune property for the current mode, rebuilds and clears select-all. It is
	/// ignored while the screen lists cards.
	/// </summary>
	private void OnClickRunePropertyElement(int id)
	{
		if (!this.m_bIsEditCards)
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
			{
				this.m_StrengthenOpData.m_eRuneProperty = (Common.UIRuneProperty)id;
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
				{
					this.m_StrengthenOpData.m_eRuneMetralProperty = (Common.UIRuneProperty)id;
				}
			}
			this.ReShowCardsRunes();
			this.m_bEquipAll = false;
			this.m_AllSelect.isChecked = false;
		}
	}

	/// <summary>
	/// Rebuild sequence used by every filter and sort change: clear, refill for the current card or
	/// rune screen, then refresh the count label.
	/// </summary>
	private void ReShowCardsRunes()
	{
		this.ClearCardsRunes();
		if (this.m_bIsEditCards)
		{
			this.setUserCards();
		}
		else
		{
			this.setUserRunes();
		}
		this.setSelectNum();
	}

	/// <summary>
	/// Builds the count label's single argument. Single-pick modes give "0" or "1" depending on
	/// whether a target is set, and material modes give the list's Count. For eCreateCard the
	/// argument stays null.
	/// </summary>
	private void setSelectNum()
	{
		string[] formatArgs = new string[1];
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
			{
				formatArgs[0] = "0";
			}
			else
			{
				formatArgs[0] = "1";
			}
		}
		else
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
			{
				formatArgs[0] = this.m_StrengthenOpData.m_strCardMaterial.Count.ToString();
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
				{
					if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectRune))
					{
						formatArgs[0] = "0";
					}
					else
					{
						formatArgs[0] = "1";
					}
				}
				else
				{
					if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
					{
						formatArgs[0] = this.m_StrengthenOpData.m_strRuneMaterial.Count.ToString();
					}
					else
					{
						if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
						{
						}
					}
				}
			}
		}
		this.m_SelectNum.Format(formatArgs);
	}

	/// <summary>
	/// Star filter. The id passed in is a card or rune template id, used to look up static data,
	/// and missing data fails the test. A stored filter of 0 passes everything. Modes other than
	/// the four selection modes always fail.
	/// </summary>
	private bool isSelectStar(string userID, bool isCard)
	{
		if (isCard)
		{
			CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(userID);
			if (card == null)
			{
				return false;
			}
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
			{
				if ((int)this.m_StrengthenOpData.m_eCardStar == 0)
				{
					return true;
				}
				if (card != null && (int)this.m_StrengthenOpData.m_eCardStar == card.Star)
				{
					return true;
				}
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
				{
					if ((int)this.m_StrengthenOpData.m_eCardMetralStar == 0)
					{
						return true;
					}
					if (card != null && (int)this.m_StrengthenOpData.m_eCardMetralStar == card.Star)
					{
						return true;
					}
				}
			}
		}
		else
		{
			RuneInfo rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
			if (rune == null)
			{
				return false;
			}
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
			{
				if ((int)this.m_StrengthenOpData.m_eRuneStar == 0)
				{
					return true;
				}
				if ((int)this.m_StrengthenOpData.m_eRuneStar == rune.Star)
				{
					return true;
				}
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
				{
					if ((int)this.m_StrengthenOpData.m_eRuneMetralStar == 0)
					{
						return true;
					}
					if ((int)this.m_StrengthenOpData.m_eRuneMetralStar == rune.Star)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Race filter for cards. A stored race of 0 passes even when the card data is missing.
	/// Otherwise the card's Race text is parsed and compared, and non-card modes always fail.
	/// </summary>
	private bool isSelectRace(string userID)
	{
		CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(userID);
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			if ((int)this.m_StrengthenOpData.m_eCardRace == 0)
			{
				return true;
			}
			if (card != null && int.Parse(card.Race) == (int)this.m_StrengthenOpData.m_eCardRace)
			{
				return true;
			}
		}
		else
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
			{
				if ((int)this.m_StrengthenOpData.m_eCardMetralRace == 0)
				{
					return true;
				}
				if (card != null && int.Parse(card.Race) == (int)this.m_StrengthenOpData.m_eCardMetralRace)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Property filter for runes. A stored value of 0 passes. Otherwise the rune's Property text is
	/// parsed and compared with the stored filter.
	/// </summary>
	private bool isSelectProperty(string userID)
	{
		RuneInfo rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
		{
			if ((int)this.m_StrengthenOpData.m_eRuneProperty == 0)
			{
				return true;
			}
			if (int.Parse(rune.Property) == (int)this.m_StrengthenOpData.m_eRuneProperty)
			{
				return true;
			}
		}
		else
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
			{
				if ((int)this.m_StrengthenOpData.m_eRuneMetralProperty == 0)
				{
					return true;
				}
				if (int.Parse(rune.Property) == (int)this.m_StrengthenOpData.m_eRuneMetralProperty)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Visibility rules for a user card. In eCard only cards that can still gain levels are shown,
	/// and in eCardMaterial cards that cannot be consumed are hidden. All other modes show
	/// everything.
	/// </summary>
	private bool isShowCard(string userID, int level)
	{
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
			if (userCardInfo == null)
			{
				return false;
			}
			CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
			if (card == null)
			{
				return false;
			}
			// Evolvable cards are hidden at m_cn32MaxLevel or at m_cn32EvolveLevel + Evolution,
			// whichever comes first. For example, with an evolve level of 10 and Evolution 2,
			// levels 12 and up are hidden. Non-evolvable cards are hidden from m_cn32EvolveLevel.
			if (card.CanEvo == 1)
			{
				if (level >= CardInfo.m_cn32MaxLevel)
				{
					return false;
				}
				if (level >= CardInfo.m_cn32EvolveLevel + userCardInfo.Evolution)
				{
					return false;
				}
			}
			else
			{
				if (level >= CardInfo.m_cn32EvolveLevel)
				{
					return false;
				}
			}
		}
		else
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
			{
				// A material card is hidden when the toggle is on and it is above level 0, when it
				// is the chosen target, when it is in the lock list, or when it belongs to the
				// card group.
				if (this.m_bShowEquipCard && level > 0)
				{
					return false;
				}
				if (userID.Equals(this.m_StrengthenOpData.m_strSelectCard))
				{
					return false;
				}
				if (UserData.Instance.cardLockList.ContainsKey(userID))
				{
					return false;
				}
				if (UserData.Instance.CardGroup.GetUserCardInfo(userID) != null)
				{
					return false;
				}
			}
			else
			{
				if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
				{
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Visibility rules for a user rune. In eRune, runes at m_cn32MaxLevel - 1 or above are hidden.
	/// In eRuneMaterial the toggle-and-level rule, the target and card group membership hide a
	/// rune. Runes have no lock-list check.
	/// </summary>
	private bool isShowRune(string userID, int level)
	{
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
		{
			if (level >= RuneInfo.m_cn32MaxLevel - 1)
			{
				return false;
			}
		}
		else
		{
			if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
			{
				if (this.m_bShowEquipRune && level > 0)
				{
					return false;
				}
				if (userID.Equals(this.m_StrengthenOpData.m_strSelectRune))
				{
					return false;
				}
				if (UserData.Instance.CardGroup.GetUserRuneInfo(userID) != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Whether a card should be drawn as selected. In eCard it compares with the single target,
	/// calling Equals on the id so a null target gives false. In material mode it checks list
	/// membership.
	/// </summary>
	private bool isInSelectCard(string userID)
	{
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCard)
		{
			return userID.Equals(this.m_StrengthenOpData.m_strSelectCard);
		}
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCardMaterial)
		{
			return this.m_StrengthenOpData.m_strCardMaterial.Contains(userID);
		}
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
		{
		}
		return false;
	}

	private bool isInSelectRune(string userID)
	{
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eRune)
		{
			return userID.Equals(this.m_StrengthenOpData.m_strSelectRune);
		}
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eRuneMaterial)
		{
			return this.m_StrengthenOpData.m_strRuneMaterial.Contains(userID);
		}
		return false;
	}

	/// <summary>
	/// Extra gate for select-all. eCreateCard always passes. In material mode, cards at level 6 or
	/// above, cards with 5 or more stars, and cards with no data are excluded. Every other mode
	/// fails.
	/// </summary>
	private bool isAllSelectCard(string userID, int level)
	{
		if (this.m_InterfaceType == SelectInterface.InterfaceType.eCreateCard)
		{
			return true;
		}
		if (this.m_InterfaceType != SelectInterface.InterfaceType.eCardMaterial)
		{
			return false;
		}
		if (level >= 6)
		{
			return false;
		}
		CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(userID);
		if (card == null)
		{
			return false;
		}
		if (card.Star >= 5)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rune version of the select-all gate: only eRuneMaterial, below level 6 and under 5 stars.
	/// The rune's static data is not null-checked.
	/// </summary>
	private bool isAllSelectRune(string userID, int level)
	{
		if (this.m_InterfaceType != SelectInterface.InterfaceType.eRuneMaterial)
		{
			return false;
		}
		if (level >= 6)
		{
			return false;
		}
		RuneInfo rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
		if (rune.Star >= 5)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Auto-pick. When enabled, it gathers zero-experience, low-value materials, groups them by
	/// experience value, and greedily adds them to the material list until the target's cap would
	/// be reached. The grid then shows only the candidates. When disabled, it restores the normal
	/// list.
	/// </summary>
	private void OnCheckBox_AI(bool ck)
	{
		// On the first call after Init, the incoming value is ignored and the stored AI flag is
		// used instead. If that flag is set, the material list is cleared so the greedy pass
		// starts from nothing.
		if (m_StrengthenOpData.m_IntCount == 0)
		{
			if (m_bIsEditCards)
			{
				ck = m_StrengthenOpData.m_strCardAI;
				if (m_StrengthenOpData.m_strCardAI)
				{
					m_StrengthenOpData.m_strCardMaterial.Clear();
				}
			}
			else
			{
				ck = m_StrengthenOpData.m_strRuneAI;
				if (m_StrengthenOpData.m_strRuneAI)
				{
					m_StrengthenOpData.m_strRuneMaterial.Clear();
				}
			}
		}
		m_AI.isChecked = ck;
		m_bAI = ck;
		if (m_bIsEditCards)
		{
			// Without a target there is nothing to fill. The method returns before the counter
			// increment and before the select-all and filter widgets are updated.
			if (string.IsNullOrEmpty(m_StrengthenOpData.m_strSelectCard))
			{
				return;
			}
			m_StrengthenOpData.m_strCardAI = ck;
			string[] userCardIDs = UserData.Instance.Cards.GetUserCardIDs();
			List<JsonData> candidates = new List<JsonData>();
			bool eligible = false;
			if (ck)
			{
				for (int i = 0; i < userCardIDs.Length; i++)
				{
					// A candidate must be another, unlocked card outside the card group with zero
					// Exp. Food-race cards always qualify, gold-race cards never do, and other
					// races qualify at 3 stars or fewer.
					eligible = false;
					if (userCardIDs[i] == m_StrengthenOpData.m_strSelectCard)
					{
						continue;
					}
					if (UserData.Instance.cardLockList.ContainsKey(userCardIDs[i]))
					{
						continue;
					}
					if (UserData.Instance.CardGroup.GetUserCardInfo(userCardIDs[i]) != null)
					{
						continue;
					}
					UserCardInfo candidateCardInfo = UserData.Instance.Cards.GetUserCardInfo(userCardIDs[i]);
					if (candidateCardInfo == null)
					{
						continue;
					}
					CardInfo candidateCard = Singleton<CardDataBase>.Instance.GetCardForID(candidateCardInfo.CardId);
					if (candidateCard == null)
					{
						continue;
					}
					if (candidateCardInfo.Exp == 0)
					{
						if (int.Parse(candidateCard.Race) == CardRace.Race_Food)
						{
							eligible = true;
						}
						else
						{
							if (int.Parse(candidateCard.Race) == CardRace.Race_Gold)
							{
								eligible = false;
							}
							else
							{
								if (candidateCard.Star <= 3)
								{
									eligible = true;
								}
							}
						}
					}
					if (eligible)
					{
						int entryIndex;
						JsonData existingEntry;
						JsonData newEntry;
						// Candidates are grouped by worth, which is BaseExp times the star
						// multiplier truncated to int. A new worth starts a JsonData entry, and a
						// repeated worth appends "_" plus the id to that entry's UserCardId
						// string.
						int expValue = (int)((float)candidateCard.BaseExp * CardInfo.m_zn32CardBaseExp[candidateCard.Star - 1]);
						if (this.ArratListHaveBaseExp(candidates, expValue, out entryIndex))
						{
							existingEntry = candidates[entryIndex] as JsonData;
							existingEntry["UserCardId"] += "_" + userCardIDs[i];
						}
						else
						{
							newEntry = new JsonData();
							newEntry["BaseExp"] = expValue;
							newEntry["UserCardId"] = userCardIDs[i];
							candidates.Add(newEntry);
						}
					}
				}
				JData largestFirst = new JData();
				// The groups are ordered with the JData comparer before the greedy pass, so the
				// pass visits them in that order.
				candidates.Sort(largestFirst);
				UserCardInfo targetCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_StrengthenOpData.m_strSelectCard);
				CardInfo targetCard = Singleton<CardDataBase>.Instance.GetCardForID(targetCardInfo.CardId);
				// Needed experience is the cap threshold, at index m_cn32EvolveLevel + Evolution,
				// minus the target's current Exp.
				int neededExp = targetCard.ExpArray[CardInfo.m_cn32EvolveLevel + targetCardInfo.Evolution] - targetCardInfo.Exp;
				if (candidates.Count > 0)
				{
					// Each pass over the groups takes one unused id from every group whose worth
					// is at most the remaining need. At the last group, if a need remains, one
					// more id is taken from that group even if it overshoots. If that group has no
					// unused id left, the need is set to 0 to end the loop. For example, need 250
					// with groups 200 {a, b} then 60 {c}: a is taken (need 50), 60 is skipped,
					// then c is taken as the fallback (need -10) and the loop stops.
					while (neededExp > 0)
					{
						for (int j = 0; j < candidates.Count; j++)
						{
							JsonData entry = candidates[j];
							if (int.Parse(entry["BaseExp"].ToString()) <= neededExp)
							{
								string[] entryIds = entry["UserCardId"].ToString().Split(new char[]
								{
									'_'
								});
								for (int k = 0; k < entryIds.Length; k++)
								{
									if (!m_StrengthenOpData.m_strCardMaterial.Contains(entryIds[k]))
									{
										neededExp -= int.Parse(entry["BaseExp"].ToString());
										m_StrengthenOpData.m_strCardMaterial.Add(entryIds[k]);
										break;
									}
								}
							}
							if (j == candidates.Count - 1 && neededExp > 0)
							{
								entry = candidates[candidates.Count - 1];
								string[] lastEntryIds = entry["UserCardId"].ToString().Split(new char[]
								{
									'_'
								});
								for (int l = 0; l < lastEntryIds.Length; l++)
								{
									if (!m_StrengthenOpData.m_strCardMaterial.Contains(lastEntryIds[l]))
									{
										neededExp -= int.Parse(entry["BaseExp"].ToString());
										m_StrengthenOpData.m_strCardMaterial.Add(lastEntryIds[l]);
										break;
									}
									if (l == lastEntryIds.Length - 1)
									{
										neededExp = 0;
										break;
									}
								}
							}
						}
					}
				}
				// The grid is rebuilt from the candidate groups only, each drawn at level 0 and
				// marked selected if the greedy pass chose it.
				m_parentGrid.Init(new CardLoop.OnGUIClickEquip(OnSelectCardEquip), new CardLoop.OnGUISeeDetails(OnGUISeeDetails));
				for (int m = 0; m < candidates.Count; m++)
				{
					JsonData entry = candidates[m];
					string[] entryIds = entry["UserCardId"].ToString().Split(new char[]
					{
						'_'
					});
					for (int n = 0; n < entryIds.Length; n++)
					{
						m_parentGrid.addCardElement(entryIds[n], 0, m_StrengthenOpData.m_strCardMaterial.Contains(entryIds[n]));
					}
				}
				m_parentGrid.Recenter(true);
				if (candidates.Count != 0)
				{
					OnGUISeeDetails(true);
				}
				setSelectNum();
			}
			else
			{
				// Turning auto-pick off clears the chosen materials, except on the first call
				// after Init, then rebuilds the normal filtered list.
				if (m_StrengthenOpData.m_IntCount != 0)
				{
					m_StrengthenOpData.m_strCardMaterial.Clear();
				}
				ReShowCardsRunes();
			}
		}
		else
		{
			if (string.IsNullOrEmpty(m_StrengthenOpData.m_strSelectRune))
			{
				return;
			}
			this.m_StrengthenOpData.m_strRuneAI = ck;
			string[] userRuneIDs = UserData.Instance.Runes.GetUserRuneIDs();
			List<JsonData> candidates = new List<JsonData>();
			bool eligible = false;
			if (ck)
			{
				for (int i = 0; i < userRuneIDs.Length; i++)
				{
					eligible = false;
					if (userRuneIDs[i] == m_StrengthenOpData.m_strSelectRune)
					{
						continue;
					}
					if (UserData.Instance.CardGroup.GetUserRuneInfo(userRuneIDs[i]) != null)
					{
						continue;
					}
					UserRuneInfo candidateRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(userRuneIDs[i]);
					if (candidateRuneInfo == null)
					{
						continue;
					}
					RuneInfo candidateRune = Singleton<RuneDataBase>.Instance.GetRuneForID(candidateRuneInfo.RuneId);
					if (candidateRune == null)
					{
						continue;
					}
					// Rune candidates need zero Exp and 3 stars or fewer. They are grouped by raw
					// BaseExp with no star multiplier, and the ids are joined into UserRuneId.
					if (candidateRuneInfo.Exp == 0 && candidateRune.Star <= 3)
					{
						eligible = true;
					}
					if (eligible)
					{
						int entryIndex;
						JsonData existingEntry;
						JsonData newEntry;
						if (this.ArratListHaveBaseExp(candidates, candidateRune.BaseExp, out entryIndex))
						{
							existingEntry = (candidates[entryIndex] as JsonData);
							existingEntry["UserRuneId"] += "_" + userRuneIDs[i];
						}
						else
						{
							newEntry = new JsonData();
							newEntry["BaseExp"] = candidateRune.BaseExp;
							newEntry["UserRuneId"] = userRuneIDs[i];
							candidates.Add(newEntry);
						}
					}
				}
				JData largestFirst = new JData();
				candidates.Sort(largestFirst);
				UserRuneInfo targetRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(m_StrengthenOpData.m_strSelectRune);
				RuneInfo targetRune = Singleton<RuneDataBase>.Instance.GetRuneForID(targetRuneInfo.RuneId);
				// Runes fill toward the fixed cap ExpArray[4], using the same greedy passes and
				// last-group fallback as cards.
				int neededExp = targetRune.ExpArray[4] - targetRuneInfo.Exp;
				if (candidates.Count > 0)
				{
					while (neededExp > 0)
					{
						for (int j = 0; j < candidates.Count; j++)
						{
							JsonData entry = candidates[j];
							if (int.Parse(entry["BaseExp"].ToString()) <= neededExp)
							{
								string[] entryIds = entry["UserRuneId"].ToString().Split(new char[]
								{
									'_'
								});
								for (int k = 0; k < entryIds.Length; k++)
								{
									if (!m_StrengthenOpData.m_strRuneMaterial.Contains(entryIds[k]))
									{
										neededExp -= int.Parse(entry["BaseExp"].ToString());
										m_StrengthenOpData.m_strRuneMaterial.Add(entryIds[k]);
										break;
									}
								}
							}
							if (j == candidates.Count - 1 && neededExp > 0)
							{
								entry = candidates[candidates.Count - 1];
								string[] lastEntryIds = entry["UserRuneId"].ToString().Split(new char[]
								{
									'_'
								});
								for (int l = 0; l < lastEntryIds.Length; l++)
								{
									if (!m_StrengthenOpData.m_strRuneMaterial.Contains(lastEntryIds[l]))
									{
										neededExp -= int.Parse(entry["BaseExp"].ToString());
										m_StrengthenOpData.m_strRuneMaterial.Add(lastEntryIds[l]);
										break;
									}
									if (l == lastEntryIds.Length - 1)
									{
										neededExp = 0;
										break;
									}
								}
							}
						}
					}
				}
				m_parentGrid.Init(new CardLoop.OnGUIClickEquip(OnSelectCardEquip), new CardLoop.OnGUISeeDetails(OnGUISeeDetails));
				for (int m = 0; m < candidates.Count; m++)
				{
					JsonData entry = candidates[m];
					string[] entryIds = entry["UserRuneId"].ToString().Split(new char[]
					{
						'_'
					});
					for (int n = 0; n < entryIds.Length; n++)
					{
						m_parentGrid.addCardElement(entryIds[n], 0, m_StrengthenOpData.m_strRuneMaterial.Contains(entryIds[n]));
					}
				}
				m_parentGrid.Recenter(false);
				if (candidates.Count != 0)
				{
					OnGUISeeDetails(true);
				}
				setSelectNum();
			}
			else
			{
				if (m_StrengthenOpData.m_IntCount != 0)
				{
					m_StrengthenOpData.m_strRuneMaterial.Clear();
				}
				ReShowCardsRunes();
			}
		}
		// The preview is recomputed and the call counter advanced. While auto-pick is on,
		// select-all and the filter container are hidden so the picked list is not re-filtered by
		// hand.
		showCardExpAndLevel();
		m_StrengthenOpData.m_IntCount++;
		if (m_bAI)
		{
			m_AllSelect.gameObject.SetActive(false);
			m_go.gameObject.SetActive(false);
		}
		else
		{
			m_AllSelect.gameObject.SetActive(true);
			m_go.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Linear search of the groups for one whose BaseExp equals the given value. It returns its
	/// index through pos, and pos stays 0 when nothing matches.
	/// </summary>
	private bool ArratListHaveBaseExp(List<JsonData> a, int baseExp, out int pos)
	{
		pos = 0;
		for (int i = 0; i < a.Count; i++)
		{
			JsonData entry = a[i] as JsonData;
			if (int.Parse(entry["BaseExp"].ToString()) == baseExp)
			{
				pos = i;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Signature of the callback Init stores. It receives the shared StrengthenOpData that this
	/// screen has been editing.
	/// </summary>
	public delegate void OnSelectInterfaceEnd(StrengthenOpData data);
}
