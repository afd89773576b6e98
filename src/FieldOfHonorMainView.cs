/*
 * Drives the Field of Honor screen, with four tabs: sign-up, guessing, pub and shop, plus the
 * money labels and the tab-specific buttons. DefaultSelectedBg is the single switch point: it
 * resets every tab, shows the chosen view and starts that tab's loading. The sign-up, pub and shop
 * tabs fetch data over HttpClient, and their callbacks fill the child views. The guessing tab
 * reads league data cached in FieldOfHonorModal. Shop purchases and refreshes write the new league
 * point balance into UserData and redraw the labels, and the shared ShowMovePic flag blocks tab
 * changes and several buttons while it is set.
 */
using UnityEngine;
using LitJson;
using System;

public class FieldOfHonorMainView : MonoBehaviour
{
    public UISprite m_ButtonBg_Sign;
    public UISprite m_ButtonBg_Guess;
    public UISprite m_ButtonBg_Pub;
    public UISprite m_ButtonBg_Shop;

    public UISprite m_ButtonReset;

    public FieldOfHonorSignView m_SignView;
    public FieldOfHonorGuessView m_GuessView;
    public FieldOfHonorPubView m_PubView;
    public FieldOfHonorShopView m_ShopView;

    public UILabel m_Label_Cash;
    public UILabel m_Label_FieldMoney;

    public UIButton m_Button_Recharge;

    public UIButton m_Button_ReSet;
    public UIButton m_Button_Buy;

    public UIButton m_Button_Record;
    public UIButton m_Buttom_BuyAll;

    /// <summary>
    /// Index of the visible tab (1 sign-up, 2 guess, 3 pub, 4 shop). It starts at 0, so the first
    /// DefaultSelectedBg(1) is not skipped as a repeat.
    /// </summary>
    private int _currentBtn;
    /// <summary>
    /// ShowMovePic is cleared before selecting tab 1, because DefaultSelectedBg returns at once
    /// while the flag is set. The instance is also registered as FieldOfHonorModal.mainView so
    /// other code can reach it.
    /// </summary>
    private void OnLoad(UISystem.LoadOperation op)
    {
        FieldOfHonorModal.Instance.ShowMovePic = false;
        DefaultSelectedBg(1);
        SetCashAndFieldMoney();
        m_PubView.setBackFun(SetCashAndFieldMoney);
        FieldOfHonorModal.Instance.mainView = this;
    }
    public void OnGetInfo( )
    {
        UISystem.Instance.ShowLoading(gameObject);
        HttpClient.Instance.Request(Url.FIELDOFHONOR_GETINFO, null, OnGetInfoBack);
    }

    /// <summary>
    /// If the response holds neither a current nor a next league, the feature is reported as not
    /// open and the screen closes. A failed request also closes the screen.
    /// </summary>
    private void OnGetInfoBack(Response res )
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.Success)
        {
            Debug.Log(res.Data.ToJson());
            if(res.Data["LeagueNow"].Count == 0 && res.Data["LeagueNext"].Count == 0)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("functionNoOPen", "dialog_sclose");
                });
                UISystem.Instance.Backward(gameObject);
                return;
            }
            m_SignView.InitData(res.Data);
        }
        else
        {
            UISystem.Instance.Backward(gameObject);
        }
    }

    /// <summary>
    /// Needs no request, because it uses league data already cached in FieldOfHonorModal. When none
    /// is cached, _currentBtn is zeroed first, so DefaultSelectedBg(1) does not treat tab 1 as
    /// already selected and does switch back to sign-up.
    /// </summary>
    void OnGuessInfo()
    {
        if(FieldOfHonorModal.Instance.LeagueCurrendData == null)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("FiledOfHonorGuessNoStart", "dialog_sclose");
            });
            _currentBtn = 0;
            DefaultSelectedBg(1);
        }
        else
        {
            m_GuessView.InitData(FieldOfHonorModal.Instance.LeagueCurrendData);
        }
    }

    void OnPubInfo()
    {
        UISystem.Instance.ShowLoading(gameObject);
        HttpClient.Instance.Request(Url.FIELDOFHONOR_PUBRESULT, null, OnPubInfoBack);
    }
    void OnPubInfoBack(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.Success)
        {
            Debug.Log(res.Data.ToJson());
            m_PubView.InitData(res.Data);
        }
        else
        {
            DefaultSelectedBg(_currentBtn);
        }
    }

    /// <summary>
    /// Remembers which shop request is in flight, so OnShopInfoBack can tell a point-paid refresh
    /// (2) from a plain load (0) or a free refresh (1).
    /// </summary>
    int idxType;
    /// <summary>
    /// All three shop requests share OnShopInfoBack; only the endpoint differs.
    /// </summary>
    void OnShopInfo( int i)
    {
        idxType = i;
        UISystem.Instance.ShowLoading(gameObject);
        if( i == 0 )
        {
            HttpClient.Instance.Request(Url.FIELDOFHONOR_SHOPINFO, null, OnShopInfoBack);
        }
        else if( i == 1 ) //refresh
        {
            HttpClient.Instance.Request(Url.FIELDOFHONOR_REFRESHSHOPINFO, null, OnShopInfoBack);
        }
        else if (i == 2) //refresh
        {
            HttpClient.Instance.Request(Url.FIELDOFHONOR_REFRESHSHOPBYPOINT, null, OnShopInfoBack);
        }
        
    }
    /// <summary>
    /// Free refreshes left, paid refreshes left and the league point price of one paid refresh.
    /// OnReSet reads these to choose between a free refresh, a paid one or a refusal.
    /// </summary>
    int ShopRefreshTimes;
    int LeagueShopRefreshPayNum;
    int LeagueShopRefreshPayPrice;

    void OnShopInfoBack(Response res )
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if(res == null)
        {
            return;
        }
        if (res.Success)
        {
            Debug.Log(res.Data.ToJson());
            // ShopRefreshTimes is always present in the response. The paid-refresh fields are
            // optional, and when they are absent the values from an earlier response are kept.
            ShopRefreshTimes = int.Parse(res.Data["Info"]["ShopRefreshTimes"].ToString());

            if(res.Data["Info"].Contains("LeagueShopRefreshPayNum"))
                LeagueShopRefreshPayNum = int.Parse(res.Data["Info"]["LeagueShopRefreshPayNum"].ToString());

            if (res.Data["Info"].Contains("LeagueShopRefreshPayPrice"))
                LeagueShopRefreshPayPrice = int.Parse(res.Data["Info"]["LeagueShopRefreshPayPrice"].ToString());

            // The reset button is drawn red when any refresh remains, free or paid. For example, 0
            // free + 2 paid gives red, and 0 + 0 gives gray.
            if (LeagueShopRefreshPayNum + ShopRefreshTimes >= 1)
            {
                m_ButtonReset.spriteName = "btn_ReSet_red";
            }
            else
            {
                m_ButtonReset.spriteName = "btn_ReSet_gray";
            }
            // Only a point-paid refresh changes the balance, so only then is the new
            // LeaguePointNow stored and the labels redrawn.
            if(idxType == 2 )
            {
                UserData.Instance.Info.LeaguePoint = int.Parse(res.Data["LeaguePointNow"].ToString());
                SetCashAndFieldMoney();
            }
            m_ShopView.InitData(res.Data);
        }
        else
        {
            DefaultSelectedBg(_currentBtn);
        }
    }


    /// <summary>
    /// Can be called from the pub view as its callback, so it returns quietly when no user info is
    /// loaded yet. It also returns when this component has been destroyed, since Unity's == makes a
    /// destroyed object compare equal to null.
    /// </summary>
    public void SetCashAndFieldMoney()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }
        if(null == this)
        {
            return;
        }
        m_Label_Cash.text = UserData.Instance.Info.Cash.ToString();
        m_Label_FieldMoney.text = UserData.Instance.Info.LeaguePoint.ToString();
        // From one million up, the balance is shown in millions with two truncated decimals. For
        // example, 1234567 gives "1" + "." + "23" + "m" = "1.23m".
        if (UserData.Instance.Info.LeaguePoint >= 1000000)
        {
            string value = UserData.Instance.Info.LeaguePoint.ToString();
            m_Label_FieldMoney.text = value.Substring(0, value.Length - 6) + "." + value.Substring(value.Substring(0, value.Length - 6).Length, 2) + "m";
        }
    }

    void Update()
    {

    }
    /// <summary>
    /// Ignored while ShowMovePic is set, or when the tab is already shown. Otherwise it hides every
    /// view and every tab-specific button and unselects all tab backgrounds, then enables only what
    /// tab i needs and starts its data load.
    /// </summary>
    void DefaultSelectedBg(  int i )
    {
        if( FieldOfHonorModal.Instance.ShowMovePic)
        {
            return;
        }
        if( i == _currentBtn )
        {
            return;
        }
        _currentBtn = i;

        m_Button_Recharge.gameObject.SetActive(false);
        m_Button_ReSet.gameObject.SetActive(false);
        m_Button_Buy.gameObject.SetActive(false);
        m_Button_Record.gameObject.SetActive(false);
        m_Buttom_BuyAll.gameObject.SetActive(false);

        m_ButtonBg_Sign.spriteName = "btn_unselecte";
        m_ButtonBg_Guess.spriteName = "btn_unselecte";
        m_ButtonBg_Pub.spriteName = "btn_unselecte";
        m_ButtonBg_Shop.spriteName = "btn_unselecte";

        m_SignView.gameObject.SetActive(false);
        m_PubView.gameObject.SetActive(false);
        m_GuessView.gameObject.SetActive(false);
        m_ShopView.gameObject.SetActive(false);

        if (i == 1) //sign in
        {
            m_ButtonBg_Sign.spriteName = "btn_selected";
            m_SignView.gameObject.SetActive(true);
            OnGetInfo();
        }else if(i == 2) //guess
        {
            m_ButtonBg_Guess.spriteName = "btn_selected";
            m_GuessView.gameObject.SetActive(true);
            m_Button_Record.gameObject.SetActive(true);
            OnGuessInfo();
        }else if( i == 3) //pub
        {
            m_ButtonBg_Pub.spriteName = "btn_selected";
            m_Button_Recharge.gameObject.SetActive(true);
            m_PubView.gameObject.SetActive(true);
            OnPubInfo();
        }else if( i == 4) //shop
        {
            m_ButtonBg_Shop.spriteName = "btn_selected";
            m_ShopView.gameObject.SetActive(true);
            m_Button_ReSet.gameObject.SetActive(true);
            m_Buttom_BuyAll.gameObject.SetActive(true);
            m_Button_Buy.gameObject.SetActive(true);
            OnShopInfo(0);
        }
    }

    void OnSignClick()
    {
        DefaultSelectedBg(1);
    }
    void OnGuessClick()
    {
        DefaultSelectedBg(2);
    }
    void OnPubClick()
    {
        DefaultSelectedBg(3);
    }
    void OnShopClick()
    {
        DefaultSelectedBg(4);
    }

    void OnBackButton()
    {
        if( FieldOfHonorModal.Instance.ShowMovePic )
        {
            return;
        }
        UISystem.Instance.Backward(gameObject) ;
    }

    void OnRecharge()
    {
        if( FieldOfHonorModal.Instance.ShowMovePic)
        {
            return;
        }
        UISystem.Instance.CreateLayer("Store/Recharge");
    }

    /// <summary>
    /// Buying needs a shop item selected in FieldOfHonorShopItemView. The confirm box puts that
    /// item's card name into its message and calls OnBuyOk with the user's choice.
    /// </summary>
    void OnBuy()
    {
        if(FieldOfHonorShopItemView.SelectedItem == null)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                layer.GetComponent<Alpha_MsgBox>().Init("请先选择商品", null);
            });
            return;
        }
        UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
        {
            Agree_Cancel_MsgBox msgbox = layer.GetComponent<Agree_Cancel_MsgBox>();
            msgbox.Init("FieldOfHonorBuy");
            msgbox.Format( new string[] { FieldOfHonorShopItemView.SelectedItem.m_Label_CardName.text });
            msgbox.SetCallback(OnBuyOk);
        });
    }

    /// <summary>
    /// Only ret == 1 (confirm) sends the purchase, with the selected item's GoodsId.
    /// </summary>
    void OnBuyOk( int ret )
    {
        if( ret == 1 )
        {
            UISystem.Instance.ShowLoading(gameObject);
            WWWForm form = new WWWForm();
            form.AddField("GoodsId", FieldOfHonorShopItemView.SelectedItem.GoodsId);
            HttpClient.Instance.Request(Url.FIELDOFHONOR_SHOPBUY, form, OnBuyResult);
        }
    }

    void OnBuyResult(Response s)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (s.Success)
        {
            Debug.Log(s.Data.ToJson());
            // Marks the item bought and stores the server's new league point balance. When the
            // bought item's LeaguePoint is 0, the whole shop list is also reloaded.
            FieldOfHonorShopItemView.SelectedItem.setHasBuy();
            UserData.Instance.Info.LeaguePoint = int.Parse(s.Data["LeaguePointNow"].ToString());

            if(FieldOfHonorShopItemView.SelectedItem.LeaguePoint == 0)
            {
                OnShopInfo(0);
            }
            SetCashAndFieldMoney();
        }
    }

    /// <summary>
    /// Free refreshes are spent first with no prompt. Next comes a paid refresh, after a confirm
    /// box, if the balance covers the price. Otherwise a message gives the price. With no refreshes
    /// of either kind, nothing happens.
    /// </summary>
    void OnReSet()
    {
        if (ShopRefreshTimes > 0)
        {
            OnShopInfo(1);
        }else if(LeagueShopRefreshPayNum > 0)
        {
            if (UserData.Instance.Info.LeaguePoint >= LeagueShopRefreshPayPrice)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
                {
                    Agree_Cancel_MsgBox msgbox = layer.GetComponent<Agree_Cancel_MsgBox>();
                    msgbox.Init("FieldOfHonorRefreshShopByPoint");
                    msgbox.Format(new string[] { LeagueShopRefreshPayPrice.ToString() });
                    msgbox.SetCallback(OnFreshShopInfo);
                });
            }
            else
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("FieldOfHonorNotMoreNum", "dialog_sclose");
                    msgbox.setFormatInfo(new string[] { LeagueShopRefreshPayPrice.ToString() });
                });
            }
        }
    }

    /// <summary>
    /// Runs after the paid-refresh confirm box; 1 means confirmed and starts the point-paid refresh
    /// (type 2).
    /// </summary>
    void OnFreshShopInfo( int i )
    {
        if( i == 1)
        {
            OnShopInfo(2);
        }
    }

    void OnReCord()
    {
        m_GuessView.setRecordView();
    }

    void OnBuyAll()
    {
        UISystem.Instance.ShowLoading(gameObject);
        HttpClient.Instance.Request(Url.FIELDOFHONOR_SHOPBUYALL, null, OnAllBuyResult);
    }

    /// <summary>
    /// After buying everything, the new balance is stored and the shop list is reloaded to show the
    /// purchases.
    /// </summary>
    void OnAllBuyResult(Response s)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (s.Success)
        {
            UserData.Instance.Info.LeaguePoint = int.Parse(s.Data["LeaguePointNow"].ToString());
           
            OnShopInfo(0);
            SetCashAndFieldMoney();
        }
    }
}
