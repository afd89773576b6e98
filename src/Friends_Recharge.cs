/*
 * Two purchase screens, NewRecharge and Recharge, share one flow, and two more classes build the
 * reward list. The static IOSPw_payitemIndex picks an entry from a menu-group goods dictionary.
 * OnBuy asks the current Android activity to call V3Billing_Buy with that product id and keeps the
 * activity object in jo. The string callbacks then arrive: signature stores a value, and
 * PurchaseFinished posts it with the signed data to a deposit endpoint, then calls
 * V3Billing_Consume through jo, so OnBuy must have run on the same instance before
 * PurchaseFinished. A card panel (m_yiBaoUI) checks three inputs and calls
 * Ifree.PassPort.YiBaoPay. RechargeAward requests a welfare list and creates one RechargeAwardInfo
 * row per entry, and each row picks its icon and text by WelfareType.
 */
using UnityEngine;

/// <summary>
/// Purchase screen bound to NewExUIMenuGroups, with extra VIP and welfare buttons. PurchaseFinished
/// posts with a=1, sends no uin field and sends no tracking events after the purchase.
/// </summary>
public class NewRecharge : MonoBehaviour
{
    private bool localTesting;
    public UILabel m_CashNum;
    public UILabel m_goldNum;
    public NewExUIMenuGroups m_ExUIMenuGroups;
    public UnityEngine.GameObject m_yiBaoUI;
    /// <summary>
    /// Static, so it is shared by every NewRecharge instance. This class only ever clears it, in
    /// OnDestroy and payReturn.
    /// </summary>
    public static bool ispayurl;
    
    public UIInput m_InputValue;
    public UIInput m_InputAcc;
    public UIInput m_InputPwd;
    /// <summary>
    /// Base Y the card panel moves to while the amount field has focus. The account and password
    /// fields add 100 and 200, so with the default 78 the panel goes to 78, 178 or 278.
    /// </summary>
    public float m_fInputHeight = 78f;
    private System.Collections.Generic.Dictionary<string, int> m_dicPayChannel = new System.Collections.Generic.Dictionary<string, int>();
    private string message = string.Empty;
    [HideInInspector]
    public static int IOSPw_payitemIndex=-1;
    
    private bool waiting;
    public UILabel m_juanNum;
    public Transform m_Button_Vip;
    public Transform m_Button_Fuli1;
    public Transform m_Button_Fuli2;
    public UnityEngine.GameObject vip;
    public Transform VipPanel;
    public UISprite BeforeVipSp;
    public UISprite AfterVipSp;
    public UISprite ExpR;
    public UILabel BeforeLabel;
    public UILabel AfterLabel;
    public UILabel ExpLabel;
    public UISprite SpriteCash;
    /// <summary>
    /// Set in OnBuy. PurchaseFinished calls V3Billing_Consume through jo, so it depends on OnBuy
    /// having assigned it earlier on this instance.
    /// </summary>
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    /// <summary>
    /// Written by signature() and copied into the "signature" field of the next deposit request.
    /// Each call replaces the previous value.
    /// </summary>
    private string m_signature;
    private void Start()
    {
        m_Button_Vip.gameObject.SetActive(false);
        m_Button_Fuli1.gameObject.SetActive(false);
        m_Button_Fuli2.gameObject.SetActive(false);

        vip.gameObject.SetActive(false);
        VipPanel.gameObject.SetActive(false);
        
        // All three buttons are hidden first, and only Fuli1 is turned back on. Moving this line
        // above the hides would leave it hidden.
        m_Button_Fuli1.gameObject.SetActive(true);
        
        m_ExUIMenuGroups.ShowNowPageGoods();
    }
    private void OnDestroy()
    {
        ispayurl = false;
    }
    /// <summary>
    /// Fills the cash, coin and ticket labels from UserData once, at load. Afterwards only the cash
    /// label is updated, by OnGetUserInfo.
    /// </summary>
    private void OnLoad(UISystem.LoadOperation op)
    {
        m_yiBaoUI.gameObject.SetActive(false);
        m_CashNum.text = UserData.Instance.Info.Cash.ToString();
        m_goldNum.text = UserData.Instance.Info.Coins.ToString();
        m_juanNum.text=UserData.Instance.Info.Ticket.ToString();
    }
    /// <summary>
    /// Runs every frame. The branches are checked in order, so if several inputs report selected
    /// the earliest one wins. With no input selected the panel returns to y = 0.
    /// </summary>
    private void Update()
    {
        var pos = m_yiBaoUI.transform.localPosition;

        if (m_InputValue.selected)
            pos.y = m_fInputHeight;
        else if (m_InputAcc.selected)
            pos.y = m_fInputHeight + 100f;
        else if (m_InputPwd.selected)
            pos.y = m_fInputHeight + 200f;
        else
            pos.y = 0;

        m_yiBaoUI.transform.localPosition = pos;

    }
    /// <summary>
    /// Only Status 1 logs the full response. Any other status logs a marker and returns.
    /// </summary>
    private void PayByHW(Response res)
    {
        if (res.Status == 1)
        {
            Debug.LogError("aaaa===============" + res.ToJson());
            GoodsData tempGoodsData = NewExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
        }
        else
        {
            Debug.Log("ttttttttttttt");
            return;
        }
    }
    /// <summary>
    /// Exceptions from the goods lookup or the Java calls are caught and discarded, so the
    /// selection check and the tracking below still run.
    /// </summary>
    private void OnBuy()
    {
        try
        {
            GoodsData tempGoodsData = NewExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
            jc= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("V3Billing_Buy",tempGoodsData.productId);
        }
        catch (System.Exception)
        {
        }
        // -1 means nothing has been chosen. The message box is shown with a null second argument,
        // and the method stops here.
        if (IOSPw_payitemIndex == -1)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (UnityEngine.GameObject layer) =>
            {
                var msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("请先选择商品", null);
            });
            return;
        }
        // payID gets a value only when the index is in the goods dictionary and its product id is
        // in UserInfoNotice.Apple_DicGoods. Otherwise it stays empty and a marker line is logged.
        string payID = string.Empty;
        if (NewExUIMenuGroups.IOSPw_DicGoods.ContainsKey(IOSPw_payitemIndex))
        {
            string productID = NewExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex].productId;
			// Tracking event "startPurchse", carrying the product id, is sent for any selected
			// item, before the payID lookup.
			AdXTracking.SendAdXEvent("startPurchse",null,productID);
            if (UserInfoNotice.Apple_DicGoods.ContainsKey(productID))
            {
                payID = UserInfoNotice.Apple_DicGoods[productID].payID;
            }
            else
            {
                Debug.Log("+++++++++++++++++++++++)11");
            }
        }
        else
        {
            Debug.Log("+++++++++++++++++++++++)00");
        }
    }
    /// <summary>
    /// Callback for a deposit request. It clears ispayurl whatever the outcome and only logs the
    /// response.
    /// </summary>
    private void payReturn(Response ret)
    {
        ispayurl = false;
        Debug.Log("PayInfo++++++++++++++++++return__________:" + ret.ToJson());
    }
    private void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
    private void OnClickMenu(int index)
    {
    }
    /// <summary>
    /// The response is not read. The cash label is refreshed from UserData.
    /// </summary>
    private void OnGetUserInfo(Response ret)
    {
        m_CashNum.text = UserData.Instance.Info.Cash.ToString();
    }
    /// <summary>
    /// Validates amount, then account, then password. An empty field stops the method and shows a
    /// localized hint as that field's placeholder. A non-integer amount shows "yibao_7": "50"
    /// passes, while "50.5" or "abc" fail TryParse. The parsed number is used only for this check;
    /// the original text is what gets sent.
    /// </summary>
    private void OnYiBaoPayOk()
    {
        var denomination = m_InputValue.text;
        if (string.IsNullOrEmpty(denomination))
        {
            m_InputValue.defaultText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yibaoDenominationNull");
            return;
        }

        var iDenomination = -1;
        if (!int.TryParse(denomination, out iDenomination))
        {
            UISystem.ShowAlphaMsgBox("yibao_7");
            return;
        }

        var bankAccount = m_InputAcc.text;
        if (string.IsNullOrEmpty(bankAccount))
        {
            m_InputAcc.defaultText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yibaoCardNoNull");
            return;
        }

        var pwd = m_InputPwd.text;
        if (string.IsNullOrEmpty(pwd))
        {
            m_InputPwd.defaultText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yibaoCardPassNull");
            return;
        }

        var tempGoodsData = NewExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
        Debug.Log("pay inf0:::" + tempGoodsData.productId);
        UISystem.Instance.ShowLoading(gameObject);
        // The loading overlay shown just before is dismissed first in every branch. On Success,
        // returnCode "0" shows the success tip and any other code is mapped to the key "passport_"
        // + code, so code 3 shows "passport_3". A failed call shows the "http_io" box with a
        // "dialog_sclose" button.
        Ifree.PassPort.YiBaoPay(bankAccount, pwd, denomination, tempGoodsData.productId, tempGoodsData.productName, (Ifree.CallbackData callback) =>
        {
            UISystem.Instance.OnLoadOK(gameObject);

            if (callback.Success)
            {
                if (!callback.data["returnCode"].Equals("0"))
                    UISystem.ShowAlphaMsgBox("passport_" + callback.data["returnCode"].ToString());
                else
                    UISystem.ShowAlphaMsgBox("iapSucceedTips");
            }
            else
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (UnityEngine.GameObject layer) =>
                {
                    var msgBox = layer.GetComponent<Alpha_MsgBox>();
                    msgBox.Init("http_io", "dialog_sclose");
                });
            }
        });
    }
    private void BuySKU(string sku)
    {
        if (!waiting)
        {
            waiting = true;
        }
    }
    private void GetPrice(string sku)
    {
        if (!waiting)
        {
            waiting = true;
        }
    }
    /// <summary>
    /// Only hides the panel. The three inputs keep their text for the next time it opens.
    /// </summary>
    private void OnYiBaoPayCancel()
    {
        m_yiBaoUI.SetActive(false);
    }
    private void OnAward()
    {
        UISystem.Instance.CreateLayer("Store/StoreAward", null);
    }
    private void OnVip()
    {
    }
    /// <summary>
    /// Hides only the vip object; VipPanel keeps its current state.
    /// </summary>
    private void HideVipDetailView()
    {
        vip.gameObject.SetActive(false);
    }
    
    private void signature(string str)
    {
        Debug.LogError("dev--- signature  str"+str);
        m_signature = str;
    }
    /// <summary>
    /// Builds one JSON object from device, user, game and product fields plus the stored signature.
    /// It sends the object serialized as the single form field callPara, then calls
    /// V3Billing_Consume straight after issuing the request rather than from V3BillingFun.
    /// </summary>
    private void PurchaseFinished(string str)
    {
        Debug.LogError("dev--- PurchaseFinished  str"+str);
        string signedData = str;
        // The product is taken from the selection current at this moment, so the selection must
        // still point at the item that was bought.
        GoodsData tempGoodsData = NewExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
        LitJson.JsonData paraJson = new LitJson.JsonData();
        paraJson["udid"] = GameClient.Instance.UDID;
        paraJson["gameRoleId"] =UserData.Instance.Info.UID;
        paraJson["userName"] = UserData.Instance.Info.UserName;
        paraJson["gameName"] = GameClient.Instance.m_strGameName;
        paraJson["productId"] = tempGoodsData.productId;
        paraJson["locale"] = GameClient.Instance.m_strLocale; 
        // These three fields are fixed constants in every request from this method.
        paraJson["clientType"] = "android"; 
        paraJson["releaseChannel"] = "googlePlay"; 
        paraJson["paymentType"] = "InGoogle";
        paraJson["signature"]=m_signature;
        paraJson["signedData"]=signedData;
        

        string callPara = paraJson.ToJson();
        WWWForm form = new WWWForm();
        form.AddField("callPara", callPara);
        Debug.Log("dev---callPara"+callPara);
        HttpClient.Instance.Request("deposit_google_new.php?a=1", form, V3BillingFun);
        Debug.Log("dev---a");
        
        jo.Call("V3Billing_Consume",string.Empty);
        Debug.Log("dev---b");
    }
    /// <summary>
    /// Only logs. Success logs the returned data and failure logs a marker; no balance or UI is
    /// updated here.
    /// </summary>
    private void V3BillingFun(Response res)
    {
        Debug.Log("dev---V3BillingFun");
        if (res.Success)
        {
            Debug.Log("dev---callback_111"+res.Data.ToJson());
        }
        else
        {
            Debug.Log("dev---V3fail");
            return;
        }
    }
}

/// <summary>
/// Same screen bound to ExUIMenuGroups. It adds onPayFinish, and its PurchaseFinished adds a uin
/// field, posts with a=2 and sends price and tracking events.
/// </summary>
public class Recharge : MonoBehaviour
{
    private bool localTesting;
    public UILabel m_CashNum;
    public UILabel m_goldNum;
    public ExUIMenuGroups m_ExUIMenuGroups;
    public UnityEngine.GameObject m_yiBaoUI;
    /// <summary>
    /// Set true by onPayFinish and cleared by payReturn or OnDestroy, so it stays true while a
    /// deposit_pw request is outstanding.
    /// </summary>
    public static bool ispayurl;
    
    public UIInput m_InputValue;
    public UIInput m_InputAcc;
    public UIInput m_InputPwd;
    public float m_fInputHeight = 78f;
    private System.Collections.Generic.Dictionary<string, int> m_dicPayChannel = new System.Collections.Generic.Dictionary<string, int>();
    private string message = string.Empty;
    [HideInInspector]
    public static int IOSPw_payitemIndex=-1;
    
    private bool waiting;
    public UILabel m_juanNum;
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    private string m_signature;
    private void Start()
    {
        m_ExUIMenuGroups.ShowNowPageGoods();
    }
    private void OnDestroy()
    {
        ispayurl = false;
    }
    private void OnLoad(UISystem.LoadOperation op)
    {
        m_yiBaoUI.gameObject.SetActive(false);
        m_CashNum.text = UserData.Instance.Info.Cash.ToString();
        m_goldNum.text = UserData.Instance.Info.Coins.ToString();
        m_juanNum.text=UserData.Instance.Info.Ticket.ToString();
    }
    private void Update()
    {
        var pos = m_yiBaoUI.transform.localPosition;

        if (m_InputValue.selected)
            pos.y = m_fInputHeight;
        else if (m_InputAcc.selected)
            pos.y = m_fInputHeight + 100f;
        else if (m_InputPwd.selected)
            pos.y = m_fInputHeight + 200f;
        else
            pos.y = 0;

        m_yiBaoUI.transform.localPosition = pos;

    }
    private void PayByHW(Response res)
    {
        if (res.Status == 1)
        {
            Debug.LogError("aaaa===============" + res.ToJson());
            GoodsData tempGoodsData = ExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
        }
        else
        {
            Debug.Log("orderId is null!");
            return;
        }
    }
    private void OnBuy()
    {
        // The Java purchase starts only when an item is selected, and nothing here catches
        // exceptions, so a failing lookup or Java call ends OnBuy at this point.
        if (IOSPw_payitemIndex != -1)
        {
            GoodsData tempGoodsData = ExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
            jc= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("V3Billing_Buy",tempGoodsData.productId);
        }
        Debug.Log("GOOGLEBILLING_V3_ANDROID_test_buy");
        if (IOSPw_payitemIndex == -1)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (UnityEngine.GameObject layer) =>
            {
                var msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("请先选择商品", null);
            });
            return;
        }
        string payID = string.Empty;
        if (ExUIMenuGroups.IOSPw_DicGoods.ContainsKey(IOSPw_payitemIndex))
        {
            string productID = ExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex].productId;
            // The tracking event in this class is "startSale"; the log line after it prints a
            // different name.
            AdXTracking.SendAdXEvent("startSale", null, productID);
            Debug.Log("dev---AdXTracking.SendAdXEvent---startPurchse");
            if (UserInfoNotice.Apple_DicGoods.ContainsKey(productID))
            {
                
                payID = UserInfoNotice.Apple_DicGoods[productID].payID;
            }
            else
            {
                Debug.Log("+++++++++++++++++++++++)11");
            }
        }
        else
        {
            Debug.Log("+++++++++++++++++++++++)00");
        }
        Debug.LogError(ExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex].productId);
    }
    /// <summary>
    /// Parses data as JSON and reads its "receipt" string. It posts that receipt with the
    /// ArcSDKAndriod uid and the user UID to deposit_pw.php, and payReturn clears ispayurl when the
    /// reply arrives.
    /// </summary>
    public void onPayFinish(string data)
    {
        ispayurl = true;
        Debug.Log("BACK**************_________________________" + data);
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(data);
        string receipt = jd["receipt"].ToString();
        string identifier = jd["identifier"].ToString();
        WWWForm form = new WWWForm();
        form.AddField("uin", Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
        form.AddField("Uid", UserData.Instance.Info.UID);
        form.AddField("receipt", receipt);
        HttpClient.Instance.Request("deposit_pw.php?", form, payReturn);
    }
    private void payReturn(Response ret)
    {
        ispayurl = false;
        Debug.Log("PayInfo++++++++++++++++++return__________:" + ret.ToJson());
    }
    private void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
    private void OnClickMenu(int index)
    {
    }
    private void OnGetUserInfo(Response ret)
    {
        m_CashNum.text = UserData.Instance.Info.Cash.ToString();
    }
    private void OnYiBaoPayOk()
    {
        var denomination = m_InputValue.text;
        if (string.IsNullOrEmpty(denomination))
        {
            m_InputValue.defaultText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yibaoDenominationNull");
            return;
        }

        var iDenomination = -1;
        if (!int.TryParse(denomination, out iDenomination))
        {
            UISystem.ShowAlphaMsgBox("yibao_7");
            return;
        }

        var bankAccount = m_InputAcc.text;
        if (string.IsNullOrEmpty(bankAccount))
        {
            m_InputAcc.defaultText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yibaoCardNoNull");
            return;
        }

        var pwd = m_InputPwd.text;
        if (string.IsNullOrEmpty(pwd))
        {
            m_InputPwd.defaultText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yibaoCardPassNull");
            return;
        }

        var tempGoodsData = ExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
        Debug.Log("pay inf0:::" + tempGoodsData.productId);
        UISystem.Instance.ShowLoading(gameObject);
        Ifree.PassPort.YiBaoPay(bankAccount, pwd, denomination, tempGoodsData.productId, tempGoodsData.productName, (Ifree.CallbackData callback) =>
        {
            UISystem.Instance.OnLoadOK(gameObject);

            if (callback.Success)
            {
                if (!callback.data["returnCode"].Equals("0"))
                    UISystem.ShowAlphaMsgBox("passport_" + callback.data["returnCode"].ToString());
                else
                    UISystem.ShowAlphaMsgBox("iapSucceedTips");
            }
            else
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (UnityEngine.GameObject layer) =>
                {
                    var msgBox = layer.GetComponent<Alpha_MsgBox>();
                    msgBox.Init("http_io", "dialog_sclose");
                });
            }
        });
    }
    private void BuySKU(string sku)
    {
        if (!waiting)
        {
            waiting = true;
        }
    }
    private void GetPrice(string sku)
    {
        if (!waiting)
        {
            waiting = true;
        }
    }
    private void OnYiBaoPayCancel()
    {
        m_yiBaoUI.SetActive(false);
    }
    private void OnAward()
    {
        UISystem.Instance.CreateLayer("Store/StoreAward", null);
    }
    
    private void signature(string str)
    {
        Debug.LogError("dev--- signature  str"+str);
        m_signature = str;
    }
    /// <summary>
    /// Same request body as NewRecharge, plus a uin form field and a=2. Around the request the
    /// steps run in a fixed order: price report, request, sale events, Adjust event, then consume.
    /// An exception at any step skips every step after it, including the consume.
    /// </summary>
    private void PurchaseFinished(string str)
    {
        Debug.LogError("dev--- PurchaseFinished  str"+str);
        string signedData = str;
        GoodsData tempGoodsData = ExUIMenuGroups.IOSPw_DicGoods[IOSPw_payitemIndex];
        LitJson.JsonData paraJson = new LitJson.JsonData();
        paraJson["udid"] = GameClient.Instance.UDID;
        paraJson["gameRoleId"] =UserData.Instance.Info.UID;
        paraJson["userName"] = UserData.Instance.Info.UserName;
        paraJson["gameName"] = GameClient.Instance.m_strGameName;
        paraJson["productId"] = tempGoodsData.productId;
        paraJson["locale"] = GameClient.Instance.m_strLocale; 
        paraJson["clientType"] = "android"; 
        paraJson["releaseChannel"] = "googlePlay"; 
        paraJson["paymentType"] = "InGoogle";
        paraJson["signature"]=m_signature;
        paraJson["signedData"]=signedData;

        string productID = tempGoodsData.productId;
        Debug.Log("pay finish ID:" + productID);
        
        // double.Parse turns the price text into a number, so "4.99" gives 4.99. Text that is not
        // a number throws here, before the request is sent.
        GameThrive.SendPurchase(double.Parse(tempGoodsData.productDefaultPrice));
        
        string callPara = paraJson.ToJson();
        WWWForm form = new WWWForm();
        form.AddField("callPara", callPara);
        form.AddField("uin", Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
        Debug.Log("dev---callPara"+callPara);
        HttpClient.Instance.Request("deposit_google_new.php?a=2", form, V3BillingFun);
        Debug.Log("dev---a");
        
        // Price and currency come from ExUIMenuGroups.Dot_DicGoods, looked up by the product id of
        // the current selection.
        AdXTracking.SendAdXEvent("sale", ExUIMenuGroups.Dot_DicGoods[productID].productDefaultPrice, ExUIMenuGroups.Dot_DicGoods[productID].productDefaultCurrency);
        Debug.Log("dev---AdXTracking.SendAdXEvent---purchase"+ExUIMenuGroups.Dot_DicGoods[productID].productDefaultPrice);
        AdXTracking.SendAdXEvent("finishSale", null, productID);

        Adjust.trackEvent("Purchase");
        Debug.Log("dev---AdXTracking.SendAdXEvent---finishPurchse");
        
        jo.Call("V3Billing_Consume",string.Empty);
        Debug.Log("dev---b");
    }
    private void V3BillingFun(Response res)
    {
        Debug.Log("dev---V3BillingFun");
        if (res.Success)
        {
            Debug.Log("dev---callback_111"+res.Data.ToJson());
        }
        else
        {
            Debug.Log("dev---V3fail");
            return;
        }
    }
}

/// <summary>
/// Reward list screen. Start fills the balance labels (goldnum gets Coins, gemnum gets Cash).
/// OnLoad and ReLoad request shop.php?do=GetWelfare, and OnAckGetSignAward builds the rows from the
/// reply.
/// </summary>
public class RechargeAward : MonoBehaviour
{
    public UnityEngine.GameObject m_objCard;
    public UISprite m_objbackground_button_signAward;
    public UnityEngine.GameObject m_objAwardInfoPrefab;
    public UIGrid m_objGrid;
    UnityEngine.GameObject[] m_objAwardsInfo;
    private UnityEngine.GameObject m_objCardAward;
    public UILabel goldnum;
    public UILabel gemnum;
    public UILabel ticknum;
    // Use this for initialization
    void Start()
    {
        goldnum.text = UserData.Instance.Info.Coins.ToString();
        gemnum.text = UserData.Instance.Info.Cash.ToString();
        ticknum.text= UserData.Instance.Info.Ticket.ToString();
    }

    void OnLoad(UISystem.LoadOperation op)
    {
        // Sets bInLoading before the request, and the loading overlay shown below is dismissed in
        // OnAckGetSignAward.
        op.bInLoading = true;

        HttpClient.Instance.Request("shop.php?do=GetWelfare", null, OnAckGetSignAward);

        UISystem.Instance.ShowLoading(gameObject);
    }

    /// <summary>
    /// Destroy in Unity takes effect at the end of the frame, so childCount does not shrink during
    /// this loop and every old row is removed before the new request.
    /// </summary>
    public void ReLoad()
    {
        for (int i = 0; i < m_objGrid.transform.childCount; i++)
        {
            Destroy(m_objGrid.transform.GetChild(i).gameObject);
        }

        HttpClient.Instance.Request("shop.php?do=GetWelfare", null, OnAckGetSignAward);

        UISystem.Instance.ShowLoading(gameObject);
    }
    /// <summary>
    /// The overlay is dismissed before any check. A network error or an unsuccessful reply closes
    /// the screen through Backward, and no rows are built.
    /// </summary>
    void OnAckGetSignAward(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        DebugLog.Log("11111======" + res.Data.ToJson());
        int i=0;

        // One instance per entry in the "PayWelfare" array, stored in m_objAwardsInfo in reply
        // order.
        m_objAwardsInfo = new UnityEngine.GameObject[res.Data["PayWelfare"].Count];
        for (i = 0; i < res.Data["PayWelfare"].Count; i++)
        {
            m_objAwardsInfo[i] = UnityEngine.Object.Instantiate(m_objAwardInfoPrefab) as UnityEngine.GameObject;

            // The Id is zero-padded to three digits, so 7 becomes "007" and 42 becomes "042", and
            // names of ids up to 999 sort alphabetically in numeric order. 1234 stays "1234".
            m_objAwardsInfo[i].name = int.Parse(res.Data["PayWelfare"][i]["Id"].ToString()).ToString("000");
            // Parent is set first, and position and scale are then reset in local space, so each
            // row sits at z = -1 with unit scale under the grid.
            m_objAwardsInfo[i].transform.parent = m_objGrid.transform;
            m_objAwardsInfo[i].transform.localPosition = new UnityEngine.Vector3(0, 0, -1);
            m_objAwardsInfo[i].transform.localScale = UnityEngine.Vector3.one;
            // Passes the entry, its index, the category "PayWelfare" and this screen as father.
            m_objAwardsInfo[i].GetComponent<RechargeAwardInfo>().Init(res.Data["PayWelfare"][i], i,"PayWelfare",this);
        }

        // Lays out the rows created above in the grid.
        m_objGrid.Reposition();
    }

    void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }

   
}
/// <summary>
/// One reward row. Init fills it from a welfare entry, and OnCardButtonClick opens card details for
/// the stored WelfareId.
/// </summary>
public class RechargeAwardInfo : MonoBehaviour
{
    public UISprite m_objSpriteHeader;
    public UITexture m_objTexHeader;
    public UIButtonMessage labbuttonmessage;
    public StringIDLabel m_strAward;


    public UILabel m_strDate;
    public UISprite buttonsp;
    public Transform stars;
    private bool isclkck;


    private LitJson.JsonData dataall;
    private RechargeAward m_father;
    private string atypeall;
    /// <summary>
    /// WelfareType chooses the branch. "4", "5" and "3" set a fixed sprite and show Name. "1" loads
    /// a card head, lights stars and enables the click message. "2" loads a rune image and formats
    /// "activity5" with the rune name. Any other type leaves the header as the prefab had it, and
    /// Content is still written.
    /// </summary>
    public void Init(LitJson.JsonData data, int i,string atype,RechargeAward father)
    {
        
        string atypestr = data["WelfareType"].ToString();

        // Single format argument. Only the rune branch passes it to Format.
        string[] para = new string[1];
        dataall = data;
        atypeall = atype;
        m_father = father;

        if (atypestr == "4")//钻石
        {
            m_objSpriteHeader.spriteName = "gem.jpg";
            // The sprite's parent is activated along with the sprite so the icon shows.
            m_objSpriteHeader.transform.parent.gameObject.SetActive(true);
            para[0] = data["Name"].ToString();
            m_strAward.text = data["Name"].ToString();
            m_objSpriteHeader.gameObject.SetActive(true);
        }
        else if (atypestr == "5")//金币
        {
            m_objSpriteHeader.spriteName = "coin.jpg";
            m_objSpriteHeader.transform.parent.gameObject.SetActive(true);
            m_strAward.text = data["Name"].ToString();
            m_objSpriteHeader.gameObject.SetActive(true);
        }
        else if (atypestr == "3")//充值卡
        {
            m_objSpriteHeader.spriteName = "cash.jpg";
            m_objSpriteHeader.transform.parent.gameObject.SetActive(true);
            m_strAward.text = data["Name"].ToString();
            m_objSpriteHeader.gameObject.SetActive(true);
        }
        else if (atypestr == "1")//卡片
        {
            // The texture arrives through a callback. A null result is only logged and leaves
            // mainTexture null.
            ResourceSystem.Load(Common.GetCardHeadPath(data["WelfareId"].ToString()), (UnityEngine.Object texture) =>
            {
                m_objTexHeader.mainTexture = texture as Texture;
                if (m_objTexHeader.mainTexture == null)
                {
                    DebugLog.Log("header pic " + data["WelfareId"].ToString() + " is Null");
                }
            });

            CardInfo tempInfo = Singleton<CardDataBase>.Instance.GetCardForID(data["WelfareId"].ToString());
            // Activates the first Star children of stars, so Star 3 turns on children 0, 1 and 2.
            // stars needs at least that many children.
            for (int j = 0; j < tempInfo.Star; j++)
            {
                stars.GetChild(j).gameObject.SetActive(true);
            }
            // Enabled only for card rewards; the other types leave this component as the prefab
            // set it.
            labbuttonmessage.enabled=true;

            if (tempInfo != null)
            {
                para[0] = tempInfo.CardName;
            }
            else
            {
                para[0] = string.Empty;
            }
            m_objTexHeader.gameObject.SetActive(true);
            m_strAward.text = tempInfo.CardName;
        }
        else if (atypestr == "2")//符文
        {
            ResourceSystem.Load(Common.GetRuneImgPath(data["WelfareId"].ToString()), (UnityEngine.Object texture) =>
            {
                m_objTexHeader.mainTexture = texture as Texture;
                if (m_objTexHeader.mainTexture == null)
                {
                    DebugLog.Log("header pic " + data["WelfareId"].ToString() + " is Null");
                }
            });

            RuneInfo tempInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(data["WelfareId"].ToString());
            m_objTexHeader.gameObject.SetActive(true);
            para[0] = tempInfo.RuneName;
            // Sets the string id first, then fills its single placeholder with the rune name.
            m_strAward.stringID = "activity5";
            m_strAward.Format(para);
        }
        // Written for every type, including ones no branch matches.
        m_strDate.text = data["Content"].ToString();
    }
    /// <summary>
    /// Only logs the pause state; both branches end with no other effect.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
        if (pause) return;
    }
    /// <summary>
    /// Uses the entry stored by Init, so it depends on Init having run. Opens the detail view with
    /// null extras and false for the last flag.
    /// </summary>
    void OnCardButtonClick()
    {
         TiptopCardDetails.CreateBaseCardID(dataall["WelfareId"].ToString(), null, null, null, false);
    }
   
}
