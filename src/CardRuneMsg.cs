/*
 * Runs one screen for strengthening either a card or a rune, switched by the MsgType passed to
 * Init. The current selection lives in a StrengthenOpData: one target id plus a list of material
 * ids. SelectInterface layers edit it and return it through SetStrengthenOpData, which redraws the
 * target, its experience bar, the grouped material list and the price. The strengthen and preview
 * buttons check that data, may ask the player to confirm, then post the ids to the server. The
 * response handlers update UserData, show or feed a StrengthenResult layer, and clear the
 * materials.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CardRuneMsg : MonoBehaviour
{
    /// <summary>
    /// Init maps eCard to 0 and eRune to 1 when it broadcasts OnMsgType, so child components
    /// receive the mode as that number.
    /// </summary>
    public enum MsgType
    {
        eCard,
        eRune
    }

    /// <summary>
    /// Parent transform for the instantiated target card or rune element; the details button and
    /// the rune branch of SetStrengthenOpData read its first child.
    /// </summary>
    public Transform m_Cardparent;
    public GameObject m_objCardElement;
    public GameObject m_objRuneElement;
    public GameObject m_objCardSeeDetails;
    public GameObject m_objMaterialCard;
    public UIGrid m_MaterialCardGrid;
    public GameObject m_objExpLine;
    public UISprite m_uisprExpRed;
    public UILabel m_uilabLevel;
    public UILabel m_labeExpNum;
    public UILabel m_uilabCoin;
    public UILabel m_uilabPrice;
    public Transform m_info;
    /// <summary>
    /// Fixed amount subtracted in the card overflow check in OnButtonStrengthenCard before the
    /// projected experience is compared with the level cap's experience.
    /// </summary>
    public const int vaule = 3000;
    /// <summary>
    /// Reset to zero by Init and calculateRunePrice; Init shows its floored value as the initial
    /// price text.
    /// </summary>
    private float m_f32Price;
    /// <summary>
    /// Filled from the StrengExpAdd field of the GetUserLegion response; the price calculations
    /// read UserData.Instance.Legion instead.
    /// </summary>
    private int m_n32LegionExpAdd;
    public DynamisObj m_DynamisObj;
    public StringIDLabel m_stringIDLab1;
    /// <summary>
    /// Result display mode for the next strengthen response: 0 opens a new StrengthenResult layer,
    /// and any other value broadcasts the result to existing layers and is then reset to 0.
    /// </summary>
    private int _fronResult = 0;
    /// <summary>
    /// Shared selection state; it is handed by reference to SelectInterface, which returns it
    /// through SetStrengthenOpData.
    /// </summary>
    private StrengthenOpData m_StrengthenOpData = new StrengthenOpData();
    private CardRuneMsg.MsgType m_MsgType;

    /// <summary>
    /// Material counts keyed by rune type id and grouped from 5 stars down to 1 by DoRuneNum;
    /// DynamisAddCards and OnRemoveRune read them.
    /// </summary>
    private Dictionary<string, int> m_RuneNum = new Dictionary<string, int>();
    private Dictionary<string, int> m_CardNum = new Dictionary<string, int>();
    /// <summary>
    /// Scratch counts per rune type id before the star grouping; each DoRuneNum call rebuilds it.
    /// </summary>
    private Dictionary<string, int> m_RuneNumSort = new Dictionary<string, int>();
    private Dictionary<string, int> m_CardNumSort = new Dictionary<string, int>();
    /// <summary>
    /// Card element created for the current target; SetStrengthenOpData keeps it so it can destroy
    /// the old one before drawing a new one.
    /// </summary>
    private GameObject m_pobjLeftElement;
    private void Awake()
    {
        // Assigns a fixed string id to the details label.
        m_stringIDLab1.stringID = "查看详情";
    }
    /// <summary>
    /// Prepares the screen for one mode. The creation callback must be set before DynamisAddCards
    /// runs so that material rows are filled by AddObjCallBack. The price starts at 0 and the
    /// legion data is requested again.
    /// </summary>
    public void Init(CardRuneMsg.MsgType type)
    {
        m_DynamisObj.m_CreateObjCallback = AddObjCallBack;
        m_MsgType = type;
        int n = (type == CardRuneMsg.MsgType.eCard) ? 0 : 1;
        // DontRequireReceiver lets the broadcast go through even when no child handles OnMsgType.
        base.gameObject.BroadcastMessage("OnMsgType", n, SendMessageOptions.DontRequireReceiver);
        this.m_objCardSeeDetails.SetActive(false);
        this.m_objExpLine.SetActive(false);
        this.m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();
        this.m_f32Price = 0f;
        this.m_uilabPrice.text = Mathf.Floor(this.m_f32Price).ToString();
        UserData.Instance.RequestLegion();
        UserData.Instance.FirstTime = 1;
    }

    /// <summary>
    /// First step of loading: asks the server for the user's legion, and NetRGetUserLegion
    /// continues from there.
    /// </summary>
    private void NetSGetUserLegion()
    {
        HttpClient.Instance.Request("legion.php?do=GetUserLegion", null, new HttpClient.OnResponse(this.NetRGetUserLegion));
    }

    /// <summary>
    /// The card group request is sent whether or not the legion call succeeded, so the screen keeps
    /// loading even without the legion bonus.
    /// </summary>
    private void NetRGetUserLegion(Response ret)
    {
        UserData.Instance.RequestUserCardGroup();
        if (ret.Success)
        {
            // Parsing throws if StrengExpAdd is absent or not an integer.
            this.m_n32LegionExpAdd = int.Parse(ret.Data["StrengExpAdd"].ToString());
        }        
    }
    /// <summary>
    /// Total material experience, floored, from the most recent calculateCradPrice call.
    /// OnButtonStrengthenCard reads it for the overflow check, so it is only current after the
    /// price has been recalculated for the present materials.
    /// </summary>
    private float exp;
    /// <summary>
    /// Marks the load as pending so the UI system waits; OnGetUserCardGroup later reports
    /// completion with OnLoadOK.
    /// </summary>
    private void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        this.NetSGetUserLegion();
    }
    /// <summary>
    /// Runs again on return to the screen: refreshes the coin text and redraws everything from the
    /// stored selection.
    /// </summary>
    private void OnRefresh(UISystem.LoadOperation op)
    {
        this.m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();
        this.SetStrengthenOpData(this.m_StrengthenOpData);
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterStrengthCard);
    }

    /// <summary>
    /// Ends the loading state first in every case, then leaves the screen if the card group request
    /// failed.
    /// </summary>
    private void OnGetUserCardGroup(Response ret)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterStrengthCard);
    }

    /// <summary>
    /// Takes the selection back from SelectInterface and rebuilds the display for the current mode.
    /// In either mode the target is shown only if it is found and below its cap. The material list
    /// and price are recomputed afterwards in every case, except when the target lookup fails and
    /// the method returns early.
    /// </summary>
    public void SetStrengthenOpData(StrengthenOpData opData)
    {
        // Hidden up front and shown again only once a valid target element is drawn.
        this.m_objCardSeeDetails.SetActive(false);
        this.m_StrengthenOpData = opData;

        if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
        {
            // Destroy is deferred to the end of the frame, so the old element still counts as a
            // child until then; the reference is cleared straight away so it is never destroyed
            // twice.
            if (m_pobjLeftElement != null)
            {
                GameObject.Destroy(m_pobjLeftElement);
                m_pobjLeftElement = null;
            }
            if (!string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
            {
                UserCardInfo userCard = null;
                // Cards is used when loaded, and CardGroup is the fallback; if neither is loaded,
                // userCard stays null and the method logs and stops.
                if (UserData.Instance.Cards != null)
                {
                    userCard = UserData.Instance.Cards.GetUserCardInfo(this.m_StrengthenOpData.m_strSelectCard);
                }
                else if (UserData.Instance.CardGroup != null)
                {
                    userCard = UserData.Instance.CardGroup.GetUserCardInfo(this.m_StrengthenOpData.m_strSelectCard);
                }                
                
                if(userCard == null)
                {
                    DebugLog.LogError("userCard == null");
                    return;
                }
                
                // A card's cap is the evolve level plus its evolution count. A card at or past it
                // cannot be strengthened, so the selection is cleared and a max-level message is
                // shown instead of an element.
                if(userCard.Level >= CardInfo.m_cn32EvolveLevel + userCard.Evolution)
                {
                    this.m_objCardSeeDetails.SetActive(false);
                    this.m_StrengthenOpData.m_strSelectCard = null;
                    this.m_objExpLine.SetActive(false);
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                    {
                        Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                        msgBox.Init("card_strengMax15", "dialog_sclose");
                    });
                }
                else
                {
                    this.m_objCardSeeDetails.SetActive(true);
                    GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.m_objCardElement);
                    this.m_pobjLeftElement = gameObject;
                    gameObject.transform.parent = this.m_Cardparent;
                    gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    // The element name carries the user card id, which keeps each instance
                    // recognizable under m_Cardparent.
                    gameObject.name = "CardElement_" + this.m_StrengthenOpData.m_strSelectCard;
                    UICardElement cardElement = gameObject.GetComponent<UICardElement>();
                    cardElement.setCard(userCard.UserCardId, userCard.Level, false);
                    this.m_objExpLine.SetActive(true);
                    this.m_uilabLevel.text = "Lv." + userCard.Level.ToString();
                    CardInfo cardForID = Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId);
                    // Progress within the current level. Example: ExpArray[L]=100,
                    // ExpArray[L+1]=250, Exp=160 gives 60/150 = 0.4 fill and the text "60/150".
                    // ExpArray must have an entry for Level+1, which holds below the cap.
                    this.m_uisprExpRed.fillAmount = (float)(userCard.Exp - cardForID.ExpArray[userCard.Level]) / (float)(cardForID.ExpArray[userCard.Level + 1] - cardForID.ExpArray[userCard.Level]);
                    this.m_labeExpNum.text = (userCard.Exp - cardForID.ExpArray[userCard.Level]).ToString() + "/" + (cardForID.ExpArray[userCard.Level + 1] - cardForID.ExpArray[userCard.Level]).ToString();
                    // A card cannot be both the target and a material, so the target is dropped
                    // from the material list.
                    if (m_StrengthenOpData.m_strCardMaterial.Contains(m_StrengthenOpData.m_strSelectCard))
                    {
                        m_StrengthenOpData.m_strCardMaterial.Remove(m_StrengthenOpData.m_strSelectCard);
                    }
                }
            }
            else
            {
                this.m_objCardSeeDetails.SetActive(false);
                this.m_objExpLine.SetActive(false);
            }
            DynamisAddCards();
            this.m_uilabPrice.text = calculateCradPrice();
        }
        else
        {
            // Rune mode has no stored element reference, so it destroys the first child of the
            // parent, which is the previously drawn rune element.
            if (m_Cardparent.childCount > 0)
            {
                GameObject.Destroy(m_Cardparent.GetChild(0).gameObject);
            }
            if (!string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectRune))
            {
                UserRuneInfo userrune = null;
                // Same lookup order as for cards: Runes first, CardGroup as the fallback.
                if (UserData.Instance.Runes != null)
                {
                    userrune = UserData.Instance.Runes.GetUserRuneInfo(this.m_StrengthenOpData.m_strSelectRune);
                }
                else if (UserData.Instance.CardGroup != null)
                {
                    userrune = UserData.Instance.CardGroup.GetUserRuneInfo(this.m_StrengthenOpData.m_strSelectRune);
                }                  
                if (userrune == null)
                {
                    DebugLog.LogError("userruneInfo == null");
                    return;
                }
              
                // Runes at MaxLevel-1 or above count as maxed: the selection is cleared and a
                // message is shown.
                if(userrune.Level >= RuneInfo.m_cn32MaxLevel -1)
                {
                    this.m_StrengthenOpData.m_strSelectRune = null;
                    this.m_objExpLine.SetActive(false);
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                    {
                        Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                        msgBox.Init("rune_strengMax", "dialog_sclose");
                    });
                }
                else
                {
                    this.m_objCardSeeDetails.SetActive(true);
                    GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.m_objRuneElement);
                    gameObject.transform.parent = this.m_Cardparent;
                    gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    gameObject.name = "RuneElement_" + this.m_StrengthenOpData.m_strSelectRune;
                    UIRuneElement runeElement = gameObject.GetComponent<UIRuneElement>();
                    runeElement.setRune(userrune.UserRuneId, userrune.Level, false);
                    this.m_objExpLine.SetActive(true);
                    this.m_uilabLevel.text = "Lv." + userrune.Level.ToString();
                    RuneInfo runeForID = Singleton<RuneDataBase>.Instance.GetRuneForID(userrune.RuneId);
                    if (userrune.Level + 1 >= RuneInfo.m_cn32MaxLevel)
                    {
                        this.m_uisprExpRed.fillAmount = 1f;
                        this.m_labeExpNum.text = "max";
                    }
                    else
                    {
                        this.m_uisprExpRed.fillAmount = (float)(userrune.Exp - runeForID.ExpArray[userrune.Level]) / (float)(runeForID.ExpArray[userrune.Level + 1] - runeForID.ExpArray[userrune.Level]);
                        this.m_labeExpNum.text = (userrune.Exp - runeForID.ExpArray[userrune.Level]).ToString() + "/" + (runeForID.ExpArray[userrune.Level + 1] - runeForID.ExpArray[userrune.Level]).ToString();
                    }
                    // Keeps the target rune out of its own material list.
                    if (m_StrengthenOpData.m_strRuneMaterial.Contains(m_StrengthenOpData.m_strSelectRune))
                    {

                        m_StrengthenOpData.m_strRuneMaterial.Remove(m_StrengthenOpData.m_strSelectRune);

                    }
                }
            }
            else
            {
                this.m_objCardSeeDetails.SetActive(false);
                this.m_objExpLine.SetActive(false);
            }
            DynamisAddCards();
            this.m_uilabPrice.text = calculateRunePrice();
        }
    }

    /// <summary>
    /// Removes every material of one card type. id is a CardId, not a user card id. The loop runs
    /// once per counted copy, and each pass removes the first matching user card.
    /// </summary>
    private void OnRemoveCard(string id)
    {
        if (m_CardNum.ContainsKey(id))
        {
            for (int i = 0; i < m_CardNum[id]; ++i)
            {
                foreach (string userCardId in m_StrengthenOpData.m_strCardMaterial)
                {
                    UserCardInfo userCardInfoLocal = UserData.Instance.Cards.GetUserCardInfo(userCardId);
                    if (userCardInfoLocal.CardId == id)
                    {
                        // Break right after Remove is required: continuing a foreach over a list
                        // that was just changed throws.
                        m_StrengthenOpData.m_strCardMaterial.Remove(userCardId);
                        break;
                       
                    }
                }
            }
            // The count entry goes too; DynamisAddCards rebuilds all counts from the shortened
            // list anyway.
            m_CardNum.Remove(id);
        }
        // The price is recomputed before the list is redrawn; both read the updated material list.
        m_uilabPrice.text = calculateCradPrice();
        DynamisAddCards();
    }

    /// <summary>
    /// Rune version of OnRemoveCard: id is a RuneId, and each pass removes one matching user rune.
    /// </summary>
    private void OnRemoveRune(string id)
    {
        if (m_RuneNum.ContainsKey(id))
        {
            for (int i = 0; i < m_RuneNum[id]; ++i)
            {
                foreach (string userCardId in m_StrengthenOpData.m_strRuneMaterial)
                {
                    UserRuneInfo userCardInfoLocal = UserData.Instance.Runes.GetUserRuneInfo(userCardId);
                    if (userCardInfoLocal.RuneId == id)
                    {
                        // Break right after Remove keeps the enumerator from running over the
                        // changed list.
                        m_StrengthenOpData.m_strRuneMaterial.Remove(userCardId);
                        break;

                    }
                }
            }
            m_RuneNum.Remove(id);
        }
        m_uilabPrice.text = calculateRunePrice();
        DynamisAddCards();
    }

    /// <summary>
    /// Requests the user's cards; the response is only logged.
    /// </summary>
    private void RequestUserCards()
    {
        HttpClient.Instance.Request("card.php?do=GetUserCards", null, new HttpClient.OnResponse(this.OnAckGetUserCards));
    }

    private void OnAckGetUserCards(Response ret)
    {
        DebugLog.Log("UserCards " + ret.ToJson());
    }
    /// <summary>
    /// Opens details for whatever element sits first under m_Cardparent. In card mode the element's
    /// ID is looked up as a user card id, and the card's level, evolution and skills go to the
    /// details window.
    /// </summary>
    private void OnGUIClickDefDetails()
    {
        if (m_Cardparent.childCount > 0)
        {
            if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
            {
                UICardElement cardElement = m_Cardparent.GetChild(0).GetComponent<UICardElement>();
                UserCardInfo info = UserData.Instance.Cards.GetUserCardInfo(cardElement.ID);
                TiptopCardDetails.CreateBaseCardID(info.CardId, info.Level, 0, info.Evolution,info.SkillNew, info.WashTime, null, null, null, false);
            }
            else
            {
                UIRuneElement rune = m_Cardparent.GetChild(0).GetComponent<UIRuneElement>();
                TiptopCardDetails.CreateRuneID(rune.ID, null, null, null);
            }
        }
    }

    /// <summary>
    /// Opens the target picker. SelectInterface edits the shared op data and hands it back to
    /// SetStrengthenOpData.
    /// </summary>
    private void OnClickSelectCard()
    {
        UISystem.Instance.CreateLayer("StrengthenRoom/SelectInterface", delegate(GameObject layer)
        {

            SelectInterface selectInterface = layer.GetComponent<SelectInterface>();
            if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
            {

                selectInterface.Init(this.m_StrengthenOpData, SelectInterface.InterfaceType.eCard, new SelectInterface.OnSelectInterfaceEnd(this.SetStrengthenOpData),1);
            }
            else
            {
                selectInterface.Init(this.m_StrengthenOpData, SelectInterface.InterfaceType.eRune, new SelectInterface.OnSelectInterfaceEnd(this.SetStrengthenOpData),1);
            }
        });
    }

    /// <summary>
    /// Card mode needs a target before materials can be chosen; rune mode opens the picker without
    /// this check.
    /// </summary>
    private void OnClickSelectMaterial()
    {
        if (m_MsgType == CardRuneMsg.MsgType.eCard)
        {
            if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                 {
                     Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                     msgBox.Init("没有强化目标", "dialog_sclose");
                 });
                return;
            }
        }
        UISystem.Instance.CreateLayer("StrengthenRoom/SelectInterface", delegate(GameObject layer)
        {
            SelectInterface selectInterface = layer.GetComponent<SelectInterface>();
            if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
            {
                selectInterface.Init(this.m_StrengthenOpData, SelectInterface.InterfaceType.eCardMaterial, new SelectInterface.OnSelectInterfaceEnd(this.SetStrengthenOpData), 1);
            }
            else
            {
                selectInterface.Init(this.m_StrengthenOpData, SelectInterface.InterfaceType.eRuneMaterial, new SelectInterface.OnSelectInterfaceEnd(this.SetStrengthenOpData), 1);
            }
                
        });
    }

    /// <summary>
    /// Resets FirstTime as Init does, then leaves the screen.
    /// </summary>
    private void OnClickBackButton()
    {
        UserData.Instance.FirstTime = 1;
        UISystem.Instance.Backward(base.gameObject);
    }

    /// <summary>
    /// Dispatches the strengthen button to the card or rune flow by mode.
    /// </summary>
    private void OnButtonStrengthen()
    {
        if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
        {
            UnityEngine.Debug.Log("kkkkkkkkkkk");
            this.OnButtonStrengthenCard();
        }
        else
        {
            UnityEngine.Debug.Log("kllllll");
            this.OnButtonStrengthenRune();
        }
    }

    /// <summary>
    /// Called with a non-zero value when strengthening is triggered from an open result layer, so
    /// the response is broadcast to that layer instead of opening a new one.
    /// </summary>
    private void OnButtonStrengthen(int i)
    {
        _fronResult =  i;
        this.OnButtonStrengthen();
    }

    private void OnButtonPreview()
    {
        if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
        {
            this.OnButtonPreviewCard();
        }
        else
        {
            this.OnButtonPreviewRune();
        }
    }

    /// <summary>
    /// Asks the server for a preview of the outcome without changing anything. It needs a target
    /// and at least one material, and it shows the first missing one.
    /// </summary>
    private void OnButtonPreviewCard()
    {
        if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化目标", "dialog_sclose");
            });
        }
        else if (this.m_StrengthenOpData.m_strCardMaterial.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化材料", "dialog_sclose");
            });
        }
        else
        {
            UISystem.Instance.ShowLoading(base.gameObject);

            WWWForm wWWForm = new WWWForm();
            // Materials are sent as one underscore-joined string of user card ids (see
            // getPreyCards); the target is sent separately.
            wWWForm.AddField("UserCardId2", getPreyCards());
            wWWForm.AddField("UserCardId1", this.m_StrengthenOpData.m_strSelectCard);            
            HttpClient.Instance.Request("streng.php?do=CardPreview", wWWForm, new HttpClient.OnResponse(this.OnAckPreviewCard));
        }
    }

    /// <summary>
    /// Runs the checks before a real card strengthen in a fixed order. Missing target, missing
    /// materials, a maxed target or a locked material abort outright. The first warning that
    /// applies (evolved material, gold-race material, elite material or experience overflow) shows
    /// a confirm box whose callback is SendStrengthCard; later checks are then skipped. With no
    /// warning, the request is sent directly.
    /// </summary>
    private void OnButtonStrengthenCard()
    {
        if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化目标", "dialog_sclose");
            });
            return;
        }
        if (this.m_StrengthenOpData.m_strCardMaterial.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化材料", "dialog_sclose");
            });
            return;
        }
        //被强化的卡牌
        UserCardInfo card = UserData.Instance.CardGroup.GetUserCardInfo(this.m_StrengthenOpData.m_strSelectCard);

        // This cap check reads CardGroup, while the checks below read Cards; a null result skips
        // it.
        if (card != null)
        {
            if (CardInfo.m_cn32EvolveLevel + card.Evolution <= card.Level)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                {
                    Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                    msgBox.Init("强化已经满级", "dialog_sclose");
                });
                return;
            }
        }

        if (!string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
        {
            foreach (string materialCardId in m_StrengthenOpData.m_strCardMaterial)
            {
                UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(materialCardId);
                // Any locked material blocks the whole request; the player has to change the
                // selection.
                if (UserData.Instance.cardLockList.ContainsKey(userCard.UserCardId))
                {
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                     {
                         Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                         msgBox.Init("LockInfo", "dialog_sclose");
                     });
                    return;
                }
            }
            //check evo card
            foreach (string materialCardId in m_StrengthenOpData.m_strCardMaterial)
            {
                UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(materialCardId);
                // Evolution of 1 or more marks an evolved material card, which triggers the
                // confirm box.
                if (userCard.Evolution >= 1)
                {
                    UISystem.Instance.CreateMessageBox("CommonWindows/Input_Agree_Cancel_MsgBox", delegate(GameObject layer)
                    {
                        Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                        msgBox.Init();
                        msgBox.SetCallback(SendStrengthCard);
                    });
                    return;
                }
            }
            foreach (string materialCardId in m_StrengthenOpData.m_strCardMaterial)
            {
                UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(materialCardId);
                CardInfo materialInfo = Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId);
                // Race is stored as a string and parsed here; a non-numeric value throws.
                if (int.Parse(materialInfo.Race) == CardRace.Race_Gold)
                {
                    UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
                        {
                            Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                            msgBox.Init("strengCardHasFoodOrGold");
                            msgBox.SetCallback(SendStrengthCard);
                        });
                    return;
                }
            }

            if (haveEliteStarCard())
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", UISystem.Layer.Layer_MessageBox_Top, delegate(GameObject layer)
                {
                    Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                    msgBox.Init("强化材料包含4星卡牌提示");
                    msgBox.SetCallback(SendStrengthCard);
                });
                return;
            }
            //强化不可以突破允许等级+1
            UserCardInfo cardInfo = UserData.Instance.Cards.GetUserCardInfo(this.m_StrengthenOpData.m_strSelectCard);           
            CardInfo cardInfoTmp = Singleton<CardDataBase>.Instance.GetCardForID(cardInfo.CardId);               
            if (cardInfo != null && cardInfoTmp != null)
            {
                //当前允许等级
                int emax_lv = CardInfo.m_cn32EvolveLevel + cardInfo.Evolution + 1;
                //当前等级经验
                int emax_exp = cardInfoTmp.ExpArray[CardInfo.m_cn32EvolveLevel + cardInfo.Evolution];
                //计算最大可强化目标
                UnityEngine.Debug.Log("cardInfo.Exp:" + cardInfo.Exp);
                UnityEngine.Debug.Log("exp:" + exp);
                UnityEngine.Debug.Log("arr:" + emax_exp);

                // Uses the exp field from the last price calculation. Example: Exp 900, exp 2500
                // and the 3000 constant give 400, which is compared with the experience at the cap
                // level.
                if (cardInfo.Exp + exp - vaule > emax_exp)
                {

                    UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
                    {
                        Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                        msgBox.Init("enchantedexp");
                        msgBox.SetCallback(SendStrengthCard);
                    });
                    return;
                }
            }
        }
        // Passing 1 matches the value a confirm box sends on agreement, so the direct path and the
        // confirmed path share one sender.
        SendStrengthCard(1);
    }

    /// <summary>
    /// Only ret == 1 sends; any other confirm result does nothing.
    /// </summary>
    private void SendStrengthCard(int ret)
    {
        if (ret == 1)
        {
            UISystem.Instance.ShowLoading(base.gameObject);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("UserCardId2", getPreyCards());
            wWWForm.AddField("UserCardId1", this.m_StrengthenOpData.m_strSelectCard);
            HttpClient.Instance.Request("streng.php?do=Card", wWWForm, new HttpClient.OnResponse(this.OnAckStrengthenCard));
        }
    }

    /// <summary>
    /// Rune preview; it mirrors the card preview with rune ids and RunePreview.
    /// </summary>
    private void OnButtonPreviewRune()
    {
        if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectRune))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化目标", "dialog_sclose");
            });
        }
        else if (this.m_StrengthenOpData.m_strRuneMaterial.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化材料", "dialog_sclose");
            });
        }
        else
        {
            UISystem.Instance.ShowLoading(base.gameObject);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("UserRuneId2", getPreyRunes());
            wWWForm.AddField("UserRuneId1", this.m_StrengthenOpData.m_strSelectRune);
            HttpClient.Instance.Request("streng.php?do=RunePreview", wWWForm, new HttpClient.OnResponse(this.OnAckPreviewRune));            
        }
    }    

    /// <summary>
    /// Rune strengthening has fewer checks than cards: a target, at least one material, and a
    /// confirm box when any material is elite.
    /// </summary>
    private void OnButtonStrengthenRune()
    {
        if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectRune))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化目标", "dialog_sclose");
            });
            return;
        }
        if (this.m_StrengthenOpData.m_strRuneMaterial.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("没有强化材料", "dialog_sclose");
            });
            return;
        }
        if (haveEliteStarRune())
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
            {
                Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                msgBox.Init("材料包含4星或以上符文提示");
                msgBox.SetCallback(SendStrengthRune);
            });
            return;
        }
        SendStrengthRune(1);
    }


    /// <summary>
    /// Sends the rune strengthen request only when ret is 1, which the confirm box or the direct
    /// path supplies.
    /// </summary>
    private void SendStrengthRune(int ret)
    {
        if (ret == 1)
        {
            UISystem.Instance.ShowLoading(base.gameObject);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("UserRuneId2", getPreyRunes());
            wWWForm.AddField("UserRuneId1", this.m_StrengthenOpData.m_strSelectRune);
            HttpClient.Instance.Request("streng.php?do=Rune", wWWForm, new HttpClient.OnResponse(this.OnAckStrengthenRune));
        }
    }

    /// <summary>
    /// Handles the real card strengthen. On success it deducts the returned coin cost, shows or
    /// forwards the result by _fronResult, writes the server's level and experience into UserData,
    /// and empties the material list because those cards are consumed.
    /// </summary>
    private void OnAckStrengthenCard(Response ret)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        DebugLog.Log("UserCards " + ret.ToJson());
        if (ret.Success)
        {
            UserData.Instance.Info.Coins -= int.Parse(ret.Data["Coins"].ToString());
            // cardInfo is taken before UpdateCard runs; the result receives its level together
            // with the server's new CardLevel and Exp.
            UserCardInfo cardInfo = UserData.Instance.Cards.GetUserCardInfo(this.m_StrengthenOpData.m_strSelectCard);
            if (_fronResult == 0)
            {
                UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenResult", delegate(GameObject layer)
                {
                    StrengthenResult strengthenResult = layer.GetComponent<StrengthenResult>();
                    strengthenResult.InitCard(cardInfo.UserCardId, int.Parse(ret.Data["Exp"].ToString()), cardInfo.Level, int.Parse(ret.Data["CardLevel"].ToString()));
                });
            }
            else
            {
                string[] values = new string[] { cardInfo.UserCardId, ret.Data["Exp"].ToString(), cardInfo.Level.ToString(), ret.Data["CardLevel"].ToString() };
                // This branch serves a result layer that is already open: it receives the values
                // as strings through InitResultCard.
                UISystem.Instance.BroadcastMessage("InitResultCard", values);
                _fronResult = 0;
            }
            UserData.Instance.UpdateCard(cardInfo.UserCardId, int.Parse(ret.Data["CardLevel"].ToString()), int.Parse(ret.Data["Exp"].ToString()));
            // With the AI flag set, the whole card list is fetched again rather than patched
            // locally.
            if (this.m_StrengthenOpData.m_strCardAI)
            {
                UserData.Instance.RequestUserCards();
            }
            this.m_StrengthenOpData.m_strCardMaterial.Clear();
        }
    }

    /// <summary>
    /// Shows the preview in a result layer with the strengthen button enabled, so the player can
    /// commit from there.
    /// </summary>
    private void OnAckPreviewCard(Response ret)
    {
        DebugLog.Log("PreviewCard " + ret.ToJson());
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (ret.Success)
        {
            UserCardInfo cardInfo = UserData.Instance.Cards.GetUserCardInfo(this.m_StrengthenOpData.m_strSelectCard);
            UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenResult", delegate (GameObject layer)
            {
                StrengthenResult strengthenResult = layer.GetComponent<StrengthenResult>();
                strengthenResult.InitCard(cardInfo.UserCardId, int.Parse(ret.Data["Exp"].ToString()), cardInfo.Level, int.Parse(ret.Data["CardLevel"].ToString()));
                strengthenResult.ShowStrengthResultBtn(true);
                strengthenResult.SetStrengBackFun(OnButtonStrengthen);
                Transform streng = layer.transform.FindChild("button_streng");
                if (streng != null)
                {
                    // Routes the layer's strengthen button message back to this component.
                    streng.GetComponent<UIButtonMessage>().target = gameObject;
                }
            });
        }
    }

    /// <summary>
    /// Rune version of OnAckStrengthenCard, using RuneLevel and UpdateRune.
    /// </summary>
    private void OnAckStrengthenRune(Response ret)
    {
        DebugLog.Log("UserCards " + ret.ToJson());
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (ret.Success)
        {
            UserData.Instance.Info.Coins -= int.Parse(ret.Data["Coins"].ToString());
            UserRuneInfo runeInfo = UserData.Instance.Runes.GetUserRuneInfo(this.m_StrengthenOpData.m_strSelectRune);
            if (_fronResult ==0)
            {
                UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenResult", delegate(GameObject layer)
                {
                    StrengthenResult strengthenResult = layer.GetComponent<StrengthenResult>();
                    strengthenResult.InitRune(runeInfo.UserRuneId, int.Parse(ret.Data["Exp"].ToString()), runeInfo.Level, int.Parse(ret.Data["RuneLevel"].ToString()));
                });
            }
            else
            {
                string[] values = new string[] { runeInfo.UserRuneId, ret.Data["Exp"].ToString(), runeInfo.Level.ToString(), ret.Data["RuneLevel"].ToString() };
                UISystem.Instance.BroadcastMessage("InitResultRune", values);
                _fronResult = 0;
            }
            UserData.Instance.UpdateRune(runeInfo.UserRuneId, int.Parse(ret.Data["RuneLevel"].ToString()), int.Parse(ret.Data["Exp"].ToString()));
        
            if (m_StrengthenOpData.m_strRuneAI)
            {
                UserData.Instance.RequestUserRunes();
            }
            m_StrengthenOpData.m_strRuneMaterial.Clear();
        }
    }

    /// <summary>
    /// Rune preview result; the layer's back function is set to OnButtonStrengthen, but its button
    /// target is not rewired as in the card preview.
    /// </summary>
    private void OnAckPreviewRune(Response ret)
    {
        DebugLog.Log("PreviewCard " + ret.ToJson());
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (ret.Success)
        {
            UserRuneInfo runeInfo = UserData.Instance.Runes.GetUserRuneInfo(this.m_StrengthenOpData.m_strSelectRune);
            UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenResult", delegate(GameObject layer)
            {
                StrengthenResult strengthenResult = layer.GetComponent<StrengthenResult>();
                strengthenResult.InitRune(runeInfo.UserRuneId, int.Parse(ret.Data["Exp"].ToString()), runeInfo.Level, int.Parse(ret.Data["RuneLevel"].ToString()));
                strengthenResult.ShowStrengthResultBtn(true);
                strengthenResult.SetStrengBackFun(OnButtonStrengthen);
            });
        }
    }    
    /// <summary>
    /// True when any material card has 4 or more stars or is level 6 or higher; the first match
    /// returns at once.
    /// </summary>
    private bool haveEliteStarCard()
    {
        for (int i = 0; i < this.m_StrengthenOpData.m_strCardMaterial.Count; i++)
        {
            UserCardInfo card = UserData.Instance.Cards.GetUserCardInfo( m_StrengthenOpData.m_strCardMaterial[i]);
            CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId);
            if (cardInfo.Star >= 4) return true;
            if (card.Level >= 6) return true;
        }
        return false;
    }
    /// <summary>
    /// True when any material rune has 5 or more stars.
    /// </summary>
    private bool haveEliteStarRune()
    {
        for (int i = 0; i < this.m_StrengthenOpData.m_strRuneMaterial.Count; i++)
        {
            UserRuneInfo rune = UserData.Instance.Runes.GetUserRuneInfo(m_StrengthenOpData.m_strRuneMaterial[i]); 
            RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(rune.RuneId);
            if (runeInfo.Star >= 5) return true;
        }
        return false;
    }
    /// <summary>
    /// Joins material ids with underscores. Example: ["a","b","c"] gives "a_b_c"; an empty list
    /// gives an empty string.
    /// </summary>
    private string getPreyCards()
    {
        string tmp = string.Empty;
        for (int i = 0; i < m_StrengthenOpData.m_strCardMaterial.Count; i++)
        {
            if (i != 0)
            {
                tmp += "_";
            }
            tmp += m_StrengthenOpData.m_strCardMaterial[i];
        }
        return tmp;
    }

    private string getPreyRunes()
    {
        string tmp = string.Empty;
        for (int i = 0; i < m_StrengthenOpData.m_strRuneMaterial.Count; i++)
        {
            if (i != 0)
            {
                tmp += "_";
            }
            tmp += m_StrengthenOpData.m_strRuneMaterial[i];
        }
        return tmp;
    }

    /// <summary>
    /// Per-card price: (base exp plus earned exp) times the star factor from m_zn32CardBaseChg
    /// times 3. Star must be between 1 and the table length, or the index throws.
    /// </summary>
    private float calculateCradPrice(string id)
    {
        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(id);
        CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
        float priceTemp = ((float)cardInfo.BaseExp + userCardInfo.Exp) *((float)CardInfo.m_zn32CardBaseChg[cardInfo.Star - 1])*3; 
        return priceTemp;
    }

    /// <summary>
    /// Per-rune value is the rune's own exp plus its base exp, with no star factor.
    /// </summary>
    private float calculateRunePrice(string id)
    {
        UserRuneInfo runeInfo = UserData.Instance.Runes.GetUserRuneInfo(id);
        RuneInfo cardInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(runeInfo.RuneId);
        float priceTemp = (float)runeInfo.Exp  + cardInfo.BaseExp;
        return priceTemp; 
    }

    /// <summary>
    /// Computes the card cost shown as the price and stores the floored material experience in exp
    /// for the overflow check. Each material gives floor((BaseExp + Exp) times the legion bonus),
    /// then times its star exp factor, floored. The sum is multiplied by the target's star cost
    /// factor and truncated to a multiple of 10. Example: total 125 with factor 3 gives 375/10 =
    /// 37.5, then 37, then 370.
    /// </summary>
    private string calculateCradPrice()
    {
        // With no target the price is "0", and exp keeps its previous value.
        if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectCard))
        {
            return "0";
        }

        int legionCoin = 0;
        // StrengExpAdd is a percentage; 20 makes the multiplier 1.2.
        if (UserData.Instance.Legion != null)
        {
            legionCoin = UserData.Instance.Legion.StrengExpAdd;
        }

        float fExpTotal = 0.0f;
        foreach(string materialCardId in this.m_StrengthenOpData.m_strCardMaterial)
        {
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(materialCardId);
            // Materials missing from UserData or the card database are skipped instead of failing
            // the total.
            if (userCardInfo == null)
            {
                continue;
            }
            CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
            if (cardInfo == null)
            {
                continue;
            }
            float fBaseExp = Mathf.Floor(((float)cardInfo.BaseExp + userCardInfo.Exp) * (1.0f + (float)legionCoin / 100.0f));
            fExpTotal += Mathf.Floor(fBaseExp * (float)CardInfo.m_zn32CardBaseExp[cardInfo.Star - 1]);
        }

        // The cost factor comes from the target's star, not the materials'.
        UserCardInfo strengthenCardInfo = UserData.Instance.Cards.GetUserCardInfo(this.m_StrengthenOpData.m_strSelectCard);
        CardInfo strengthenCardData = Singleton<CardDataBase>.Instance.GetCardForID(strengthenCardInfo.CardId);

        exp = Mathf.Floor(fExpTotal);
        
        int N32StrengthenExp = (int)(exp * CardInfo.m_zn32CardBaseChg[strengthenCardData.Star - 1] / 10f);
        N32StrengthenExp *= 10;


        return N32StrengthenExp.ToString();
    }

    /// <summary>
    /// Rune version of the cost, without a per-material star factor. Each material gives floor((Exp
    /// + BaseExp) times the legion bonus). The floored sum times the target's rune cost factor,
    /// floored, then divided by 10 and multiplied by 10, gives the price.
    /// </summary>
    private string calculateRunePrice()
    {
        if (string.IsNullOrEmpty(this.m_StrengthenOpData.m_strSelectRune))
        {
            return "0";
        }
        int legionCoin = 0;
        if (UserData.Instance.Legion != null)
        {
            legionCoin = UserData.Instance.Legion.StrengExpAdd;
        }
        m_f32Price = 0.0f;
        float fExpTotal = 0.0f;
        foreach (string materialCardId in this.m_StrengthenOpData.m_strRuneMaterial)
        {
            // Unlike the card version, missing runes are not skipped here.
            UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(materialCardId);
            RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(userRuneInfo.RuneId);
            float fBaseExp = Mathf.Floor(((float)userRuneInfo.Exp + runeInfo.BaseExp) * (1.0f + (float)legionCoin * 0.01f));
            fExpTotal += Mathf.Floor(fBaseExp);
        }

        UserRuneInfo strengthenCardInfo = UserData.Instance.Runes.GetUserRuneInfo(this.m_StrengthenOpData.m_strSelectRune);
        RuneInfo strengthenCardData = Singleton<RuneDataBase>.Instance.GetRuneForID(strengthenCardInfo.RuneId);

        float fExp = Mathf.Floor(fExpTotal);
       
        int N32StrengthenExp = (int)Mathf.Floor(fExp * RuneInfo.m_zn32RuneBaseChg[strengthenCardData.Star - 1] / 10f);
        N32StrengthenExp *= 10;


        return N32StrengthenExp.ToString();
    }

    /// <summary>
    /// Rebuilds the material list view: recounts materials per type, builds a JSON array of {Id,
    /// Num} entries in the grouped order, and hands it to m_DynamisObj, which fills rows through
    /// AddObjCallBack.
    /// </summary>
    private void DynamisAddCards()
    {
        JsonData itemsList = JsonMapper.ToObject("[]");
        if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
        {
            DoCardNum();
            foreach (string data in m_CardNum.Keys)
            {
                JsonData temp = new JsonData();
                temp["Id"] = data;
                temp["Num"] = m_CardNum[data];
                itemsList.Add(temp);
            }
        }
        else
        {
            DoRuneNum();
            foreach (string data in m_RuneNum.Keys)
            {
                JsonData temp = new JsonData();
                temp["Id"] = data;
                temp["Num"] = m_RuneNum[data];
                itemsList.Add(temp);
            }
        }
       
        m_DynamisObj.Init(itemsList);
    }

    /// <summary>
    /// Fills one material row from its JSON entry. Id is the card or rune type id, and Num is how
    /// many of that type are selected.
    /// </summary>
    private void AddObjCallBack(GameObject obj,JsonData data)
    {
        string id = data["Id"].ToString();
        int num = int.Parse(data["Num"].ToString());
        if (this.m_MsgType == CardRuneMsg.MsgType.eCard)
        {
            PreyCardRune prey = obj.GetComponent<PreyCardRune>();
            prey.SetCard1(id, num);
        }
        else
        {
            PreyCardRune prey = obj.GetComponent<PreyCardRune>();
            prey.SetRune1(id, num);
        }
    }

    /// <summary>
    /// Counts selected rune materials per RuneId, skipping ids not found in UserData, then adds the
    /// counts to m_RuneNum with 5-star types first, down to 1-star. A type whose star is outside 1
    /// to 5 is left out of m_RuneNum and so never shown.
    /// </summary>
    private void DoRuneNum()
    {
        m_RuneNum.Clear();
        m_RuneNumSort.Clear();
        foreach (string runeid in m_StrengthenOpData.m_strRuneMaterial)
        {
            UserRuneInfo userRune = UserData.Instance.Runes.GetUserRuneInfo(runeid);
            if (userRune != null)
            {
                if (m_RuneNumSort.ContainsKey(userRune.RuneId))
                {
                    m_RuneNumSort[userRune.RuneId]++;
                }
                else
                {
                    m_RuneNumSort[userRune.RuneId] = 1;
                }
            }
        }
        // One bucket per star level; copying the buckets in descending order sets the order in
        // which keys are added to m_RuneNum.
        Dictionary<string, int> sort5 = new Dictionary<string, int>();
        Dictionary<string, int> sort4 = new Dictionary<string, int>();
        Dictionary<string, int> sort3 = new Dictionary<string, int>();
        Dictionary<string, int> sort2 = new Dictionary<string, int>();
        Dictionary<string, int> sort1 = new Dictionary<string, int>();
        foreach (string key in m_RuneNumSort.Keys)
        {
            RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(key);
            if (info.Star == 5)
            {
                sort5[key] = m_RuneNumSort[key];
            }
            else if (info.Star == 4)
            {
                sort4[key] = m_RuneNumSort[key];
            }
            else if (info.Star == 3)
            {
                sort3[key] = m_RuneNumSort[key];
            }
            else if (info.Star == 2)
            {
                sort2[key] = m_RuneNumSort[key];
            }
            else if (info.Star == 1)
            {
                sort1[key] = m_RuneNumSort[key];
            }
        }
        foreach (string key in sort5.Keys)
        {
            m_RuneNum[key] = sort5[key];
        }
        foreach (string key in sort4.Keys)
        {
            m_RuneNum[key] = sort4[key];
        }
        foreach (string key in sort3.Keys)
        {
            m_RuneNum[key] = sort3[key];
        }
        foreach (string key in sort2.Keys)
        {
            m_RuneNum[key] = sort2[key];
        }
        foreach (string key in sort1.Keys)
        {
            m_RuneNum[key] = sort1[key];
        }
    }

    /// <summary>
    /// Card version of DoRuneNum: counts materials per CardId and adds 5-star types first. Cards
    /// whose star is outside 1 to 5 are left out of the list.
    /// </summary>
    private void DoCardNum()
    {
        m_CardNum.Clear();
        m_CardNumSort.Clear();
        foreach (string runeid in m_StrengthenOpData.m_strCardMaterial)
        {
            // Unknown user card ids are skipped, so a stale material id does not stop the count.
            UserCardInfo userRune = UserData.Instance.Cards.GetUserCardInfo(runeid);
            if (userRune != null)
            {
                if (m_CardNumSort.ContainsKey(userRune.CardId))
                {
                    m_CardNumSort[userRune.CardId]++;
                }
                else
                {
                    m_CardNumSort[userRune.CardId] = 1;
                }
            }
        }
        Dictionary<string, int> sort5 = new Dictionary<string, int>();
        Dictionary<string, int> sort4 = new Dictionary<string, int>();
        Dictionary<string, int> sort3 = new Dictionary<string, int>();
        Dictionary<string, int> sort2 = new Dictionary<string, int>();
        Dictionary<string, int> sort1 = new Dictionary<string, int>();
        foreach (string key in m_CardNumSort.Keys)
        {
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(key);
            if (info.Star == 5)
            {
                sort5[key] = m_CardNumSort[key];
            }
            else if (info.Star == 4)
            {
                sort4[key] = m_CardNumSort[key];
            }
            else if (info.Star == 3)
            {
                sort3[key] = m_CardNumSort[key];
            }
            else if (info.Star == 2)
            {
                sort2[key] = m_CardNumSort[key];
            }
            else if (info.Star == 1)
            {
                sort1[key] = m_CardNumSort[key];
            }
        }
        // Copying from the highest star down sets the order in which keys are added to m_CardNum.
        foreach (string key in sort5.Keys)
        {
            m_CardNum[key] = sort5[key];
        }
        foreach (string key in sort4.Keys)
        {
            m_CardNum[key] = sort4[key];
        }
        foreach (string key in sort3.Keys)
        {
            m_CardNum[key] = sort3[key];
        }
        foreach (string key in sort2.Keys)
        {
            m_CardNum[key] = sort2[key];
        }
        foreach (string key in sort1.Keys)
        {
            m_CardNum[key] = sort1[key];
        }
    }
}
