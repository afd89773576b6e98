/*
 * Builds the recharge store page from the pay info response and pay channel buttons. It also
 * routes one product type to a separate month card item instead of the scrolling grid. Wake
 * requests the pay info, and Setband fills the static table and draws items through
 * showIOSPwGoods. Callers then enable buttons with ActivateMenu, add goods with AddGoods and draw
 * pages with ShowNowPageGoods. Choices are held in m_n32SelectMenu and m_n32SelectGoods, which
 * GetSelectGoods decodes, giving each YEEPAY goods entry one variant per card name.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class NewExUIMenuGroups : MonoBehaviour
{
    public const string m_YiBaoPayChannel = "YEEPAY";
    static public string m_YiBaoPayID = null;
    /// <summary>
    /// Card names for YEEPAY goods; one item is drawn per name, and the name count is the stride of
    /// the combined goods index.
    /// </summary>
    public static string[] m_yiBaoPayName = { "QQCARD", "TELECOM", "JIUYOU", "ZHENGTU", "JUNNET", "UNICOM", "SNDACARD", "SOHU", "TIANHONG", "TIANXIA", "WANMEI", "NETEASE", "SZX", "YPCARD", "ZONGYOU" };
    /// <summary>
    /// Product table keyed by position in the response, static and so shared by all instances; this
    /// class never fills Dot_DicGoods.
    /// </summary>
    static public Dictionary<int, GoodsData> IOSPw_DicGoods = new Dictionary<int, GoodsData>();
    static public Dictionary<string, GoodsData> Dot_DicGoods = new Dictionary<string, GoodsData>();
    static public Dictionary<int, GoodsData> sigle_DicGoods = new Dictionary<int, GoodsData>();

    public UIPanel goodviewp;
    public UIPanel menuviewp;

    public ExUIMenuBtn[] m_ExUIMenuBtn;
    public UIGrid m_GridMenuBtns;
    public UITable m_GridGoods;
    public GameObject m_ObjGoods;
    /// <summary>
    /// Fixed item outside the grid that shows the goods whose img is 7; it is hidden while the grid
    /// is drawn.
    /// </summary>
    public RechargeGoods RechargeMonthGoods;
    /// <summary>
    /// Activation counter used as each button's Index, in the order buttons are matched.
    /// </summary>
    private int m_n32MenuNum = 0;

    static private GameObject IOSPwShopItem = null;
    public ActivityPrefab activitybanner;
    string bandurl;
    /// <summary>
    /// Set in Setband when a banner exists; turns on the "+half points" text on grid items.
    /// </summary>
    bool isfirst;
    /// <summary>
    /// Handed to RechargeMonthGoods just before it is initialised with its goods.
    /// </summary>
    public int MonthCardTime;
	public Transform bandtexture;

    void Awake()
    {
        isfirst = false;
        // The prefab is loaded once and shared through the static field.
        if (IOSPwShopItem == null)
        	IOSPwShopItem = Resources.Load("GUI/Store/RechargeGoods") as GameObject;

       	// Setband receives the response later; Awake itself draws nothing.
       	HttpClient.Instance.Request("deposit.php?do=GetPayInfo", null, Setband);
		menuviewp.gameObject.SetActive(false);
    }

    void Setband(Response res)
    {
        print("ProductList_____________22_______________ " + res.ToJson());
        // On failure the table and grid are left unchanged.
        if (!res.Success)
            return;
        JsonData jsonObject = JsonMapper.ToObject(res.ToJson());
        JsonData tpayinfo = jsonObject["PayInfos"];
        // Products of the first PayInfos entry only.
        JsonData listdata = tpayinfo[0]["Products"];

        // Cleared so that re-adding the same position keys does not throw.
        IOSPw_DicGoods.Clear();
        for (int i = 0; i < listdata.Count; ++i)
        {
            GoodsData data = new GoodsData();
            data.index = i;
            data.payID = string.Empty;
            data.productDefaultPrice = listdata[i]["Memory"].ToString();
            data.productPoint = listdata[i]["Cash"].ToString();
            data.productId = listdata[i]["ProductId"].ToString();
            data.productDefaultCurrency = listdata[i]["Currency"].ToString();
            data.productName = listdata[i]["Description"].ToString();
            // A non-integer Img throws here. The value also decides below whether the product goes
            // to the grid or to the month card item.
            data.img = int.Parse(listdata[i]["Img"].ToString());
            IOSPw_DicGoods.Add(data.index, data);
        }
		// A non-empty Banner turns on the bonus labels and shifts the page, narrowing the goods
		// clip area to fit the banner.
		if(res.Banner!=null&&res.Banner!=string.Empty)
		{
            isfirst = true;
            if (activitybanner != null)
                activitybanner.gameObject.SetActive(true);
            this.transform.Translate(Vector3.down * 0.4f);
			goodviewp.clipRange = new Vector4(0, -18, 1265, 360);
            if (activitybanner != null)
            {
                activitybanner.gameObject.transform.localPosition = new Vector3(-460, 96, 0);
                activitybanner.gameObject.transform.localScale = new Vector3(0.9f, 1f, 1f);
            }
			// The banner image is applied when OnAckGetPic runs; the goods are drawn now
			// regardless.
			HttpClient.Instance.Request("/public/images/activity/"+res.Banner,OnAckGetPic);			
		}
        else
        {
            goodviewp.clipRange = new Vector4(0, -40, 1265, 400);
            goodviewp.transform.localPosition = new Vector3(0, -50, 0);
        }
        // Drawn after isfirst is known, so labels match the chosen layout.
        showIOSPwGoods();
    }

    void OnAckGetPic(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            DebugLog.Log(www.error);
            return;
        }
        if (www.texture != null)
        {
            // The image is cached under the URL's last path segment, e.g. "b.png" for
            // ".../activity/b.png".
            string[] split = www.url.Split(new char[] { '/', '\\' });
            string imageName = split[split.Length - 1];
            UserData.Instance.AddTexture(imageName, www.texture);
            if (activitybanner != null)
                activitybanner.Init(www.texture);
            else
                DebugLog.Log("activity interface is destroy");
        }
    }

    public void ActivateMenu( string channel, string payID )
    {
        for (int j = 0; j < m_ExUIMenuBtn.Length; ++j)
        {
            // Substring match: one channel string can enable several buttons, each taking the next
            // counter value.
            int i = channel.IndexOf(m_ExUIMenuBtn[j].PayChannel);
            if (i != -1)
            {
                m_ExUIMenuBtn[j].gameObject.name = m_n32MenuNum.ToString() + channel;
                m_ExUIMenuBtn[j].gameObject.SetActive(true);
                m_ExUIMenuBtn[j].Init(m_n32MenuNum, payID);

                // The first enabled button becomes the current page if nothing is selected yet.
                if (m_n32SelectMenu == -1)
                {
                    m_n32SelectMenu = m_n32MenuNum; 
                }
                ++m_n32MenuNum;
            }

            // The YEEPAY pay ID is recorded only once, and only while looping over at least one
            // button.
            if (string.IsNullOrEmpty(m_YiBaoPayID))
            {
                int yibao = channel.IndexOf(m_YiBaoPayChannel);
                if (yibao != -1)
                {
                    m_YiBaoPayID = payID;
                }
            }

			
        }
    }

    public void Reposition()
    {
        m_GridMenuBtns.repositionNow = true;
    }

    //---------------------------------------------------------------
    private int m_n32SelectMenu = -1;
    /// <summary>
    /// Stores the index only; ShowNowPageGoods must follow to redraw.
    /// </summary>
    public int SelectMenu
    {
        get { return m_n32SelectMenu; }
        set { m_n32SelectMenu = value; }
    }

    //---------------------------------------------------------------
    Dictionary<string, List<GoodsData>> m_DicGoods = new Dictionary<string, List<GoodsData>>();

    /// <summary>
    /// Keeps goods in arrival order per payID; a null payID throws.
    /// </summary>
    public void AddGoods(GoodsData goods)
    {
        if (m_DicGoods.ContainsKey(goods.payID))
        {
            m_DicGoods[goods.payID].Add(goods);
        }
        else
        {
            List<GoodsData> list = new List<GoodsData>();
            list.Add(goods);
            m_DicGoods.Add(goods.payID, list);
        }
    }

    private void ClearUI()
    {
        // Resets the scroll only if there is something to remove.
        if (m_GridGoods.transform.childCount > 0)
        {
            UIDraggablePanel parent = m_GridGoods.transform.parent.GetComponent<UIDraggablePanel>();
            parent.ResetPosition();
        }

        for (int i = 0; i < m_GridGoods.transform.childCount; ++i)
        {
            Destroy(m_GridGoods.transform.GetChild(i).gameObject);
        }
        // Detached at once because Destroy is deferred, so the next layout sees an empty grid.
        m_GridGoods.transform.DetachChildren();
    }

    private void ClearGoodsData()
    {
        m_DicGoods.Clear();
    }

    /// <summary>
    /// Removes the goods stored under payID; an unknown ID does nothing.
    /// </summary>
    public void ClearMenu(string payID)
    {
        if (m_DicGoods.ContainsKey(payID))
        {
            m_DicGoods.Remove(payID);
        }
    }

    //显示当前选择的页面商品列表
    public void ShowNowPageGoods()
    {
        ShowPageGoods(SelectMenu);
    }

    void showIOSPwGoods()
    {
        if (IOSPw_DicGoods.Count > 0)
        {
            // The month card item is hidden and the grid moved to y 150 before drawing. Only a
            // product with img 7 is then passed to the month card item.
            RechargeMonthGoods.gameObject.SetActive(false);
            m_GridGoods.transform.localPosition = new Vector3(m_GridGoods.transform.localPosition.x, 150, m_GridGoods.transform.localPosition.z);
            foreach (GoodsData goods in IOSPw_DicGoods.Values)
            {
                // Goods with img 7 skip the grid; when several exist, the last one enumerated
                // stays on the month card item.
                if (goods.img != 7)
                {
                    GameObject obj = (GameObject)Instantiate(IOSPwShopItem);
                    obj.GetComponent<RechargeGoods>().InitGoods(goods);
                    obj.transform.parent = m_GridGoods.transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    obj.name = goods.index.ToString() + "_Goods";

                    if (isfirst)
                    {
                        // For example productPoint "60" shows "+30"; a non-numeric value makes
                        // float.Parse throw.
                        obj.GetComponent<RechargeGoods>().m_labelDescribe.text = "+" + float.Parse(goods.productPoint) / 2f;
                    }
                    else
                    {
                        obj.GetComponent<RechargeGoods>().m_labelDescribe.text = string.Empty;
                    }
                }
                else
                {
                    RechargeMonthGoods.MonthCardTime = MonthCardTime;
                    RechargeMonthGoods.InitGoods(goods);
                }
            }
            m_GridGoods.repositionNow = true;
        }
    }
    //显示指定页面商品
    private void ShowPageGoods( int index )
    {
        // Button Index values run from 0 up to the activation count, so anything at or above the
        // button count is rejected.
        if ( index < 0 || index >= m_ExUIMenuBtn.Length)
        {
            return;
        }

        // Old items go before the button lookup, so an unmatched index leaves the grid empty.
        ClearUI();

        m_n32SelectMenu = index;
        // Clears the goods choice left from the previous page.
        m_n32SelectGoods = -1;

        int idx = -1;
        for (int i = 0; i < m_ExUIMenuBtn.Length; ++i)
        {
            if (m_ExUIMenuBtn[i].Index == index)
            {
                idx = i;
                break;
            }
        }

        if (idx == -1)
        {
            return;
        }
        string payID = m_ExUIMenuBtn[idx].PayID;


        if (m_DicGoods.ContainsKey(payID))
        {

            List<GoodsData> list = m_DicGoods[payID];
            for (int i = 0; i < list.Count; ++i)
            {
                GoodsData data = list[i];

                // YEEPAY goods are expanded per card name; others produce one grid item.
                if (!string.IsNullOrEmpty(m_YiBaoPayID) && data.payID == m_YiBaoPayID)
                {
                    yiBaoAddGoods(i, idx, data);
                }
                else
                {
                    // Overwrites the stored GoodsData's index with its list position.
                    data.index = i;
                    // An img of 0 hides the month card item if it is showing and moves the grid to
                    // y 150.
                    if (data.img == 0&&RechargeMonthGoods.gameObject.activeSelf)
                    {
                        RechargeMonthGoods.gameObject.SetActive(false);
                        m_GridGoods.transform.localPosition = new Vector3(m_GridGoods.transform.localPosition.x, 150, m_GridGoods.transform.localPosition.z);
                    }
                    GameObject temp = m_ExUIMenuBtn[idx].CreateElement(data);
                    temp.transform.parent = m_GridGoods.transform;
                    temp.transform.localPosition = Vector3.zero;
                    temp.transform.localScale = Vector3.one;
                    temp.name = data.index.ToString() + "_Goods";
                    if (isfirst)
                    {
                        temp.GetComponent<RechargeGoods>().m_labelDescribe.text = "+" + float.Parse(data.productPoint) / 2f;
                    }
                    else
                    {
                        temp.GetComponent<RechargeGoods>().m_labelDescribe.text = string.Empty;
                    }

                    
                }


            }
            m_GridGoods.repositionNow = true;
        }

        for (int i = 0; i < m_ExUIMenuBtn.Length; ++i)
        {
            // Every button is told the new index so each can update its own selected look.
            m_ExUIMenuBtn[i].SetMenuSelect(index);
        }
        
    }

    //易宝支付
    //---------------------------------------------------------------
    private void yiBaoAddGoods(int n, int btnIndex, GoodsData data)
    {
        for (int i = 0; i < ExUIMenuGroups.m_yiBaoPayName.Length; ++i)
        {
                GoodsData tempData = new GoodsData();
                // Combined index: card i of goods n becomes i + n * 15, e.g. goods 1, card 4 gives
                // 19.
                tempData.index = i + n * ExUIMenuGroups.m_yiBaoPayName.Length;
                tempData.productName = m_yiBaoPayName[i];
                tempData.payID = data.payID;
                tempData.productDefaultCurrency = data.productDefaultCurrency;
                tempData.productDefaultPrice = data.productDefaultPrice;
                tempData.productId = data.productId;
                tempData.productPoint = data.productPoint;
                GameObject goods = m_ExUIMenuBtn[btnIndex].CreateElement(tempData);
                goods.transform.parent = m_GridGoods.transform;
                goods.transform.localPosition = Vector3.zero;
                goods.transform.localScale = Vector3.one;
                goods.name = tempData.index.ToString() + "_Goods";
        }
    }

    private void OnClickRechargeGoods(int index)
    {
        // Sent through UISystem.Instance rather than the goods grid. The chosen index is then kept
        // here and in NewRecharge.
        UISystem.Instance.BroadcastMessage("OnSelectRechargeGoods", index);
        m_n32SelectGoods = index;
        NewRecharge.IOSPw_payitemIndex = index;

        Debug.Log("goods Index____---------" + index);
    }
    //---------------------------------------------

    private int m_n32SelectGoods = -1;
    //返回支付通道
    public string GetMenuPayID( int index )
    {
        // Maps a button Index to its PayID; null when no button carries that Index.
        int idx = -1;
        for (int i = 0; i < m_ExUIMenuBtn.Length; ++i)
        {
            if (m_ExUIMenuBtn[i].Index == index)
            {
                idx = i;
                break;
            }
        }
        if (idx == -1)
        {
            return null;
        }
        if (idx >= 0 && idx < m_ExUIMenuBtn.Length)
        {
            return m_ExUIMenuBtn[idx].PayID;
        }

        return null;
    }

    //返回当前页面选择的商品信息
    public GoodsData GetSelectGoods()
    {
        string payID = GetMenuPayID(m_n32SelectMenu);
        if (!string.IsNullOrEmpty(payID))
        {
            if (!string.IsNullOrEmpty(m_YiBaoPayID) && payID == m_YiBaoPayID)
            {
                // Decodes the combined index: 19 / 15 = 1 picks the goods, 19 % 15 = 4 picks the
                // card name.
                int n = m_n32SelectGoods / ExUIMenuGroups.m_yiBaoPayName.Length;
                int n2 = m_n32SelectGoods % ExUIMenuGroups.m_yiBaoPayName.Length;
                // Throws if no goods were added under this pay ID, since the indexer needs the
                // key.
                if (m_n32SelectGoods >= 0 && n >= 0 && n < m_DicGoods[payID].Count)
                {
                    GoodsData goodsData = m_DicGoods[payID][n];
                    // Returns a fresh GoodsData with the card name, so the stored goods are left
                    // unchanged.
                    GoodsData temp = new GoodsData();
                    temp.index = goodsData.index;
                    temp.productName = m_yiBaoPayName[n2];
                    temp.payID = goodsData.payID;
                    temp.productDefaultCurrency = goodsData.productDefaultCurrency;
                    temp.productDefaultPrice = goodsData.productDefaultPrice;
                    temp.productId = goodsData.productId;
                    temp.productPoint = goodsData.productPoint;
                    return temp;
                }
            }
            else
            {
                // With no goods chosen the index is -1 and null is returned.
                if (m_n32SelectGoods >= 0 && m_n32SelectGoods < m_DicGoods[payID].Count)
                {
                    return m_DicGoods[payID][m_n32SelectGoods];
                }
            }
        }

        return null;
    }

    public bool IsYiBaoPay()
    {
        // True only if the current page's pay ID equals the recorded YEEPAY pay ID and both are
        // set.
        string payID = GetMenuPayID(m_n32SelectMenu);

        if (!string.IsNullOrEmpty(payID) && !string.IsNullOrEmpty(m_YiBaoPayID) && payID == m_YiBaoPayID)
        {
            return true;
        }

        return false;
    }
}
