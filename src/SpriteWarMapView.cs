/*
 * Shows the event map. On load it requests the map info, picks one of four region objects from the
 * reply's mapId and fills ten boss points on it from bossInfos. Which ten are used depends on the
 * TimeType phase the main view computed. While open it registers as SpriteWarModel.MapView, shows
 * the play count from the model, and lets the player buy more plays through a confirmation box and
 * a second request. After a purchase it asks UISystem to broadcast OnRefreshTimes, the method both
 * views use to redraw their count label.
 */
using UnityEngine;

public class SpriteWarMapView : MonoBehaviour {
    SpriteWarPoint[] pointList = new SpriteWarPoint[10];
    /// <summary>
    /// Map type from the reply; it also selects which region object is shown.
    /// </summary>
    private int mapRace = 1;
    public GameObject m_GameObject_BingYuan;
    public GameObject m_GameObject_SenLin;
    public GameObject m_GameObject_HuoShan;
    public GameObject m_GameObject_ZhaoZe;
    public UILabel m_Label_Times;
    public GameObject[] M_BoxList;
    public GameObject m_ShowThieve;
    GameObject currentGameObject;
    void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("isNew", 1);
        HttpClient.Instance.Request(Url.SPRITEWAR_GETMAPINFO, form, OnAckGetInfo);

        // The thieve button starts hidden until the reply says the last boss entry is dead.
        m_ShowThieve.gameObject.SetActive(false);
    }
    void OnAckGetInfo(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if(res.Success)
        {
            SpriteWarModel.Instance.MapView = this;
            OnRefreshTimes();
            Init(int.Parse(res.Data["mapId"].ToString()), SpriteWarModel.Instance.TimeType, false, res.Data["bossInfos"]);
        }else
        {
            OnReturn();
        }
    }
    public void OnRefreshTimes()
    {
        m_Label_Times.text = SpriteWarModel.Instance.SpriteWarTimes.ToString();
    }
    /// <summary>
    /// Values 1, 2, 3 and 4 map to BingYuan, SenLin, ZhaoZe and HuoShan in that order; any other
    /// value keeps the region chosen before.
    /// </summary>
    void Init(int type, int timeType, bool over, LitJson.JsonData da)
    {
        DefaultView();
        mapRace = type;
        if (mapRace == 1)
        {
            currentGameObject = m_GameObject_BingYuan;
        }else if(mapRace == 2)
        {
            currentGameObject = m_GameObject_SenLin;
        }else if(mapRace == 4)
        {
            currentGameObject = m_GameObject_HuoShan;
        }else if(mapRace == 3)
        {
            currentGameObject = m_GameObject_ZhaoZe;
        }
        currentGameObject.gameObject.SetActive(true);
         
        // Each region holds thirty points. All are hidden, then ten are shown by phase: phase 1
        // uses points 1 to 10, phase 2 points 11 to 20 and phase 3 points 21 to 30. In phase 1,
        // point 10 gets idx 1 and da[0] while point 1 gets idx 10 and da[9], so bossInfos needs at
        // least ten entries.
        for ( int i = 30; i>=1; i-- )
        {
            SpriteWarPoint o = currentGameObject.transform.FindChild("Point/SpriteWarPoint"  + i).GetComponent<SpriteWarPoint>();
            o.gameObject.SetActive(false);
            if(timeType == 1)
            {
                if (i <= 10)
                {
                    o.gameObject.SetActive(true);
                    // idx must be set before SetData, which may store it as the current BossId.
                    // Because i counts down, idx rises from 1, so the earliest live entry in
                    // bossInfos is the one claimed.
                    o.idx = 11 - i;
                    o.SetData(da[10 - i]);
                }
            }else if(timeType == 2)
            {
                if (i <= 20 && i> 10)
                {
                    o.gameObject.SetActive(true);
                    o.idx = 21 - i;
                    o.SetData(da[20 - i]);
                }
            }else if(timeType == 3)
            {
                if (i <= 30 && i> 20)
               {
                    o.gameObject.SetActive(true);
                    o.idx = 31 - i;
                    o.SetData(da[30 - i]);
                }
            }
        }
        M_BoxList[0].gameObject.SetActive(false);
        M_BoxList[1].gameObject.SetActive(false);
        M_BoxList[2].gameObject.SetActive(false);
        M_BoxList[3].gameObject.SetActive(false);
        if (over)
        {
            M_BoxList[mapRace - 1].gameObject.SetActive(false);
        }

        m_ShowThieve.gameObject.SetActive(false);
        // Only the final entry of bossInfos decides whether the thieve button appears.
        if(da[da.Count - 1]["isDead"].ToString()=="1")
        {
            m_ShowThieve.gameObject.SetActive(true);
        }
    }
    void DefaultView()
    {
        m_GameObject_BingYuan.gameObject.SetActive(false);
        m_GameObject_SenLin.gameObject.SetActive(false);
        m_GameObject_HuoShan.gameObject.SetActive(false);
        m_GameObject_ZhaoZe.gameObject.SetActive(false);
    }

    void OnGetRewardView()
    {

    }

    void OnReturn()
    {
        SpriteWarModel.Instance.MapView = null;
        UISystem.Instance.Backward(this.gameObject);
    }
    /// <summary>
    /// CanBuy holds the server's canBuyNum value. A value of 1 offers a purchase priced at
    /// BuyCrash; anything else shows a message that no more plays can be bought.
    /// </summary>
    void OnAdd()
    {
        
        if(SpriteWarModel.Instance.CanBuy == 1)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_Buy_MsgBox", (layer) =>
                {
                    Agree_Cancel_Buy_MsgBox m = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
                    string[] s = new string[1];
                    s[0] = SpriteWarModel.Instance.BuyCrash.ToString();
                    m.Init("SpriteWarBuyTimesInfo", s);
                    m.SetCallback(OnBuyEnergy);
                }
            );
        }else
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    Alpha_MsgBox m = layer.GetComponent<Alpha_MsgBox>();
                    m.Init("SpriteWarBuyNoTimes", "dialog_sclose");
                });
        }
    }

    /// <summary>
    /// ret 1 is taken as the confirm choice from the message box; any other value does nothing.
    /// </summary>
    void OnBuyEnergy(int ret)
    {
        if (ret == 1)
        {
            WWWForm form = new WWWForm();
            form.AddField("isNew", 1);
            HttpClient.Instance.Request(Url.SPRITEWAR_BUYNUM, form, OnAckBuyNum);
            UISystem.Instance.ShowLoading(gameObject);
        }
    }
    void OnAckBuyNum(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.Success)
        {
            // Cash is reduced by the price that applied to this purchase, so this must run before
            // BuyCrash is overwritten with the next price below.
            UserData.Instance.Info.Cash = UserData.Instance.Info.Cash - SpriteWarModel.Instance.BuyCrash;
            SpriteWarModel.Instance.SpriteWarTimes = int.Parse (res.Data["surplusNum"].ToString());
			SpriteWarModel.Instance.BuyCrash = int.Parse (res.Data["buyNumPrice"].ToString());
            SpriteWarModel.Instance.CanBuy = int.Parse(res.Data["canBuyNum"].ToString());
            UISystem.Instance.BroadcastMessage("OnRefreshTimes");
        }
    }
    /// <summary>
    /// Re-requests the map info and rebuilds the whole map through OnAckGetInfo and Init.
    /// </summary>
    public void RefreshView()
    {
        WWWForm form = new WWWForm();
        form.AddField("isNew", 1);
        HttpClient.Instance.Request(Url.SPRITEWAR_GETMAPINFO, form, OnAckGetInfo);
    }
    void OnShowThieve()
    {
        UISystem.Instance.CreateLayer("SpriteWar/SpriteWarThieveList");
    }
}
