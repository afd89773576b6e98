/*
 * Drives a shop screen: on load it requests the goods list from the server, wraps each JSON entry
 * in a Goods object and spawns one UIStoreElement per item, then handles selection and purchase.
 * Goods are held in m_dictGoods and their views in m_dictGoodsElement, both keyed by GoodsId,
 * while m_strSelectID names the item that the buy handlers and their confirmation callbacks read
 * when they run. A purchase goes from a click handler through optional balance checks and
 * confirmation boxes to NetSBuy, whose reply NetRBuy updates the balance labels, raises the item's
 * Count and shows either a card reveal or a continue-buy layer.
 * UserData.Instance.GuideBuild11Start switches the endpoints used, and guide events are raised at
 * several steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UIStore : MonoBehaviour
{
    /// <summary>
    /// View over one goods entry from the server reply; each property reads its key from the
    /// wrapped JsonData on every access and falls back to a default when the key is absent ("0" for
    /// strings, 0 for numbers, 1 for Discount). Numeric values go through ToString and int.Parse,
    /// so a value that is not integer text throws FormatException. The few setters write back into
    /// the same JsonData object.
    /// </summary>
    public class Goods
    {
        /// <summary>
        /// Not read from the JSON; NetRGetGoods sets it from the list the entry came from, and
        /// AddGoods uses it to pick the big prefab and the grid.
        /// </summary>
        private bool		m_isNew			= false;
        private JsonData	m_jsonData;

        public Goods(JsonData data)
        {
            m_jsonData		= data;
        }

        public string GoodsId
        {
            get
            {
                if (m_jsonData.Contains("GoodsId"))
                {
                    return m_jsonData["GoodsId"].ToString();
                }
                else
                {
                    // A missing id reads as "0", so two entries without GoodsId would share that
                    // key in m_dictGoods, where Add throws on the second.
                    return "0";
                }
            }
        }

        public string Name
        {
            get
            {
                if (m_jsonData.Contains("Name"))
                {
                    return m_jsonData["Name"].ToString();
                }
                else
                {
                    return "0";
                }
            }
        }

        public string Content
        {
            get
            {
                if (m_jsonData.Contains("Content"))
                {
                    return m_jsonData["Content"].ToString();
                }
                else
                {
                    return "0";
                }
            }
        }

        public int Coins
        {
            get
            {
                if (m_jsonData.Contains("Coins"))
                {
                    return int.Parse(m_jsonData["Coins"].ToString());
                }
                else
                {
                    return 0;
                }
            }
        }

        public int Cash
        {
            get
            {
                if (m_jsonData.Contains("Cash"))
                {
                    return int.Parse(m_jsonData["Cash"].ToString());
                }
                else
                {
                    return 0;
                }
            }
        }

        public string Avatar
        {
            get
            {
                if (m_jsonData.Contains("Avatar"))
                {
                    return m_jsonData["Avatar"].ToString();
                }
                else
                {
                    return "0";
                }
            }
        }

        public int Ticket
        {
            get
            {
                if (m_jsonData.Contains("Ticket"))
                {
                    return int.Parse(m_jsonData["Ticket"].ToString());
                }
                else
                {
                    return 0;
                }
            }
        }

        public int CoolDown
        {
            get
            {
                if (m_jsonData.Contains("CoolDown"))
                {
                    return int.Parse(m_jsonData["CoolDown"].ToString());
                }
                else
                {
                    return 0;
                }
            }
        }

        public int FreeTimes
        {
            get
            {
                if (m_jsonData.Contains("FreeTimes"))
                {
                    return int.Parse(m_jsonData["FreeTimes"].ToString());
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Skips the write when the value is unchanged, so an entry without the key does
                // not gain one when set to 0.
                if (FreeTimes == value)
                {
                    return;
                }
                m_jsonData["FreeTimes"] = value;
            }
        }

        public int MaxFreeTimes
        {
            get
            {
                if (m_jsonData.Contains("MaxFreeTimes"))
                {
                    return int.Parse(m_jsonData["MaxFreeTimes"].ToString());
                }
                else
                {
                    return 0;
                }
            }
        }

        public int RemainTime
        {
            get
            {
                if (m_jsonData.Contains("RemainTime"))
                {
                    return int.Parse(m_jsonData["RemainTime"].ToString());
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (RemainTime == value)
                {
                    return;
                }
                m_jsonData["RemainTime"] = value;
            }
        }
		
		
		/// <summary>
		/// A missing Discount reads as 1, which is the value the free-purchase and continue-buy
		/// checks require, so entries without this key can take those paths.
		/// </summary>
		public int Discount
        {
            get
            {
                if (m_jsonData.Contains("Discount"))
                {
                    return int.Parse(m_jsonData["Discount"].ToString());
                }
                else
                {
                    return 1;
                }
            }
        }

        public bool isNewGoods
        {
            get
            {
                return m_isNew;
            }
            set
            {
                m_isNew = value;
            }
        }

        /// <summary>
        /// Raised by one after each successful purchase in AddBuyGoodsCount; the buy handlers
        /// multiply it by Add to raise the balance they require.
        /// </summary>
        public int Count
        {
            get
            {
                if (m_jsonData.Contains("Count"))
                {
                    return int.Parse(m_jsonData["Count"].ToString());
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Stored as text, unlike the other setters; the getter parses it back, so either
                // form reads the same.
                m_jsonData["Count"] = value.ToString();
            }
        }

        /// <summary>
        /// Extra price per earlier purchase: balances are checked against base price + Add * Count,
        /// e.g. Cash 100, Add 10, Count 3 needs at least 130.
        /// </summary>
        public int Add
        {
            get
            {
                if (m_jsonData.Contains("Add"))
                {
                    return int.Parse(m_jsonData["Add"].ToString());
                }
                else
                {
                    return 0;
                }
            }
        }
    }

    /// <summary>
    /// Balance labels, filled on load and refresh and after each successful purchase.
    /// </summary>
    public UILabel					m_labelCoins;
    public UILabel					m_labelCash;
    public UILabel					m_labelTicket;

    /// <summary>
    /// Used by AddGoods for goods that are not new; those go under m_UITable.
    /// </summary>
    public GameObject				m_GoodsNewElement	= null;
    public GameObject				m_GoodsElement		= null;
	/// <summary>
	/// Prefab for new goods, parented under m_UIGrid.
	/// </summary>
	public GameObject				m_GoodsBigElement	= null;
	 
	public UITable 					m_UITable			= null;
	public UIGrid 					m_UIGrid			= null;

    /// <summary>
    /// Goods keyed by GoodsId, cleared and rebuilt on every successful goods reply.
    /// </summary>
    private Dictionary<string, Goods>				m_dictGoods			= new Dictionary<string, Goods>();
    /// <summary>
    /// Spawned element per GoodsId, filled only when AddGoods runs, so refreshes with _show set
    /// leave it pointing at the existing elements.
    /// </summary>
    private Dictionary<string, UIStoreElement>		m_dictGoodsElement	= new Dictionary<string, UIStoreElement>();

    /// <summary>
    /// GoodsId of the selected item; the buy handlers and confirmation callbacks look it up in
    /// m_dictGoods when they run, so it must still be a key at that time.
    /// </summary>
    private string					m_strSelectID;
    /// <summary>
    /// Card id text from the last purchase reply, passed to the card reveal and to the continue-buy
    /// layer.
    /// </summary>
    private string					m_strCardIDs;
	
	/// <summary>
	/// Amounts passed to the last NetSBuy call; each caller shown passes a non-zero value in at
	/// most one of the three.
	/// </summary>
	private int						m_n32CutCoins;
    private int						m_n32CutCash;
    private int						m_n32CutTicket;
	
	/// <summary>
	/// Once set, NetRBuy skips the card reveal and opens the continue-buy layer directly;
	/// OnGUIEndShowCards sets it when the reveal closes with button 3, and Skip exposes it to other
	/// components.
	/// </summary>
	private bool					m_bSkip		= false;

    /// <summary>
    /// Reports the shop opening to both analytics interfaces when the component first starts.
    /// </summary>
    private void Start()
    {
        MixpanelControlInterface.Instance.SendEvent("shop_open");
        FlurryControlInterface.flurryTrackEvent("shop_open");
    }
    public bool Skip
    {
        get { return m_bSkip; }
        set { m_bSkip = value; }
    }
    /// <summary>
    /// Load hook: bInLoading keeps the load open until NetRGetGoods calls OnLoadOK on the reply,
    /// and the labels are filled from cached user data before the goods request goes out.
    /// </summary>
    private void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading						= true;
        m_labelCoins.text					= UserData.Instance.Info.Coins.ToString();
        m_labelCash.text					= UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text					= UserData.Instance.Info.Ticket.ToString();
        if (GameClient.Instance.m_strLanguage == "ZH_CN")
        {
            m_UITable.padding.y = 15;
        }
        NetSGetGoods();
        // Replaces the whole padding vector, y being -10 while the guide flag is set and 0
        // otherwise.
        if (UserData.Instance.GuideBuild11Start)
        {
            m_UITable.padding       = new Vector2(20.0f, -10.0f);
        }
        else
        {
            m_UITable.padding       = new Vector2(20.0f, 0.0f);
        }
    }
    /// <summary>
    /// Re-reads balances into the labels, returning early while user info is null.
    /// </summary>
    private void OnRefresh(UISystem.LoadOperation op)
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }
        m_labelCoins.text					= UserData.Instance.Info.Coins.ToString();
        m_labelCash.text					= UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text					= UserData.Instance.Info.Ticket.ToString();
    }

	/// <summary>
	/// When true, goods replies update existing elements through SetStoreElementCd broadcasts
	/// instead of spawning new ones; set by the refreshes that follow a purchase.
	/// </summary>
	bool _show = false;
    /// <summary>
    /// Sets _show after sending the request; the flag is read only in NetRGetGoods.
    /// </summary>
    private void NetSGetGoods(bool show)
    {
        NetSGetGoods();
        _show = show;
    }
    /// <summary>
    /// Requests the goods list; the guide flag picks the guide endpoint, and NetRGetGoods skips the
    /// newgood list while the same flag is set.
    /// </summary>
    private void NetSGetGoods()
    {
        WWWForm form1						= new WWWForm();
        form1.AddField("version", "new");
        if (UserData.Instance.GuideBuild11Start)
        {
            HttpClient.Instance.Request(Url.SHOP_GUIDE_GETGOODS, form1, NetRGetGoods);
        }
        else
        {
            HttpClient.Instance.Request(Url.SHOP_NEW_GETGOODS, form1, NetRGetGoods);
        }
        
    }
	
    /// <summary>
    /// Ends the loading state before anything else, so the screen is released on every outcome; a
    /// network error or failed reply closes the screen with Backward. On success the goods
    /// dictionary is rebuilt from the newgood list (skipped during the build guide) and then the
    /// oldgood list, and elements are either spawned by AddGoods or, when _show is set, refreshed
    /// by broadcasting each new Goods to SetStoreElementCd.
    /// </summary>
    private void NetRGetGoods(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        if (!ret.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        if (ret.Success)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterShop);
            DebugLog.Log(ret.ToJson());
            m_dictGoods.Clear();
            Dictionary<string, JsonData> jsonDatas = new Dictionary<string, JsonData>(ret.Data["newgood"].Count + ret.Data["oldgood"].Count);
            int id = 0;
            if (!UserData.Instance.GuideBuild11Start)
            {
                for (; id < ret.Data["newgood"].Count; id++)
                {
                    Goods good = new Goods(ret.Data["newgood"][id]);
                    good.isNewGoods = true;
                    // Add throws if two entries share a GoodsId, across both lists too, since both
                    // fill the same dictionary.
                    m_dictGoods.Add(good.GoodsId, good);
                    jsonDatas.Add(good.GoodsId, ret.Data["newgood"][id]);
                    if (_show)
                    {
                        UISystem.Instance.BroadcastMessage("SetStoreElementCd", good);
                    }
                }
            }

            id = 0;
            for (; id < ret.Data["oldgood"].Count; id++)
            {
                Goods good = new Goods(ret.Data["oldgood"][id]);
                good.isNewGoods = false;
                m_dictGoods.Add(good.GoodsId, good);
                jsonDatas.Add(good.GoodsId, ret.Data["oldgood"][id]);
                if (_show) 
                {
                    UISystem.Instance.BroadcastMessage("SetStoreElementCd", good);
                }
            }
            
            if (!_show) {
                AddGoods();
            }
        }
    }

    /// <summary>
    /// Spawns one element per entry in m_dictGoods: new goods use the big prefab under m_UIGrid,
    /// the rest use m_GoodsNewElement under m_UITable. Each element is reset to its parent's origin
    /// at unit scale, given its Goods and registered under the same key, and both layouts are
    /// flagged to reposition.
    /// </summary>
    private void AddGoods()
    {
        m_dictGoodsElement.Clear();
        GameObject obj = null;
        int newGoodsCounter = 0;
        foreach (string key in m_dictGoods.Keys)
        {
            Goods good = m_dictGoods[key];
            if(good.isNewGoods) {
                obj					= Instantiate(m_GoodsBigElement) as GameObject;
                obj.transform.parent = m_UIGrid.transform;
                obj.GetComponent<UIStoreElement>().InitTex(good.Avatar);
                ++newGoodsCounter;
            } else {
                obj					= Instantiate(m_GoodsNewElement) as GameObject;
                obj.transform.parent = m_UITable.transform;
                obj.GetComponent<UIStoreElement>().InitTex(good.Avatar);
            }
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale    = Vector3.one;

            UIStoreElement element		= obj.GetComponent<UIStoreElement>();
            element.SetGoods(good);

            m_dictGoodsElement.Add(key, element);
        }
        
        // Moves the table down 160 units per new item, e.g. two new goods place it at y = -160 * 2
        // + 165 = -155.
        m_UITable.transform.localPosition = new Vector3(20, -160 * newGoodsCounter + 165, 0);
        m_UITable.repositionNow = true;
        m_UIGrid.repositionNow = true;
    }

    /// <summary>
    /// Element click handler: clicking the already selected id does nothing; otherwise the previous
    /// element is deselected, the new id stored and a guide event raised. Only the previous
    /// element's selection is changed here.
    /// </summary>
    private void OnStoreElementClick(string id)
    {
        if (!string.IsNullOrEmpty(m_strSelectID)  && m_strSelectID.Equals(id))
        {
            return;
        }
        if (!string.IsNullOrEmpty(m_strSelectID))
        {
            m_dictGoodsElement[m_strSelectID].SetSelect(false);
        }
        m_strSelectID                       = id;
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickSelelctedShopBag);
        Debug.Log("ClickSelelctedShopBag");
    }

    /// <summary>
    /// Buy button handler for the selected item. The price type is the first positive one in the
    /// order Coins, Cash, Ticket: coin goods are bought at once, cash goods go straight to the
    /// server when a free purchase is available and otherwise through a balance check and a
    /// confirmation box, and ticket goods always pass the balance check and confirmation.
    /// ShopBuyType is set to 1, 2 or 3 for coins, cash or tickets before each request.
    /// </summary>
    private void OnGUIBuy()
    {
       	Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickBuyBag); 
        MixpanelControlInterface.Instance.SendEvent("Button_Recharge_Shop");
        FlurryControlInterface.flurryTrackEvent("Button_Recharge_Shop");
        
        if (string.IsNullOrEmpty(m_strSelectID))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer =>
            {
                Alpha_MsgBox box            = layer.GetComponent<Alpha_MsgBox>();
                box.Init("请先选择商品", null);
            });
            return;
        }
        Goods gData                         = m_dictGoods[m_strSelectID];
        if (gData.Coins	> 0)
        {
            
            MixpanelControlInterface.Instance.SendEvent(gData.Name);
            FlurryControlInterface.flurryTrackEvent(gData.Name);
            UserData.Instance.ShopBuyType   = 1;
            NetSBuy(gData.GoodsId, gData.Coins, 0, 0, gData);
        }
        else if (gData.Cash	 > 0)
        {
            // Free-purchase test: Discount 1, FreeTimes not equal to MaxFreeTimes and RemainTime
            // 0, e.g. FreeTimes 0, MaxFreeTimes 1, RemainTime 0 buys with no balance check or
            // confirmation.
            if (gData.Discount	 == 1 && gData.MaxFreeTimes != gData.FreeTimes && gData.RemainTime == 0)
            {
                Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.CkickBuyOk);
	           
                MixpanelControlInterface.Instance.SendEvent(gData.Name);
                FlurryControlInterface.flurryTrackEvent(gData.Name);
                UserData.Instance.ShopBuyType = 2;
                NetSBuy(gData.GoodsId, 0, gData.Cash, 0, gData);
                return;
            }
            // The required balance grows with earlier purchases: base price plus Add times Count.
            if (UserData.Instance.Info.Cash < gData.Cash	 + gData.Add * gData.Count)
            {

                UISystem.Instance.CreateMessageBox("CommonWindows/Cancel_Buy_MsgBox", layer =>
                {
                    Cancel_Buy_MsgBox box               = layer.GetComponent<Cancel_Buy_MsgBox>();
                    box.Init("没有足够的游戏币");
                    box.SetCallback(RejectRecharge);
                });
                return;
            }
            // RejectBuyCash runs when this box closes and re-reads the selection, so the purchase
            // goes to whatever m_strSelectID holds then.
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", layer =>
            {
                Agree_Cancel_MsgBox box			= layer.GetComponent<Agree_Cancel_MsgBox>();
                box.Init("确认购买$0");
                box.Format(gData.Name);
                box.SetCallback(RejectBuyCash);
            });

        }
        else if (gData.Ticket	 > 0)
        {

            if (UserData.Instance.Info.Ticket < gData.Ticket	 + gData.Add * gData.Count)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer =>
                {
                    Alpha_MsgBox box				= layer.GetComponent<Alpha_MsgBox>();
                    box.Init("你还没有魔幻劵", "dialog_sclose");
                    box.SetCallback(RejectRecharge);
                });
                return;
            }
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", layer =>
            {
                Agree_Cancel_MsgBox box				= layer.GetComponent<Agree_Cancel_MsgBox>();
                box.Init("确认购买魔幻卡");
                box.SetCallback(RejectBuyTicket);
            });

        }
    }

    /// <summary>
    /// Buys the given id directly, first storing it as the selection so the callbacks and NetRBuy
    /// use it; an id missing from m_dictGoods throws KeyNotFoundException. Unlike OnGUIBuy, coin
    /// goods are checked: a free purchase goes straight to NetSBuy, otherwise the coin balance must
    /// cover Coins + Add * Count. The cash and ticket paths match OnGUIBuy.
    /// </summary>
    private void OnDoubuleBuy(string id)
    {
        m_strSelectID = id;
        MixpanelControlInterface.Instance.SendEvent("Button_Recharge_Shop");
        FlurryControlInterface.flurryTrackEvent("Button_Recharge_Shop");
        
        if (string.IsNullOrEmpty(m_strSelectID))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer =>
            {
                Alpha_MsgBox box            = layer.GetComponent<Alpha_MsgBox>();
                box.Init("请先选择商品", null);
            });
            return;
        }
        Goods gData                         = m_dictGoods[m_strSelectID];
        if (gData.Coins	> 0)
        {
            // This free test uses FreeTimes < MaxFreeTimes, the same form NetSBuy uses to pick the
            // free endpoint.
            if (gData.FreeTimes	< gData.MaxFreeTimes && gData.Discount	 == 1	 && gData.RemainTime == 0)
            {
                MixpanelControlInterface.Instance.SendEvent(gData.Name);
                FlurryControlInterface.flurryTrackEvent(gData.Name);
                UserData.Instance.ShopBuyType = 1;
                NetSBuy(gData.GoodsId, gData.Coins, 0, 0, gData);
                return;
            }
            if (UserData.Instance.Info.Coins < gData.Coins + gData.Add * gData.Count)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer =>
                {
                    Alpha_MsgBox box				= layer.GetComponent<Alpha_MsgBox>();
                    box.Init("没有足够的金币", null);
                });
                return;
            }
            MixpanelControlInterface.Instance.SendEvent(gData.Name);
            FlurryControlInterface.flurryTrackEvent(gData.Name);
            UserData.Instance.ShopBuyType = 1;
            NetSBuy(gData.GoodsId, gData.Coins, 0, 0, gData);

        }
        else if (gData.Cash	 > 0)
        {

            if (gData.Discount	 == 1 && gData.MaxFreeTimes != gData.FreeTimes && gData.RemainTime == 0)
            {
                Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.CkickBuyOk);
	         
                MixpanelControlInterface.Instance.SendEvent(gData.Name);
                FlurryControlInterface.flurryTrackEvent(gData.Name);
                UserData.Instance.ShopBuyType	= 2;
                NetSBuy(gData.GoodsId, 0, gData.Cash, 0, gData);
                return;
            }
            if (UserData.Instance.Info.Cash < gData.Cash	 + gData.Add * gData.Count)
            {

                UISystem.Instance.CreateMessageBox("CommonWindows/Cancel_Buy_MsgBox", layer =>
                {
                    Cancel_Buy_MsgBox box				= layer.GetComponent<Cancel_Buy_MsgBox>();
                    box.Init("没有足够的游戏币");
                    box.SetCallback(RejectRecharge);
                });
                return;
            }
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", layer =>
            {
                Agree_Cancel_MsgBox box				= layer.GetComponent<Agree_Cancel_MsgBox>();
                box.Init("确认购买$0");
                box.Format(gData.Name);
                box.SetCallback(RejectBuyCash);
            });

        }
        else if (gData.Ticket	 > 0)
        {

            if (UserData.Instance.Info.Ticket < gData.Ticket + gData.Add * gData.Count)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer =>
                {
                    Alpha_MsgBox box				= layer.GetComponent<Alpha_MsgBox>();
                    box.Init("你还没有魔幻劵", "dialog_sclose");
                    box.SetCallback(RejectRecharge);
                });
                return;
            }
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", layer =>
            {
                Agree_Cancel_MsgBox box				= layer.GetComponent<Agree_Cancel_MsgBox>();
                box.Init("确认购买魔幻卡");
                box.SetCallback(RejectBuyTicket);
            });
        }
    }
    
    /// <summary>
    /// Callback of the insufficient-balance boxes; a result of 1 does nothing here and any other
    /// value is only logged.
    /// </summary>
    private void RejectRecharge(int ret)
    {
        if (ret == 1)
        {
        }
        else
        {
            DebugLog.Log("Recharge---------0");
        }
    }

    /// <summary>
    /// Confirmation callback: 1 means agreed, and then the selected item is bought at its Cash
    /// price with ShopBuyType 2; any other value only logs.
    /// </summary>
    private void RejectBuyCash(int ret)
    {
        if (ret == 1)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.CkickBuyOk);
            Goods gData					= m_dictGoods[m_strSelectID];
            MixpanelControlInterface.Instance.SendEvent(gData.Name);
            FlurryControlInterface.flurryTrackEvent(gData.Name);
            UserData.Instance.ShopBuyType = 2;
            NetSBuy(gData.GoodsId, 0, gData.Cash, 0, gData);
        }
        else
        {
            DebugLog.Log("buy---------0");
        }
    }

    /// <summary>
    /// Same as RejectBuyCash for ticket goods, buying at the Ticket price with ShopBuyType 3.
    /// </summary>
    private void RejectBuyTicket(int ret)
    {
        if (ret == 1)
        {
            Goods gData					= m_dictGoods[m_strSelectID];
            MixpanelControlInterface.Instance.SendEvent(gData.Name);
            FlurryControlInterface.flurryTrackEvent(gData.Name);
            UserData.Instance.ShopBuyType = 3;
            NetSBuy(gData.GoodsId, 0, 0, gData.Ticket, gData);
        }
        else
        {
            DebugLog.Log("Ticket---------0");
        }
    }

	/// <summary>
	/// GoodsId of the last purchase request, set by NetSBuy.
	/// </summary>
	private string _id;

    /// <summary>
    /// Sends the purchase of GoodsId id; the form carries only the version and GoodsId, while the
    /// currency arguments are just stored in the fields. A loading indicator is shown here and
    /// cleared by NetRBuy. Outside the build guide the endpoint comes from gData: the free-buy
    /// endpoint when FreeTimes &lt; MaxFreeTimes, Discount is 1 and RemainTime is 0, otherwise the
    /// normal buy endpoint.
    /// </summary>
    private void NetSBuy(string id, int coins, int cash, int ticket, Goods gData)
    {
        m_n32CutCoins				= coins;
        m_n32CutCash				= cash;
        m_n32CutTicket				= ticket;

		_id = id;

        WWWForm form1				= new WWWForm();
        form1.AddField("version", "new");
        form1.AddField("GoodsId", id);
        Debug.Log("FreeTimes:  " + gData.FreeTimes);
        Debug.Log("Discount:  " + gData.Discount);
        Debug.Log("MaxFreeTimes:  " + gData.MaxFreeTimes);
        Debug.Log("RemainTime:  " + gData.RemainTime);
        UISystem.Instance.ShowLoading(gameObject);
        if (UserData.Instance.GuideBuild11Start)
        {
            HttpClient.Instance.Request(Url.SHOP_GUIDE_BUYGOOD, form1, NetRBuy);
        }
        else
        {
            if (gData.FreeTimes < gData.MaxFreeTimes && gData.Discount == 1 && gData.RemainTime == 0)
            {
                HttpClient.Instance.Request(Url.SHOP_NEW_FREEBUY, form1, NetRBuy);
            }
            else
            {
                HttpClient.Instance.Request(Url.SHOP_NEW_BUYGOODS, form1, NetRBuy);                
            }
        }
        
    }
	

	/// <summary>
	/// Clears the loading indicator on every reply but acts only on success: balances are taken
	/// from the server's CoinsAfter, CashAfter and TicketAfter rather than computed locally, the
	/// labels refreshed and the selected item's Count raised. The returned card ids are then shown
	/// either by the card reveal, whose close leads to OnGUIEndShowCards, or, once m_bSkip is set,
	/// straight in the continue-buy layer followed by a goods refresh with _show.
	/// </summary>
	private void NetRBuy(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            Debug.Log(ret.Data.ToJson());
            UserData.Instance.Info.Coins		= int.Parse(ret.Data["CoinsAfter"].ToString());
            UserData.Instance.Info.Cash		    = int.Parse(ret.Data["CashAfter"].ToString());
            UserData.Instance.Info.Ticket 	    = int.Parse(ret.Data["TicketAfter"].ToString());
            m_labelCoins.text				    = UserData.Instance.Info.Coins.ToString();
            m_labelCash.text					= UserData.Instance.Info.Cash.ToString();
            m_labelTicket.text					= UserData.Instance.Info.Ticket.ToString();
            AddBuyGoodsCount(m_strSelectID);

            m_strCardIDs						= ret.Data["CardIds"].ToString();

            Goods gData							= m_dictGoods[m_strSelectID];
            if (m_bSkip)
            {

                UISystem.Instance.CreateLayer("Store/UIStoreContinueBuy", layer =>
                {
                    UIStoreContinueBuy uiLayer	= layer.GetComponent<UIStoreContinueBuy>();
                    uiLayer.SetCards(this, m_strCardIDs, gData.GoodsId, gData.Coins, gData.Cash, gData.Ticket);
                    // The continue-buy layer hides its buy button for goods whose Discount is not
                    // 1 and while a free purchase is still available.
                    if (gData.Discount		    != 1)
                    {
                        uiLayer.HideBuyButton();
                    }
                    else if (gData.FreeTimes	< gData.MaxFreeTimes && gData.RemainTime == 0)
                    {
                        uiLayer.HideBuyButton();
                    }
                });
                // The refresh replaces the Goods objects in m_dictGoods; the layer callback keeps
                // the gData captured before it.
                NetSGetGoods(true);

            }
            else
            {
                TiptopCardDetails.CreateBaseCards(m_strCardIDs, true, OnGUIEndShowCards);
            }
        }
    }

    /// <summary>
    /// Raises the selected item's purchase count by one and broadcasts the updated Goods as
    /// OnUpdateGoods to this object and its children, with no receiver required. Goods is a class,
    /// so the write back into the dictionary stores the same object.
    /// </summary>
    public void AddBuyGoodsCount(string id)
    {
        if (m_dictGoods.ContainsKey(id))
        {
            Goods gData					= m_dictGoods[m_strSelectID];
            gData.Count					+= 1;
            m_dictGoods[m_strSelectID]	= gData;
            gameObject.BroadcastMessage("OnUpdateGoods", gData, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Opens the recharge layer.
    /// </summary>
    private void OnGUIRecharge()
    {
        Debug.Log("Recharge!!!!!!!!!!!!!!!!");
        UISystem.Instance.CreateLayer("Store/Recharge");
    }

    private void OnGUIFragment()
    {
        UISystem.Instance.CreateLayer("Store/MagicCardFragment");
    }

    /// <summary>
    /// Leaves the store after raising the return guide event, then calls RequestUserInfo.
    /// </summary>
    private void OnGUIRetrun()
    {
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickReturnToMainViewFromCardBag);
        UISystem.Instance.Backward(gameObject);
        UserData.Instance.RequestUserInfo();
    }
    
    /// <summary>
    /// Runs when the card reveal closes; button id 3 turns on m_bSkip so later purchases skip the
    /// reveal. It then opens the continue-buy layer with the same button rule as NetRBuy and
    /// refreshes the goods with _show, looking up the selected item when the layer is created.
    /// </summary>
    private void OnGUIEndShowCards(string id, int btnid)
    {
        if (btnid==3)
        {
            m_bSkip = true;
        }

        UISystem.Instance.CreateLayer("Store/UIStoreContinueBuy", layer =>
        {
            UIStoreContinueBuy uiLayer = layer.GetComponent<UIStoreContinueBuy>();
            Goods gData = m_dictGoods[m_strSelectID];
            if (gData.Discount != 1)
            {
                uiLayer.HideBuyButton();
            }
            else if (gData.FreeTimes < gData.MaxFreeTimes && gData.RemainTime == 0)
            {
                uiLayer.HideBuyButton();
            }
            NetSGetGoods(true);
            uiLayer.SetCards(this, m_strCardIDs, gData.GoodsId, gData.Coins, gData.Cash, gData.Ticket);
        });
    }

    /// <summary>
    /// Re-lays out the table every frame while a table is assigned.
    /// </summary>
    private void Update()
    {
        if (m_UITable		!= null)
        {
            m_UITable.Reposition();
        }
    }
}
