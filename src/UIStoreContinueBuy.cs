/*
 * This page shows the cards received from a store purchase and lets the player buy the same goods
 * again. SetCards stores the owning UIStore, the goods ID and the three prices. It then fills the
 * grid with one tile per distinct card, ordered by the star comparer and showing each card's
 * count. It also opens a share box for each card with 5 or more stars. A repeat purchase first
 * checks each nonzero price against the player's balance, then posts the goods ID. NetRBuy writes
 * the returned balances into UserData and either redraws at once or plays the card reveal and
 * redraws afterwards in OnGUIEndShowCards.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStoreContinueBuy : MonoBehaviour
{
    private string m_strGoodsID;
    private string m_strCards;
    public GameObject m_StoreCard;
    public UIDraggablePanel m_UIDraggablePanel;
    public UIGrid m_UIGrid;
    private string m_strSelectID;
    private string m_strCardIDs;
    private int m_n32CutCoins;
    private int m_n32CutCash;
    private int m_n32CutTicket;

    public UILabel m_labelCoins;
    public UILabel m_labelCash;
    public UILabel m_labelTicket;
	private UIStore m_UIStore;

    public UIButton m_ButtonBuy;
    private int _id;
	public static bool _bTwitter = false;
    /// <summary>
    /// Fills the three currency labels from the user's current balances.
    /// </summary>
    void OnLoad(UISystem.LoadOperation op)
    {
        m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();

        if (m_ButtonBuy!=null)
        {
            Debug.Log("exist");
        }
    }

    public void HideBuyButton()
    {
        if(m_ButtonBuy != null)
        {
            m_ButtonBuy.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// SetCards must run before NetSBuy and NetRBuy, because they read the goods ID, the prices and
	/// m_UIStore stored here.
	/// </summary>
	public void SetCards( UIStore store, string strCards, string id, int coins, int cash, int ticket) 
	{
		m_UIStore = store;
		m_strGoodsID = id;
		m_n32CutCoins = coins;
		m_n32CutCash = cash;
		m_n32CutTicket = ticket;

        UpdateCardList(strCards);
		
		ShowBlogMsg(strCards);
	}
    void UpdateCardList(string strCards)
    {
        // Destroy only takes effect at the end of the frame, so the children are also detached.
        // Otherwise the old tiles would still be children when Reposition runs below.
        for (int a = 0; a < m_UIGrid.transform.childCount; a++)
        {
            Destroy(m_UIGrid.transform.GetChild(a).gameObject);
        }
        m_UIGrid.transform.DetachChildren();

        Dictionary<string, int> dicCards = SoftCardsDic(strCards);
        // Tiles are added in the order the dictionary enumerates its keys; SoftCardsDic inserts
        // those keys in star-sorted order.
        foreach (string id in dicCards.Keys)
        {
            GameObject card = Instantiate(m_StoreCard) as GameObject;

            // After parenting, the local position and scale are reset so each instance starts at
            // the grid origin at unit scale before Reposition lays it out.
            card.transform.parent = m_UIGrid.transform;
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;

            StoreCard storeCard = card.GetComponent<StoreCard>();
            storeCard.SetCardID(id);
            storeCard.setNum(dicCards[id].ToString());
        }
        m_UIDraggablePanel.ResetPosition();
        m_UIGrid.repositionNow = true;
        m_UIGrid.Reposition();

        // This guide event fires on every rebuild of the list, including after each repeat
        // purchase.
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterCountineBuyCard);

    }
    void NetSBuy()
    {
        // Each price is checked only when it is above zero. The first shortfall opens a message
        // box and returns before any request is sent. Coins and tickets use Alpha_MsgBox; cash
        // uses Cancel_Buy_MsgBox.
        if (m_n32CutCoins > 0)
        {
            if (UserData.Instance.Info.Coins < m_n32CutCoins)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",
                    delegate(GameObject layer)
                    {
                        Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
                        box.Init("没有足够的金币", null);
                    });

                return;
            }
        }

        if (m_n32CutCash > 0)
        {
            if (UserData.Instance.Info.Cash < m_n32CutCash)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Cancel_Buy_MsgBox",
                    delegate(GameObject layer)
                    {
                        Cancel_Buy_MsgBox box = layer.GetComponent<Cancel_Buy_MsgBox>();
                        box.Init("没有足够的游戏币");
                    });
                return;
            }
        }

        if (m_n32CutTicket > 0)
        {
            if (UserData.Instance.Info.Ticket < m_n32CutTicket)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",
                    delegate(GameObject layer)
                    {
                        Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
                        box.Init("你还没有魔幻劵", "dialog_sclose");
                    });
                return;
            }
        }

        // The loading overlay is cleared by NetRBuy on both success and failure.
        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        form.AddField("version", "new");
        form.AddField("GoodsId", m_strGoodsID);
        HttpClient.Instance.Request(Url.SHOP_NEW_BUYGOODS, form, NetRBuy);

    }

    void NetRBuy(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            // Balances are read with int.Parse, which throws if the server sends a value that is
            // not an integer.
            UserData.Instance.Info.Coins = int.Parse(ret.Data["CoinsAfter"].ToString());
            UserData.Instance.Info.Cash = int.Parse(ret.Data["CashAfter"].ToString());
            UserData.Instance.Info.Ticket = int.Parse(ret.Data["TicketAfter"].ToString());

            m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
            m_labelCash.text = UserData.Instance.Info.Cash.ToString();
            m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();

			m_UIStore.AddBuyGoodsCount(m_strGoodsID);

			// The new card IDs are kept in a field so OnGUIEndShowCards can use them after the
			// reveal finishes.
			m_strCardIDs = ret.Data["CardIds"].ToString();

            // When the store's Skip flag is set, the reveal is skipped and the list is redrawn
            // immediately; otherwise TiptopCardDetails plays it and calls OnGUIEndShowCards at the
            // end.
            if (m_UIStore.Skip)
            {
				UpdateCardList(m_strCardIDs);
				
				ShowBlogMsg(m_strCardIDs);

            }else
            {
				TiptopCardDetails.CreateBaseCards(m_strCardIDs, true, OnGUIEndShowCards);
            }
        }
        else
        {
            // A failed purchase leaves the page through OnGUIRetrun, which also fires the return
            // guide event.
            OnGUIRetrun();
        }
    }

	void OnGUIEndShowCards( string id, int btnid )
	{
		// Button id 3 sets Skip on the store, so later purchases through this store skip the
		// reveal.
		if (btnid == 3) 
		{
			m_UIStore.Skip = true;
		}

		UpdateCardList(m_strCardIDs);
		
		ShowBlogMsg(m_strCardIDs);
	}
    
    void OnGUIContinueBuy()
    {
        NetSBuy();
    }

    void OnGUIRetrun()
    {
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickReturnToCardBagViewFromCountineBuyCard);
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// The argument is ignored; this goes back without the guide event that OnGUIRetrun sends.
    /// </summary>
    void OnGUIBtnRetrun(int ret)
    {
        UISystem.Instance.Backward(gameObject);
    }

	/// <summary>
	/// The check runs over every ID in the string, duplicates included, so two copies of the same
	/// 5-star card open two boxes. Boxes appear only when showAD is 0 or 2. Each box gets the
	/// card's star count, its name and the user's invite code.
	/// </summary>
	void ShowBlogMsg( string strCards )
	{
		//外面传入的cards是没有经过排序的
		string[] cards = strCards.Split('_');
		for( int a = 0; a < cards.Length; a++ )
		{
			CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(cards[a]);
			if ( info.Star >= 5 )
			{
                if (UserData.Instance.Info.showAD == 0 || UserData.Instance.Info.showAD == 2)
                {
                    UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
                    {
                        SoftBlogMsgBox sbox = layer.GetComponent<SoftBlogMsgBox>();
                        SoftBlogMsgBox._bType = true;
                        layer.AddComponent<TwitterShare>();
                        TwitterShare.m_instant.m_ConsumerKey    = "YOUR_TWITTER_CONSUMER_KEY";
                        TwitterShare.m_instant.m_ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
                        string[] param = new string[3];
                        param[0] = info.Star.ToString();
                        param[1] = info.CardName;
                        param[2] = UserData.Instance.Info.InviteCode;
                        sbox.Init("Push_facebook2_arc", param, "M");
                    });
                }
			}
		}
	}
    /// <summary>
    /// Returns the same IDs reordered by CardInfo.ComparerByStar, with duplicates kept. The split
    /// array is overwritten in place with the sorted IDs.
    /// </summary>
    string[] SoftCards( string strCard )
    {
        string[] cards = strCard.Split('_');

        SortList<CardInfo> cardList = new SortList<CardInfo>(new CardInfo.ComparerByStar());

        for (int a = 0; a < cards.Length; a++)
        {
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(cards[a]);
            cardList.Add(info);
        }

        CardInfo[] newCardList = cardList.ToArray();
        for (int a = 0; a < cards.Length; a++)
        {
            cards[a] = newCardList[a].CardId;
        }

        return cards;
    }
    Dictionary<string, int> SoftCardsDic(string strCard)//用卡片的ID做Key，Value为同一个ID卡片的数量
    {
        Dictionary<string, int> dicTemp = new Dictionary<string, int>();
        string[] cards = strCard.Split('_');

        SortList<CardInfo> cardList = new SortList<CardInfo>(new CardInfo.ComparerByStar());

        for (int a = 0; a < cards.Length; a++)
        {
            // Each distinct ID is looked up and sorted only once; repeats just raise its count.
            // For example, "a_b_a" yields a with 2 and b with 1.
            if (!dicTemp.ContainsKey(cards[a]))
            {
                CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(cards[a]);
                cardList.Add(info);
                dicTemp.Add(cards[a], 1);
            }
            else
            {
                dicTemp[cards[a]]++;
            }
        }
        CardInfo[] newCardList = cardList.ToArray();
        // The result is rebuilt in sorted order so that enumerating it gives the star-sorted tile
        // order.
        Dictionary<string, int> dicReturn = new Dictionary<string, int>();
        for (int a = 0; a < newCardList.Length; a++)
        {
            dicReturn.Add(newCardList[a].CardId, dicTemp[newCardList[a].CardId]);
        }

        return dicReturn;
    }
}
