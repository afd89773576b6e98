/*
 * Screen for selling owned cards and runes for coins. The player's picks live as instance-id lists
 * in m_StrengthenOpData. SetStrengthenCard and SetStrengthenRune collapse those ids into per-type
 * counts ordered by star, rebuild one grid item per type and total the price, and SetPrice shows
 * the card and rune totals summed. The remove handlers edit the same lists and totals in place.
 * OnSell runs a chain of warning checks before SellCard posts both id lists to the server, and
 * OnSellResult credits the shown total, empties the lists and redraws both grids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SellMsg : MonoBehaviour
{

    /// <summary>
    /// Selection state shared with SelectInterface through OnSelectCard and OnSelectRune; its
    /// material lists hold instance ids, possibly several of the same card or rune type.
    /// </summary>
    private StrengthenOpData m_StrengthenOpData = new StrengthenOpData();

    public UIGrid m_MaterialCardGrid;
    public UIGrid m_MaterialRuneGrid;
    public GameObject m_objMaterialCard;
    public UILabel m_uilabCoin;
    public UILabel m_uilabPrice;
    /// <summary>
    /// Running sum of catalog price times count over m_CardNum; reset to 0 and rebuilt on every
    /// SetStrengthenCard, and reduced by OnRemoveCard.
    /// </summary>
    int m_n32CardPrice;
    int m_n32RunePrice;
    int m_n32Coins;
    public StringIDLabel m_strIDLabelCard;
    public StringIDLabel m_strIDLabelRune;
    /// <summary>
    /// m_RuneNum maps rune type id to count, only for stars 1 to 5, in display order; m_RuneNumSort
    /// is the unordered tally it is built from.
    /// </summary>
    private Dictionary<string, int> m_RuneNum = new Dictionary<string, int>();
    private Dictionary<string, int> m_RuneNumSort = new Dictionary<string, int>();
    /// <summary>
    /// Same pairing as the rune dictionaries, keyed by card type id.
    /// </summary>
    private Dictionary<string, int> m_CardNum = new Dictionary<string, int>();
    private Dictionary<string, int> m_CardNumSort = new Dictionary<string, int>();



    void Awake()
    {
        m_strIDLabelCard.stringID = "选择材料卡牌";
        m_strIDLabelRune.stringID = "选择材料符文";
    }

    void OnLoad(UISystem.LoadOperation op)
    {
        // The layer stays in its loading state until OnLoadOK is called in OnGetUserCardGroup.
        op.bInLoading = true;
        m_n32CardPrice = 0;
        m_n32RunePrice = 0;
        m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();

        UserData.Instance.RequestUserCardGroup();
        UserData.Instance.FirstTime = 1;
    }

    void OnRefresh(UISystem.LoadOperation op)                                       //刷新界面信息
    {
        m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();
        // Rebuilding both grids also recomputes both price totals from the current material lists.
        SetStrengthenCard(m_StrengthenOpData);
        SetStrengthenRune(m_StrengthenOpData);
    }

    void OnGetUserCardGroup(Response ret)
    {
        // OnLoadOK comes before the error check so loading ends even when the request fails; a
        // failed or network-error reply then leaves the screen.
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
    }

    /// <summary>
    /// 放入卡牌
    /// </summary>
    /// <param name="opData"></param>
    public void SetStrengthenCard(StrengthenOpData opData)
    {
        // 重置位置
        UIDraggablePanel panel = m_MaterialCardGrid.transform.parent.GetComponent<UIDraggablePanel>();
        // The scroll panel is reset on the next tick rather than now, after this frame's child
        // changes.
        GameClient.Instance.NextTick(new Callback(panel.ResetPosition));

        // 删除子ITEM
        for (int i = 0; i < m_MaterialCardGrid.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(m_MaterialCardGrid.transform.GetChild(i).gameObject);
        }
        m_MaterialCardGrid.transform.DetachChildren();
        m_n32CardPrice = 0;

        // Rebuilds m_CardNum from the current material list before any item is created.
        DoCardNum();

        // One item per card type showing its count; e.g. three copies of a type priced 100 add 300
        // to m_n32CardPrice.
        foreach (string m in this.m_CardNum.Keys)
        {
            GameObject card = (GameObject)GameObject.Instantiate(m_objMaterialCard);
            card.transform.parent = m_MaterialCardGrid.transform;
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;

            PreyCardRune PCR = card.GetComponent<PreyCardRune>();
            PCR.SetCard1(m, m_CardNum[m]);
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(m);
            m_n32CardPrice += info.Price * m_CardNum[m];
        }

        // SetPrice adds the rune total too, so the label always shows the sum of both grids.
        SetPrice();

        // 更新容器
        m_MaterialCardGrid.Reposition();

    }

    /// <summary>
    /// 放入符文
    /// </summary>
    /// <param name="opData"></param>
    public void SetStrengthenRune(StrengthenOpData opData)
    {
        // 重置位置
        UIDraggablePanel panel = m_MaterialRuneGrid.transform.parent.GetComponent<UIDraggablePanel>();
        GameClient.Instance.NextTick(new Callback(panel.ResetPosition));

        // 删除子ITEM
        for (int i = 0; i < m_MaterialRuneGrid.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(m_MaterialRuneGrid.transform.GetChild(i).gameObject);
        }
        m_MaterialRuneGrid.transform.DetachChildren();
        m_n32RunePrice = 0;

        DoRuneNum();
        foreach (string m in this.m_RuneNum.Keys)
        {
            GameObject card = (GameObject)GameObject.Instantiate(m_objMaterialCard);
            card.transform.parent = m_MaterialRuneGrid.transform;
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;
            PreyCardRune PCR = card.GetComponent<PreyCardRune>();
            PCR.SetRune1(m, m_RuneNum[m]);

            RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(m);
            m_n32RunePrice += info.Price * m_RuneNum[m];
        }
        SetPrice();

        // 更新容器
        m_MaterialRuneGrid.Reposition();
    }


    /// <summary>
    /// 符文排序
    /// </summary>
    /// <returns></returns>
    void DoRuneNum()
    {
        m_RuneNum.Clear();
        m_RuneNumSort.Clear();
        // Tallies instance ids by rune type; ids for which GetUserRuneInfo returns null are
        // skipped, so they are neither shown nor priced, though they stay in the list.
        foreach (string id in m_StrengthenOpData.m_strRuneMaterial)
        {
            UserRuneInfo temp = UserData.Instance.Runes.GetUserRuneInfo(id);
            if (temp != null)
            {
                if (m_RuneNumSort.ContainsKey(temp.RuneId))
                {
                    m_RuneNumSort[temp.RuneId]++;
                }
                else
                {
                    m_RuneNumSort[temp.RuneId] = 1;
                }
            }
        }
        // Buckets by star so m_RuneNum receives five-star types first and one-star last; a type
        // whose Star is outside 1 to 5 lands in no bucket and is dropped from display and price.
        Dictionary<string, int> StarFive = new Dictionary<string, int>();
        Dictionary<string, int> StarFour = new Dictionary<string, int>();
        Dictionary<string, int> StarThree = new Dictionary<string, int>();
        Dictionary<string, int> StarTwo = new Dictionary<string, int>();
        Dictionary<string, int> StarOne = new Dictionary<string, int>();
        foreach (string m in m_RuneNumSort.Keys)
        {
            RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(m);

            if (info.Star == 5)
            {
                StarFive[m] = m_RuneNumSort[m];
            }
            else if (info.Star == 4)
            {
                StarFour[m] = m_RuneNumSort[m];
            }
            else if (info.Star == 3)
            {
                StarThree[m] = m_RuneNumSort[m];
            }
            else if (info.Star == 2)
            {
                StarTwo[m] = m_RuneNumSort[m];
            }
            else if (info.Star == 1)
            {
                StarOne[m] = m_RuneNumSort[m];
            }
        }
        // Copying the buckets in descending star order gives the insertion order that
        // SetStrengthenRune enumerates for layout.
        foreach (string m in StarFive.Keys)
        {
            m_RuneNum[m] = StarFive[m];
        }
        foreach (string n in StarFour.Keys)
        {
            m_RuneNum[n] = StarFour[n];
        }
        foreach (string o in StarThree.Keys)
        {
            m_RuneNum[o] = StarThree[o];
        }
        foreach (string p in StarTwo.Keys)
        {
            m_RuneNum[p] = StarTwo[p];
        }
        foreach (string q in StarOne.Keys)
        {
            m_RuneNum[q] = StarOne[q];
        }
    }

    /// <summary>
    /// 卡牌排序
    /// </summary>
    /// <returns></returns>
    void DoCardNum()
    {
        // Same tally-and-bucket scheme as DoRuneNum, keyed by card type id.
        m_CardNum.Clear();
        m_CardNumSort.Clear();
        foreach (string id in m_StrengthenOpData.m_strCardMaterial)
        {
            UserCardInfo temp = UserData.Instance.Cards.GetUserCardInfo(id);
            if (temp != null)
            {
                if (m_CardNumSort.ContainsKey(temp.CardId))
                {
                    m_CardNumSort[temp.CardId]++;
                }
                else
                {
                    m_CardNumSort[temp.CardId] = 1;
                }
            }
        }
        Dictionary<string, int> StarFive = new Dictionary<string, int>();
        Dictionary<string, int> StarFour = new Dictionary<string, int>();
        Dictionary<string, int> StarThree = new Dictionary<string, int>();
        Dictionary<string, int> StarTwo = new Dictionary<string, int>();
        Dictionary<string, int> StarOne = new Dictionary<string, int>();

        foreach (string m in m_CardNumSort.Keys)
        {
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(m);
            if (info.Star == 5)
            {
                StarFive[m] = m_CardNumSort[m];
            }
            else if (info.Star == 4)
            {
                StarFour[m] = m_CardNumSort[m];
            }
            else if (info.Star == 3)
            {
                StarThree[m] = m_CardNumSort[m];
            }
            else if (info.Star == 2)
            {
                StarTwo[m] = m_CardNumSort[m];
            }
            else if (info.Star == 1)
            {
                StarOne[m] = m_CardNumSort[m];
            }
        }
        foreach (string m in StarFive.Keys)
        {
            m_CardNum[m] = StarFive[m];
        }
        foreach (string n in StarFour.Keys)
        {
            m_CardNum[n] = StarFour[n];
        }
        foreach (string o in StarThree.Keys)
        {
            m_CardNum[o] = StarThree[o];
        }
        foreach (string p in StarTwo.Keys)
        {
            m_CardNum[p] = StarTwo[p];
        }
        foreach (string q in StarOne.Keys)
        {
            m_CardNum[q] = StarOne[q];
        }
    }

    void SetPrice()
    {
        // e.g. cards 300 plus runes 50 shows 350.
        m_uilabPrice.text = (m_n32CardPrice + m_n32RunePrice).ToString();
    }

    int calculateCradCoins(string id)
    {
        // Catalog price of one instance: resolves the instance id to its card type, then reads
        // that type's Price.
        UserCardInfo temp = UserData.Instance.Cards.GetUserCardInfo(id);
        CardInfo temp1 = Singleton<CardDataBase>.Instance.GetCardForID(temp.CardId);
        return temp1.Price;
    }

    int calculateRuneCoins(string id)
    {
        UserRuneInfo temp = UserData.Instance.Runes.GetUserRuneInfo(id);
        RuneInfo temp1 = Singleton<RuneDataBase>.Instance.GetRuneForID(temp.RuneId);
        return temp1.Price;
    }

    //删除卡牌
    void OnRemoveCard(string id)
    {
        // id is compared against m_CardNum keys, which are card type ids, not instance ids.
        if (m_CardNum.ContainsKey(id))
        {
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
            m_n32CardPrice -= info.Price * m_CardNum[id];
            // Removes one instance per counted copy; each pass drops the first list entry whose
            // type matches. The break is required because removing from a List during foreach
            // makes the next iteration throw.
            for (int j = 0; j < m_CardNum[id]; j++)
            {
                foreach (string m in m_StrengthenOpData.m_strCardMaterial)
                {
                    UserCardInfo temp = UserData.Instance.Cards.GetUserCardInfo(m);
                    if (temp.CardId == id)
                    {
                        m_StrengthenOpData.m_strCardMaterial.Remove(m);
                        break;
                    }
                }
            }
            m_CardNum.Remove(id);
        }
        m_MaterialCardGrid.repositionNow = true;
        SetPrice();
    }

    //删除符文
    void OnRemoveRune(string id)
    {
        if (m_RuneNum.ContainsKey(id))
        {
            // Same per-copy removal as OnRemoveCard; here the price is subtracted after the list
            // edit, which gives the same result since m_RuneNum[id] is still present.
            for (int j = 0; j < m_RuneNum[id]; j++)
            {
                foreach (string m in this.m_StrengthenOpData.m_strRuneMaterial)
                {
                    UserRuneInfo temp = UserData.Instance.Runes.GetUserRuneInfo(m);
                    if (temp.RuneId == id)
                    {
                        m_StrengthenOpData.m_strRuneMaterial.Remove(m);
                        break;
                    }
                }
            }
            RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(id);
            m_n32RunePrice -= info.Price * m_RuneNum[id];
            m_RuneNum.Remove(id);
        }
        m_MaterialRuneGrid.repositionNow = true;
        SetPrice();
    }

    //确认卖卡
    void OnSell()
    {

        // Checks run in a fixed order and only the first match opens a dialog: locked card (notice
        // only, sale stopped), food race, evolved card, elite card, elite rune; each confirmation
        // routes to SellCard.
        foreach (string m in m_StrengthenOpData.m_strCardMaterial)
        {
            UserCardInfo temp = UserData.Instance.Cards.GetUserCardInfo(m);
            // The lock list is keyed by the instance's UserCardId; any locked card blocks the
            // whole sale with no option to confirm.
            if (UserData.Instance.cardLockList.ContainsKey(temp.UserCardId))
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (GameObject layer) =>
                {
                    Alpha_MsgBox alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();

                    alpha_MsgBox.Init("LockInfo", "dialog_sclose");
                });
                return;
            }
        }

        foreach (string m in m_StrengthenOpData.m_strCardMaterial)
        {
            UserCardInfo temp = UserData.Instance.Cards.GetUserCardInfo(m);
            CardInfo temp1 = Singleton<CardDataBase>.Instance.GetCardForID(temp.CardId);
            // Race is stored as a string and parsed here before comparing with CardRace.Race_Food.
            if (int.Parse(temp1.Race) == CardRace.Race_Food)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", (GameObject layer) =>
                {
                    Agree_Cancel_MsgBox agree_Cancel_MsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();

                    agree_Cancel_MsgBox.Init("SellCardHasFoodOrGold");
                    agree_Cancel_MsgBox.SetCallback(SellCard);
                });
                return;
            }
        }
        for (int i = 0; i < m_StrengthenOpData.m_strCardMaterial.Count; i++)
        {
            UserCardInfo temp = UserData.Instance.Cards.GetUserCardInfo(m_StrengthenOpData.m_strCardMaterial[i]);

            // Any card with Evolution of 1 or more asks for confirmation through the input-style
            // box.
            if (temp.Evolution >= 1)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Input_Agree_Cancel_MsgBox", (GameObject layer) =>
                {
                    Agree_Cancel_MsgBox agree_Cancel_MsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();

                    agree_Cancel_MsgBox.Init();
                    agree_Cancel_MsgBox.SetCallback(SellCard);
                });
                return;
            }
        }
        if (haveEliteStarCard() == true)
        {

            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", (GameObject layer) =>
            {
                Agree_Cancel_MsgBox agree_Cancel_MsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();

                agree_Cancel_MsgBox.Init("四星符文卡牌出售提示");
                agree_Cancel_MsgBox.SetCallback(SellCard);
            });
            return;
        }
        if (haveEliteStarRune() == true)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", (GameObject layer) =>
            {
                Agree_Cancel_MsgBox agree_Cancel_MsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();

                agree_Cancel_MsgBox.Init("四星符文卡牌出售提示");
                agree_Cancel_MsgBox.SetCallback(SellCard);
            });
            return;
        }
        // No warning applied, so the sale is sent as if confirmed.
        SellCard(1);
    }

    void SellCard(int ret)
    {
        // Dialog callbacks pass the chosen button; only 1 sends the request.
        if (ret == 1)
        {
            WWWForm form = new WWWForm();
            // Both lists go out as underscore-joined instance ids, e.g. "a_b" for two cards; an
            // empty list sends an empty field.
            form.AddField("Cards", getPreyCards());
            form.AddField("Runes", getPreyRunes());

            HttpClient.Instance.Request("card.php?do=SaleCardRunes", form, OnSellResult);
        }
    }

    void OnSellResult(Response ret)
    {
        DebugLog.Log("----------  " + ret.ToJson());
        if (ret.Success)
        {

            // Coins are credited locally from the displayed totals rather than read from the
            // reply.
            UserData.Instance.Info.Coins += m_n32CardPrice + m_n32RunePrice;

            // Clearing the lists before the rebuild leaves both grids empty and both totals at 0.
            m_StrengthenOpData.m_strCardMaterial.Clear();
            m_StrengthenOpData.m_strRuneMaterial.Clear();

            m_n32CardPrice = 0;
            m_n32RunePrice = 0;

            SetStrengthenCard(m_StrengthenOpData);
            SetStrengthenRune(m_StrengthenOpData);

            SetPrice();

            m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();
        }
    }

    /// <summary>
    /// True if any selected card has Star 4 or more or Level 6 or more; an empty list gives false.
    /// </summary>
    private bool haveEliteStarCard()
    {
        for (int i = 0; i < m_StrengthenOpData.m_strCardMaterial.Count; i++)
        {
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_StrengthenOpData.m_strCardMaterial[i]);
            CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);

            if (cardInfo.Star >= 4)
            {

                return true;
            }

            if (userCardInfo.Level >= 6)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runes are judged by star only, 4 or more.
    /// </summary>
    private bool haveEliteStarRune()
    {
        for (int i = 0; i < m_StrengthenOpData.m_strRuneMaterial.Count; i++)
        {
            UserRuneInfo userCardInfo = UserData.Instance.Runes.GetUserRuneInfo(m_StrengthenOpData.m_strRuneMaterial[i]);
            RuneInfo cardInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(userCardInfo.RuneId);

            if (cardInfo.Star >= 4)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The picker gets the shared m_StrengthenOpData and SetStrengthenCard as its callback, so
    /// choices made there land in m_strCardMaterial and redraw this grid.
    /// </summary>
    void OnSelectCard()
    {
        UISystem.Instance.CreateLayer("StrengthenRoom/SelectInterface", (GameObject layer) =>
        {
            SelectInterface selectInterface = layer.GetComponent<SelectInterface>();
            selectInterface.Init(m_StrengthenOpData, SelectInterface.InterfaceType.eCardMaterial, SetStrengthenCard, 2);

        });
    }

    void OnSelectRune()
    {
        UISystem.Instance.CreateLayer("StrengthenRoom/SelectInterface", (GameObject layer) =>
        {
            SelectInterface selectInterface = layer.GetComponent<SelectInterface>();
            selectInterface.Init(m_StrengthenOpData, SelectInterface.InterfaceType.eRuneMaterial, SetStrengthenRune, 2);

        });
    }

    void OnClickBackButton()
    {
        UserData.Instance.FirstTime = 1;

        UISystem.Instance.Backward(this.gameObject);
    }


    /// <summary>
    /// Puts "_" only between entries: ["a","b","c"] gives "a_b_c", one entry gives itself, none
    /// gives an empty string.
    /// </summary>
    string getPreyCards()
    {
        string cards = string.Empty;

        for (int i = 0; i < m_StrengthenOpData.m_strCardMaterial.Count; i++)
        {
            if (i != 0)
            {
                cards += "_";
            }
            cards += m_StrengthenOpData.m_strCardMaterial[i];
        }

        return cards;
    }

    string getPreyRunes()
    {
        string runes = string.Empty;

        for (int i = 0; i < m_StrengthenOpData.m_strRuneMaterial.Count; i++)
        {
            if (i != 0)
            {
                runes += "_";
            }
            runes += m_StrengthenOpData.m_strRuneMaterial[i];
        }

        return runes;
    }
}
