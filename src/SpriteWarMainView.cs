/*
 * Drives the main screen of the event. On load it requests the event info, clears the labels and
 * card slots, then fills them from the reply. It copies the counts, price and buy flag into the
 * SpriteWarModel singleton, where the map view reads them. While open it registers itself as
 * SpriteWarModel.MainView, and OnReturn clears that, so other screens can call OnRefreshTimes or
 * OnRefreshView on it. A once-per-second countdown started by setTime keeps the remaining-time
 * label and the model's TimeType phase up to date, and the other handlers open further layers or
 * show the reward tips.
 */
using UnityEngine;

public class SpriteWarMainView : MonoBehaviour {
    public UILabel m_Label_LeftTimes;
    public UILabel m_Label_LeftTime;
    public UILabel m_Label_Condition;
    public UILabel m_Label_FinishTimes;
    public GameObject m_GameObject_Card1;
    public GameObject m_GameObject_Card2;
    public SpriteWarMainTipsView m_GameObject_Tips;

    /// <summary>
    /// Full event length in seconds from the reply; UpdateTime splits it into thirds to choose
    /// TimeType.
    /// </summary>
    private int totalTime;

    private CardInfo card1;
    private CardInfo card2;

    private bool canBuyNum;
	public UISprite m_Info;

    void Start()
    {
		m_Info.spriteName = "SpriteWar_Title";
    }
    void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("isNew",1);
        HttpClient.Instance.Request(Url.SPRITEWAR_GETINFO, form, OnAckGetInfo);
    }

    /// <summary>
    /// Handles both the first load and OnRefreshView. The loading state is closed whether or not
    /// the request succeeded, and a failed reply leaves the screen through OnReturn.
    /// </summary>
    void OnAckGetInfo(Response res)
    {
        DeafaultView();
        UISystem.Instance.OnLoadOK(gameObject);
        
        if(res.Success)
        {
            SpriteWarModel.Instance.MainView = this;
            
            // The first card id is always read; the second card slot is shown only when the reply
            // lists exactly two ids.
            card1 = Singleton<CardDataBase>.Instance.GetCardForID(res.Data["cardIds"][0].ToString());
            showCard1();
            if(res.Data["cardIds"].Count == 2)
            {
                card2 = Singleton<CardDataBase>.Instance.GetCardForID(res.Data["cardIds"][1].ToString());
                showCard2();
            }
            // The same field is kept both as this local flag and as an int in the model, where the
            // map view tests CanBuy == 1.
            canBuyNum = res.Data["canBuyNum"].ToString() == "1";
            SpriteWarModel.Instance.SpriteWarTimes = int.Parse(res.Data["surplusNum"].ToString());
            SpriteWarModel.Instance.BuyCrash = int.Parse(res.Data["buyNumPrice"].ToString());
            SpriteWarModel.Instance.CanBuy = int.Parse(res.Data["canBuyNum"].ToString());
            // totalTime has to be set before setTime, because setTime runs UpdateTime at once and
            // that uses totalTime to pick the phase.
            totalTime = int.Parse(res.Data["totalTime"].ToString());
            OnRefreshTimes();
            setTime(int.Parse(res.Data["surplusTime"].ToString()));
            m_Label_FinishTimes.text = res.Data["taskInfo"]["finishNum"].ToString()
                + " / " + res.Data["taskInfo"]["num"].ToString();
            m_Label_Condition.text = res.Data["taskInfo"]["desc"].ToString();

            m_GameObject_Tips.SetData(res.Data["taskAward"]);
        }else
        {
            OnReturn();
        }
        
    }

    /// <summary>
    /// Resets every label and hides both card slots and the tips so nothing from an earlier reply
    /// stays visible before the new one is applied.
    /// </summary>
    void DeafaultView()
    {
        m_Label_LeftTimes.text  = string.Empty;
        m_Label_FinishTimes.text  = string.Empty;
        m_Label_LeftTime.text  = string.Empty;
        m_Label_Condition.text  = string.Empty;
        
        m_GameObject_Card1.gameObject.SetActive(false);
        m_GameObject_Card2.gameObject.SetActive(false);
        m_GameObject_Tips.gameObject.SetActive(false);
    }

    void Init()
    {

    }
    
    void OnClickCard1()
    {
        DebugLog.Log("OnClickCard1");
        TiptopCardDetails.CreateBaseCards(card1.CardId, null);
    }
    void OnClickCard2()
    {
        DebugLog.Log("OnCardCard2");
        TiptopCardDetails.CreateBaseCards(card2.CardId, null);
    }
    

    void OnReturn()
    {
        DebugLog.Log("OnReturn");
        // Clearing BossId lets SpriteWarPoint.SetData pick the current boss afresh the next time
        // the map is filled.
        SpriteWarModel.Instance.BossId = 0;
        SpriteWarModel.Instance.MainView = null;
        UISystem.Instance.Backward(this.gameObject);
    }
    void OnShop()
    {
        DebugLog.Log("OnShop");
        UISystem.Instance.CreateLayer("Store/UIStore");
    }
    void OnCardGroup()
    {
        DebugLog.Log("OnCardGroup");
        UISystem.Instance.CreateLayer("CardGroup/NewOneCardGroup");
    }
    void OnGetReward()
    {
        DebugLog.Log("OnGetReward");
        m_GameObject_Tips.gameObject.SetActive(true);
    }
    void OnFight()
    {
        DebugLog.Log("OnFight");
        UISystem.Instance.CreateLayer("SpriteWar/SpriteWarMapView");
    }
    void OnRank()
    {
        DebugLog.Log("OnRank");
        UISystem.Instance.CreateLayer("SpriteWar/SpriteWarMemberView");
    }

    void showCard1()
    {
        m_GameObject_Card1.gameObject.SetActive(true);
        UITexture m_Texture_Card1 = m_GameObject_Card1.transform.FindChild("Texture").GetComponent<UITexture>();
        UILabel m_Label_Card1 = m_GameObject_Card1.transform.FindChild("Label").GetComponent<UILabel>();
        Transform m_Transform_starts = m_GameObject_Card1.transform.FindChild("starts").GetComponent<Transform>();
        // The head texture arrives through a callback, so the slot can show its name and stars
        // before its picture.
        ResourceSystem.Load(Common.GetCardHeadPath(card1.CardId), (item) =>
                {
                    m_Texture_Card1.mainTexture = item as Texture;
                }
        );
        m_Label_Card1.text = card1.CardName;
        // The first Star children under "starts" are shown and the rest hidden.
        for( int i = 0; i< m_Transform_starts.childCount; i++)
        {
            m_Transform_starts.GetChild(i).gameObject.SetActive(i < card1.Star);
        }
    }
    /// <summary>
    /// Same layout work as showCard1, for the second slot and card2.
    /// </summary>
    void showCard2()
    {
        m_GameObject_Card2.gameObject.SetActive(true);
        UITexture m_Texture_Card1 = m_GameObject_Card2.transform.FindChild("Texture").GetComponent<UITexture>();
        UILabel m_Label_Card1 = m_GameObject_Card2.transform.FindChild("Label").GetComponent<UILabel>();
        Transform m_Transform_starts = m_GameObject_Card2.transform.FindChild("starts").GetComponent<Transform>();
        ResourceSystem.Load(Common.GetCardHeadPath(card2.CardId), (item) =>
                {
                    m_Texture_Card1.mainTexture = item as Texture;
                }
        );
        m_Label_Card1.text = card2.CardName;
        for( int i = 0; i< m_Transform_starts.childCount; i++)
        {
            m_Transform_starts.GetChild(i).gameObject.SetActive(i < card2.Star);
        }
    }
    void OnCloseTips()
    {
        m_GameObject_Tips.gameObject.SetActive(false);
    }
    public void OnRefreshTimes()
    {
        m_Label_LeftTimes.text = SpriteWarModel.Instance.SpriteWarTimes.ToString();
    }

    /// <summary>
    /// Remaining seconds counted down by UpdateTime; it is held at zero once it reaches it.
    /// </summary>
    private int m_n32Time;
    /// <summary>
    /// Any running countdown is cancelled first, so only one repeating UpdateTime is active at a
    /// time.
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
        // Called once straight away so the label is filled without waiting a second; this first
        // call already takes one second off the given time.
        UpdateTime();
        InvokeRepeating("UpdateTime", 1, 1);
    }
    /// <summary>
    /// Each call removes one second, stops repeating at zero and sets TimeType from the thirds of
    /// totalTime. For example, totalTime 900 gives limits 300 and 600, so 450 seconds left is phase
    /// 2 and 200 is phase 3. The limits use integer division, so totalTime 1000 gives 333 and 666.
    /// </summary>
    void UpdateTime()
    {
        m_n32Time--;
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
            CancelInvoke("UpdateTime");
        }

        if(m_n32Time <= totalTime / 3)
        {
            SpriteWarModel.Instance.TimeType = 3;
        }else if(m_n32Time <= totalTime / 3 * 2)
        {
            SpriteWarModel.Instance.TimeType = 2;
        }else
        {
            SpriteWarModel.Instance.TimeType = 1;
        }
        
        // Worked split: 90061 seconds gives d = 1, m = 3661, h = 1, n = 1, s = 1, so the label
        // reads 1 with the day unit and 1 with the hour unit.
        int m = m_n32Time;
        int d = m_n32Time / 24 / 60 / 60;
        int h, n, s;
        m = m_n32Time - 86400 * d;
        h = m / 60 / 60;
        n = m / 60 % 60;
        s = m % 60;
        string text = string.Empty;
        // A day or more shows days and hours, an hour or more hours and minutes, otherwise
        // "minutes : seconds" while any time remains.
        if (m_n32Time >= 86400)
        {
            if (d > 0)
            {
                text += d.ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("天") + string.Empty;
            }
            if (h > 0)
            {
                text += h.ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("时") + string.Empty;
            }
        }
        else if (m_n32Time >= 3600)
        {
            if (h > 0)
            {
                text += h.ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("时") + string.Empty;
            }
            if (n > 0)
            {
                text += n.ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("分");
            }
        }
        else
        {
            // Minutes and seconds are not zero-padded, so 65 seconds shows as "1 : 5"; at zero the
            // label is left empty.
            if (m_n32Time > 0)
            {
                text = n + " : " + s;
            }
        }
        m_Label_LeftTime.text = text;
    
    }
    /// <summary>
    /// Sends the same request as OnLoad, and OnAckGetInfo then clears and refills the whole view.
    /// </summary>
    public void OnRefreshView()
    {
        WWWForm form = new WWWForm();
        form.AddField("isNew", 1);
        HttpClient.Instance.Request(Url.SPRITEWAR_GETINFO, form, OnAckGetInfo);
    }
}
