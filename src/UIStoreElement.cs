/*
 * This component fills one store goods tile and keeps it current. SetGoods copies a UIStore.Goods
 * into the tile. It chooses the currency (coins, then cash, then ticket), sets the icon and text,
 * and computes the price from Add and Count. When m_FreeInfo is present, it shows either
 * free-purchase status with a countdown or a discount label. setTime runs a one-second
 * InvokeRepeating countdown in m_n32Time. Update redraws that countdown every frame and, once it
 * has run out, broadcasts NetSGetGoods once to refetch goods. OnUpdateGoods and SetStoreElementCd
 * pass matching new data back into SetGoods. Clicking selects the tile and reports upward, and
 * double-clicking requests a direct buy.
 */
using UnityEngine;

public class UIStoreElement : MonoBehaviour
{
    /// <summary>
    /// The currency that prices this tile; it decides the icon and the purchase-count wording.
    /// </summary>
    public enum GoodsType
    {
        eGold,
        eCash,
        eTicket
    }
    /// <summary>
    /// setIcon appends the goods avatar to this resource path.
    /// </summary>
    private const string m_cstrIconTexPath = "Imgs/Store/store_";

    public StringIDLabel m_labelName;
    public UILabel m_lableNum;
    public UISprite m_spriteGold;
    public UILabel m_lableTxt;
    public UITexture m_texIcon;
    public UISprite m_sprBackGround;
    public bool m_bIsSelect = false;
    /// <summary>
    /// Holds the downloaded texture so Update can put it back if the icon's mainTexture becomes
    /// null.
    /// </summary>
    private Texture2D textures;
    //---------限时金币-----------
    public TimeCountdown m_FreeInfo;
    /// <summary>
    /// The last data passed to SetGoods. Update, the click handlers and the GoodsId matches all
    /// read it, so SetGoods must run first.
    /// </summary>
    private UIStore.Goods m_Goods;

    /// <summary>
    /// The icon stays hidden until the download succeeds; on an error it remains hidden.
    /// </summary>
    public void InitTex(string av)
    {
        m_texIcon.gameObject.SetActive(false);
        HttpClient.Instance.Request("/public/images/activity/" + av,OnAckGetPic);
    }

	private void OnAckGetPic( WWW www )
	{
		if ( !string.IsNullOrEmpty(www.error) )
		{
			DebugLog.Log(www.error);
			return;
		}
        

		if ( www.texture != null )
        {
            // The cache key is the last URL segment, splitting on either slash, so "a/b/c.png"
            // gives "c.png".
            string[] url = www.url.Split(new char[] { '/', '\\' });
            string key = url[url.Length - 1];

            // The texture is cached in UserData even when this tile has no icon widget.
            UserData.Instance.AddTexture(key, www.texture);
            if (m_texIcon != null)
            {
                textures = www.texture;
                m_texIcon.mainTexture = textures;
                m_texIcon.gameObject.SetActive(true);
            }
		}
	}

    void Update()
    {
        if (m_texIcon.mainTexture == null)
        {
            m_texIcon.mainTexture = textures;
        }

        if (m_FreeInfo != null)
        {
            // The countdown display only applies to goods with Discount 1; any other goods keep
            // the discount text written by SetGoods.
            if (m_Goods.Discount != 1)
                return;
            
            if (m_Goods.MaxFreeTimes <= m_Goods.FreeTimes && m_n32Time == 0)
            {
                m_FreeInfo.m_labelTimeTxt.text = string.Empty;
            }
            else if (m_n32Time > 0)
            {
                if (Singleton<LanguageSystem>.Instance.CurrentLanguage.ToLower() == "en")
                {
                    m_FreeInfo.m_labelTimeTxt.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeTime") + Common.SecondToStrTime(m_n32Time,"HH:mm:ss");
                }
                else
                {
                    m_FreeInfo.m_labelTimeTxt.text = Common.SecondToStrTime(m_n32Time, "HH:mm:ss") + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeTime");
                }
                // This marks that a countdown was shown, so the refresh below fires only once,
                // after it runs out.
                RefreshData = true;
            }
            else
            {
                if (m_Goods.FreeTimes >= m_Goods.MaxFreeTimes)
                {
                    m_FreeInfo.m_labelTimeTxt.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeOver");
                }
                else
                {
                    m_lableNum.text = "0";
                    m_FreeInfo.m_labelTimeTxt.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeTimes") + m_Goods.FreeTimes.ToString() + "/" + m_Goods.MaxFreeTimes.ToString();
                }

                if (RefreshData)
                {
                    // The flag is cleared right after broadcasting, giving one goods refresh per
                    // expired countdown.
                    UISystem.Instance.BroadcastMessage("NetSGetGoods", true);
                    RefreshData = false;
                }    
            }
        }     
    }

    bool RefreshData = false;

    /// <summary>
    /// Remaining countdown seconds; setTime and UpdateTime keep it at zero or above.
    /// </summary>
    private int m_n32Time;

    public void SetGoods(UIStore.Goods gData)
    {
        if ( GameClient.Instance.m_strLanguage == "ZH_CN" )
        {
            m_lableTxt.multiLine = true;
            m_lableTxt.shrinkToFit = false;
        }
        m_Goods = gData;
        GoodsType type = GoodsType.eGold;
        int n32Num = 0;
        // Coins win over cash, and cash over tickets. If all three are zero, the tile stays gold
        // with a price of 0.
        if (m_Goods.Coins > 0)
        {
            type = GoodsType.eGold;
            n32Num = m_Goods.Coins;
        }
        else if (gData.Cash > 0)
        {
            type = GoodsType.eCash;
            n32Num = m_Goods.Cash;
        }
        else if (gData.Ticket > 0)
        {
            type = GoodsType.eTicket;
            n32Num = m_Goods.Ticket;
        }

        // The template's $0 slot is filled with today's Count by FillString below; ticket goods
        // switch to the exchange wording.
        string strTemp = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("今天已经购买了$0个");
        string iconName = "icon_coin_2";
        switch (type)
        {
            case GoodsType.eGold:
                {
                    iconName = "icon_coin_2";
                    break;
                }
            case GoodsType.eCash:
                {
                    iconName = "icon_dimond_2";
                    break;
                }
            case GoodsType.eTicket:
                {
                    iconName = "icon_piece_1";
                    strTemp = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("今天已经兑换了$0个");
                    break;
                }
        }

        string[] param = { m_Goods.Count.ToString() };
        string strRecommend = string.Empty ;
		if (gameObject.name != "StoreElement(Clone)")
        {
            strRecommend = string.Empty;
        }
        
        // Japanese text leaves out the purchase-count sentence.
        if (GameClient.Instance.m_strLanguage == "JP")
        {
            m_lableTxt.text = m_Goods.Content +  strRecommend;
        }
        else
        {
            m_lableTxt.text = m_Goods.Content + strRecommend + Common.FillString(strTemp, param);
        }
        m_spriteGold.spriteName = iconName;
        m_labelName.text = m_Goods.Name;
        
        // The price grows with each purchase today. For example, Coins 100, Add 20 and Count 3
        // show 160.
        m_lableNum.text = (n32Num + m_Goods.Add * m_Goods.Count).ToString();
        setIcon(m_Goods.Avatar);

        if (m_FreeInfo != null)
        {
            m_FreeInfo.gameObject.SetActive(true);
            m_FreeInfo.m_labelTimeTxt.text = string.Empty;
            // Discount 1 means free-purchase mode. With no remaining time, the tile shows the
            // free-times tally or the over text; otherwise it starts the countdown.
            if (m_Goods.Discount == 1)
            {
                if (gData.RemainTime == 0)
                {
                    if (m_Goods.FreeTimes >= m_Goods.MaxFreeTimes)
                    {
                        m_FreeInfo.m_labelTimeTxt.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeOver");
                    }
                    else
                    {
                        // While free purchases remain, the price label shows the localized free
                        // text instead of a number.
                        m_lableNum.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Free");
                        m_FreeInfo.m_labelTimeTxt.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeTimes") + m_Goods.FreeTimes.ToString() + "/" + m_Goods.MaxFreeTimes.ToString();
                    }
                }
                else
                {
                    setTime(gData.RemainTime);
                    if (Singleton<LanguageSystem>.Instance.CurrentLanguage.ToLower() == "en")
                    {
                        m_FreeInfo.m_labelTimeTxt.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeTime") + Common.SecondToStrTime(gData.RemainTime, "HH:mm:ss");
                    }
                    else
                    {
                        m_FreeInfo.m_labelTimeTxt.text = Common.SecondToStrTime(gData.RemainTime,"HH:mm:ss") + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("BuyCardBagFreeTime");
                    }
                }
            }
            else
            {
                // The discount label differs by language. Discount 80 shows 8 (integer division by
                // 10) for zh_cn and 20 (100 minus Discount) for others.
                if (Singleton<LanguageSystem>.Instance.CurrentLanguage.ToLower() == "zh_cn")
                {
                    m_FreeInfo.m_labelTimeTxt.text = (m_Goods.Discount / 10).ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FreeOff");    
                }
                else
                {
                    m_FreeInfo.m_labelTimeTxt.text = (100 - m_Goods.Discount).ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FreeOff");
                }
            }
        }
    }

    /// <summary>
    /// Updates only the tile whose GoodsId matches the incoming goods; other tiles ignore it.
    /// </summary>
    void SetStoreElementCd(UIStore.Goods g)
    {
        if (m_Goods.GoodsId == g.GoodsId)
        {
            SetGoods(g);
        }
    }

    /// <summary>
    /// Any running countdown is cancelled first, so only one ever ticks. Negative times start at
    /// zero, and the first tick comes one second later.
    /// </summary>
    public void setTime(int time)
    {
        if (IsInvoking("UpdateTime"))
        {
            CancelInvoke("UpdateTime");
        }        

        m_n32Time = time;
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
        }        
        InvokeRepeating("UpdateTime", 1, 1);
    }

    void UpdateTime()
    {
        // Starting from 1, the count reaches 0 on one tick; on the next tick it would go to -1, is
        // clamped back to 0 and the repeat stops.
        m_n32Time--;
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
            CancelInvoke("UpdateTime");
        }
    }
    void OnUpdateGoods(UIStore.Goods gData)
    {
        if (gData.GoodsId.Equals(m_Goods.GoodsId))
        {
            SetGoods(gData);
        }
    }

    /// <summary>
    /// Selecting sends the goods name to both analytics services and shows the highlight;
    /// deselecting only hides the highlight.
    /// </summary>
    public void SetSelect(bool bSelect)
    {
        m_bIsSelect = bSelect;
        if (bSelect)
        {
            MixpanelControlInterface.Instance.SendEvent(m_Goods.Name);
            FlurryControlInterface.flurryTrackEvent(m_Goods.Name);
            m_sprBackGround.gameObject.SetActive(true);
        }
        else
        {
            m_sprBackGround.gameObject.SetActive(false);
        }
    }

    void setIcon(string id)
    {
        string strID = id.ToString();

		// The load is asynchronous. If the asset is not a Texture, the "as" cast gives null, and
		// Update then restores the downloaded texture.
		ResourceSystem.Load(m_cstrIconTexPath + strID, delegate(UnityEngine.Object asset)
		{
            m_texIcon.mainTexture = asset as Texture;
		});
    }

    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
        if (pause)
            return;
    }

    void OnClick()
    {
        // Clicking an already selected tile does nothing; otherwise the tile selects itself and
        // sends OnStoreElementClick with its GoodsId up the hierarchy.
        if (m_bIsSelect)
        {  // 相同点击 直接使用过
            return;
        }
        SetSelect(true);
        SendMessageUpwards("OnStoreElementClick", m_Goods.GoodsId);
    }

    void OnDoubleClick()
    {
        // A double-click buy is blocked while GuideBuild11Start is true.
        if (UserData.Instance.GuideBuild11Start == false)
            SendMessageUpwards("OnDoubuleBuy", m_Goods.GoodsId);
    }

}
