/*
 * Builds a recharge store page. On wake it requests the pay info list and fills the static goods
 * tables from the first PayInfos entry. It then lays out one shop item per product, adding a
 * banner and bonus labels when the response names a banner. Separately, callers enable pay channel
 * buttons through ActivateMenu, feed goods grouped by pay ID through AddGoods, and draw a page
 * through ShowNowPageGoods. The chosen page and goods live in m_n32SelectMenu and
 * m_n32SelectGoods, which GetSelectGoods reads back, expanding the YEEPAY channel into one entry
 * per card name.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class ExUIMenuGroups : MonoBehaviour
{
    public const string m_YiBaoPayChannel = "YEEPAY";
    static public string m_YiBaoPayID = null;
    /// <summary>
    /// Card names shown under the YEEPAY pay ID. Each goods entry for that ID is drawn once per
    /// name, so this array's length (15) is the stride used to encode and decode goods indexes.
    /// </summary>
    public static string[] m_yiBaoPayName = { "QQCARD", "TELECOM", "JIUYOU", "ZHENGTU", "JUNNET", "UNICOM", "SNDACARD", "SOHU", "TIANHONG", "TIANXIA", "WANMEI", "NETEASE", "SZX", "YPCARD", "ZONGYOU" };
    /// <summary>
    /// Filled by Setband and keyed by product position in the response. Being static, the contents
    /// are shared by every instance and replaced on each successful response.
    /// </summary>
    static public Dictionary<int, GoodsData> IOSPw_DicGoods = new Dictionary<int, GoodsData>();
    /// <summary>
    /// Same products as IOSPw_DicGoods, keyed by ProductId instead of position.
    /// </summary>
    static public Dictionary<string, GoodsData> Dot_DicGoods = new Dictionary<string, GoodsData>();
    static public Dictionary<int, GoodsData> sigle_DicGoods = new Dictionary<int, GoodsData>();

    public UIPanel goodviewp;
    public UIPanel menuviewp;

    public ExUIMenuBtn[] m_ExUIMenuBtn;
    public UIGrid m_GridMenuBtns;
    public UITable m_GridGoods;
    public GameObject m_ObjGoods;
    /// <summary>
    /// Count of buttons activated so far; each activated button receives the current value as its
    /// Index, so Index values run 0, 1, 2 in activation order.
    /// </summary>
    private int m_n32MenuNum = 0;

    /// <summary>
    /// Shop item prefab, loaded once and then reused by every instance because the field is static.
    /// </summary>
    static private GameObject IOSPwShopItem = null;
    public ActivityPrefab activitybanner;
    string bandurl;
    /// <summary>
    /// True only when the pay info response names a banner; then each goods label shows "+" and
    /// half of its points.
    /// </summary>
    bool isfirst;
    public Transform bandtexture;
    void Awake()
    {
        isfirst = false;
        if (IOSPwShopItem == null) IOSPwShopItem = Resources.Load("GUI/Store/RechargeGoods") as GameObject;

        // The response arrives later in Setband, which builds the goods list; nothing is drawn
        // until then.
        HttpClient.Instance.Request("deposit.php?do=GetPayInfo", null, Setband);
        menuviewp.gameObject.SetActive(false);
    }

    void Setband(Response res)
    {
        print("ProductList____________________________ " + res.ToJson());
        // A failed response leaves the goods tables and the grid as they were.
        if (!res.Success)
            return;
        JsonData jsonObject = JsonMapper.ToObject(res.ToJson());
        JsonData tpayinfo = jsonObject["PayInfos"];
        // Only the first PayInfos entry is read; its Products array supplies every goods item.
        JsonData listdata = tpayinfo[0]["Products"];

        // Both tables are emptied first so a repeated response does not hit duplicate keys on Add.
        IOSPw_DicGoods.Clear();
        Dot_DicGoods.Clear();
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
            // int.Parse throws if Img is not an integer, which stops the loop with the tables
            // partly filled.
            data.img = int.Parse(listdata[i]["Img"].ToString());
            IOSPw_DicGoods.Add(data.index, data);
            // A ProductId that appears twice in the list makes this Add throw.
            Dot_DicGoods.Add(data.productId, data);
        }
        Debug.Log("tset!!!!!!!!!!!!!!!!!!!!");
        // A non-empty Banner switches to the banner layout: bonus labels on, panel moved down and
        // the goods clip area shrunk to make room for the banner.
        if (res.Banner != null && res.Banner != string.Empty)
        {
            Debug.Log("pppppppppppp____" + res.Banner);
            isfirst = true;
            if (activitybanner != null)
                activitybanner.gameObject.SetActive(true);
            Debug.Log("oooooooooooooooo");
            this.transform.Translate(Vector3.down * 0.4f);
            goodviewp.clipRange = new Vector4(0, -35, 1265, 390);
            if (activitybanner != null)
            {
                activitybanner.gameObject.transform.localPosition = new Vector3(-460, 96, 0);
                activitybanner.gameObject.transform.localScale = new Vector3(0.9f, 1f, 1f);
            }
            // The banner picture is fetched separately and applied in OnAckGetPic; the goods below
            // are drawn without waiting for it.
            HttpClient.Instance.Request("/public/images/activity/" + res.Banner, OnAckGetPic);
        }
        else
        {
            Debug.Log("klklklkllklk");
            goodviewp.clipRange = new Vector4(0, -40, 1265, 400);
            goodviewp.transform.localPosition = new Vector3(0, -50, 0);
        }
        // Runs for both layouts, after isfirst is settled, so every label gets the right bonus
        // text.
        showIOSPwGoods();
    }

    void OnAckGetPic(WWW www)
    {
        // On a download error the banner keeps whatever it showed and nothing is cached.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("erro");
            DebugLog.Log(www.error);
            return;
        }
        if (www.texture != null)
        {
            Debug.Log(www.texture.name + "_0000000000");
            // The cache key is the last path segment of the URL, so ".../activity/a.png" is stored
            // as "a.png".
            string[] split = www.url.Split(new char[] { '/', '\\' });
            string imageName = split[split.Length - 1];
            UserData.Instance.AddTexture(imageName, www.texture);
            if (activitybanner != null)
                activitybanner.Init(www.texture);
            else
                DebugLog.Log("activity interface is destroy");
        }
    }

    public void ActivateMenu(string channel, string payID)
    {
        for (int j = 0; j < m_ExUIMenuBtn.Length; ++j)
        {
            // A button matches when its PayChannel appears anywhere inside channel. One channel
            // string can therefore activate several buttons, each taking its own Index.
            int i = channel.IndexOf(m_ExUIMenuBtn[j].PayChannel);
            if (i != -1)
            {
                m_ExUIMenuBtn[j].gameObject.name = m_n32MenuNum.ToString() + channel;
                m_ExUIMenuBtn[j].gameObject.SetActive(true);
                m_ExUIMenuBtn[j].Init(m_n32MenuNum, payID);

                // The first matched button becomes the selected page unless a selection already
                // exists.
                if (m_n32SelectMenu == -1)
                {
                    m_n32SelectMenu = m_n32MenuNum;
                }
                ++m_n32MenuNum;
            }

            // The YEEPAY pay ID is kept from the first channel that contains it and never
            // overwritten. The check sits inside the button loop, so with no buttons it is never
            // recorded.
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
        // Sets the grid's reposition flag so the menu buttons are laid out again, for example
        // after ActivateMenu enables more of them.
        m_GridMenuBtns.repositionNow = true;
    }

    //---------------------------------------------------------------
    private int m_n32SelectMenu = -1;
    /// <summary>
    /// Setting this only stores the index; ShowNowPageGoods must be called to redraw the page.
    /// </summary>
    public int SelectMenu
    {
        get { return m_n32SelectMenu; }
        set { m_n32SelectMenu = value; }
    }

    //---------------------------------------------------------------
    Dictionary<string, List<GoodsData>> m_DicGoods = new Dictionary<string, List<GoodsData>>();

    /// <summary>
    /// Groups goods by payID, keeping their arrival order within each group. A null payID makes the
    /// dictionary throw.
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
        // The scroll position is reset only when there are old items, before they are removed.
        if (m_GridGoods.transform.childCount > 0)
        {
            UIDraggablePanel parent = m_GridGoods.transform.parent.GetComponent<UIDraggablePanel>();
            parent.ResetPosition();
        }

        for (int i = 0; i < m_GridGoods.transform.childCount; ++i)
        {
            Destroy(m_GridGoods.transform.GetChild(i).gameObject);
        }
        // Destroy takes effect only later in the frame, so the children are detached now to keep
        // them out of the next grid layout.
        m_GridGoods.transform.DetachChildren();
    }

    private void ClearGoodsData()
    {
        m_DicGoods.Clear();
    }

    /// <summary>
    /// Drops every goods item stored under payID; unknown IDs are ignored.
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
        Debug.Log("showGOods_____::::::");
        if (IOSPw_DicGoods.Count > 0)
        {
            // Items are created in the dictionary's enumeration order, and existing grid children
            // are not cleared first.
            foreach (GoodsData goods in IOSPw_DicGoods.Values)
            {
                GameObject obj = (GameObject)Instantiate(IOSPwShopItem);
                obj.GetComponent<RechargeGoods>().InitGoods(goods);
                obj.transform.parent = m_GridGoods.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.name = goods.index.ToString() + "_Goods";
                Debug.Log("showGOods_____KLKLKLKLKLKLL");
                if (isfirst)
                {
                    // Example: productPoint "100" gives the label "+50". A non-numeric
                    // productPoint makes float.Parse throw.
                    obj.GetComponent<RechargeGoods>().m_labelDescribe.text = "+"+float.Parse(goods.productPoint) / 2f;
                }
                else
                {
                    obj.GetComponent<RechargeGoods>().m_labelDescribe.text = string.Empty;
                }
            }
            m_GridGoods.repositionNow = true;
        }
    }
    //显示指定页面商品
    private void ShowPageGoods(int index)
    {
        Debug.Log("Show Page Goos!!!!!!!!!!!!!!!!!" + "index" + index);
        // Index values come from the activation counter, so a valid page index is below the button
        // count.
        if (index < 0 || index >= m_ExUIMenuBtn.Length)
        {
            return;
        }

        // The old items are removed before the lookup below, so an index that matches no button
        // leaves an empty grid.
        ClearUI();

        m_n32SelectMenu = index;
        // Any earlier goods choice belongs to the previous page, so it is cleared.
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

                // Goods under the YEEPAY pay ID expand into one item per card name; all other
                // goods make a single item each.
                if (!string.IsNullOrEmpty(m_YiBaoPayID) && data.payID == m_YiBaoPayID)
                {
                    yiBaoAddGoods(i, idx, data);
                }
                else
                {
                    // The stored GoodsData is changed in place, so its index becomes its position
                    // in this page's list.
                    data.index = i;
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
            // Every button receives the chosen index and decides for itself whether it is the
            // selected one.
            m_ExUIMenuBtn[i].SetMenuSelect(index);
        }

    }

    //易宝支付
    //---------------------------------------------------------------
    private void yiBaoAddGoods(int n, int btnIndex, GoodsData data)
    {
        for (int i = 0; i < m_yiBaoPayName.Length; ++i)
        {
            GoodsData tempData = new GoodsData();
            // Encodes goods position and card name into one index. With 15 names, goods 2 and card
            // 3 give 3 + 2 * 15 = 33.
            tempData.index = i + n * m_yiBaoPayName.Length;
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
        // The broadcast reaches every object under the goods grid, and a missing handler is not an
        // error. The index is then stored here and in Recharge.
        m_GridGoods.gameObject.BroadcastMessage("OnSelectRechargeGoods", index, SendMessageOptions.DontRequireReceiver);
        m_n32SelectGoods = index;
        Recharge.IOSPw_payitemIndex = index;

        Debug.Log("goods Index____---------" + index);
    }
    //---------------------------------------------

    private int m_n32SelectGoods = -1;
    //返回支付通道
    public string GetMenuPayID(int index)
    {
        // Returns the PayID of the button whose Index equals index, or null when no button has it.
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
                // Reverses the encoding in yiBaoAddGoods: 33 / 15 = 2 picks the goods and 33 % 15
                // = 3 picks the card name.
                int n = m_n32SelectGoods / m_yiBaoPayName.Length;
                int n2 = m_n32SelectGoods % m_yiBaoPayName.Length;
                // m_DicGoods[payID] throws if no goods were added under this pay ID.
                if (m_n32SelectGoods >= 0 && n >= 0 && n < m_DicGoods[payID].Count)
                {
                    GoodsData goodsData = m_DicGoods[payID][n];
                    // A new GoodsData is returned with the card name as productName, so the stored
                    // item keeps its own name.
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
                // With no goods chosen, m_n32SelectGoods is -1 and the result is null.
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
        // True only when the selected page's pay ID matches the recorded YEEPAY pay ID; false
        // while either ID is missing.
        string payID = GetMenuPayID(m_n32SelectMenu);

        if (!string.IsNullOrEmpty(payID) && !string.IsNullOrEmpty(m_YiBaoPayID) && payID == m_YiBaoPayID)
        {
            return true;
        }

        return false;
    }
}
