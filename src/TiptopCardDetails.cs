/*
 * Runs the card/rune detail message box built from the "CommonWindows/TiptopCardDetails" prefab.
 * Each static Create method asks UISystem to create the box, and inside the creation callback
 * calls SetBtnSprite before a Show method that activates either the TipCardMsg or the TipRuneMsg
 * panel. ShowBaseCards steps through an underscore-separated list of card ids, one card per screen
 * tap, with a black fade between cards. Every closing path destroys the box and reports m_strID
 * with a button code (0 up, 1 down, 2 screen or cancel, 3 skip) to m_onClickCallBack, plus a
 * CALLBACK_TYPE to the inherited m_pfunCallback. Lock and unlock send HTTP requests and keep
 * UserData.Instance.cardLockList in step.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TiptopCardDetails : MessageBox
{
    private const string m_cstrPrefabSelf = "CommonWindows/TiptopCardDetails";

    public TipCardMsg m_TipCardMsg;
    public TipRuneMsg m_TipRuneMsg;

    /// <summary>
    /// This id is passed to m_onClickCallBack on close. It is a user id or a template id, depending
    /// on which Show method ran last.
    /// </summary>
    public string m_strID;
    /// <summary>
    /// Holds the ids not yet shown in a ShowBaseCards sequence, or the single id of the last card.
    /// </summary>
    public string m_strIDs;
    /// <summary>
    /// Set only when ShowBaseCards finds more than one id. OnBlackAlphaFinish1 reads it to decide
    /// whether the fade leads to the next card or closes the box.
    /// </summary>
    private bool m_bIsShowCards;

    public float m_fDuration = 2f;

    public StringIDLabel m_strIDTxt1;
    public UIButton m_BtnDown;
    public UIButton m_BtnUp;
    public UIButton m_BtnSkip;
    public UIButton m_Btnlock;
    public UIButton m_BtnUnlock;
    public UISprite m_Sprite_CardTreating;

    public OnClickBtn m_onClickCallBack;
    public TweenAlpha m_texBlackPlane;
    private bool m_bSkip;
    /// <summary>
    /// Starts true, so on single-card views a screen tap closes the box at once instead of fading.
    /// </summary>
    private bool m_bLastCard = true;
    public string CurrentCardId;
    void Start()
    {
    }
    /// <summary>
    /// The treating sprite and both lock buttons start hidden; ShowLockOrUnLockBtn and
    /// ShowBaseCardID's showCardTreating overload reveal them later.
    /// </summary>
    void Awake()
    {
        m_strIDTxt1.stringID = "请点击屏幕";
        m_Sprite_CardTreating.gameObject.SetActive(false);
        m_BtnUnlock.gameObject.SetActive(false);
        m_Btnlock.gameObject.SetActive(false);
    }
    #region 静态调用

    //用于显示将要被吃掉的卡片
    public static void CreateCardID(string userID, string btnUp, string btnDown, bool showLockInfo, OnClickBtn callback)
    {
        // Unlike the other Create methods, this one also shows the lock or unlock button for the
        // card. It uses UISystem's default layer rather than Layer_MessageBox_Top.
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(btnUp, btnDown, callback);
            cardDetails.ShowCardID(userID);
            cardDetails.ShowLockOrUnLockBtn(userID);
        });
    }

    //用于显示卡片的详细信息
    public static void CreateCardID(string userID, string btnUp, string btnDown, OnClickBtn callback)
    {
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(btnUp, btnDown, callback);
            cardDetails.ShowCardID(userID);
        });
    }

    public static void CreateRuneID(string userID, string btnUp, string btnDown, OnClickBtn callback)
    {
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(btnUp, btnDown, callback);
            cardDetails.ShowRuneID(userID);
        });
    }

    public static void CreateBaseCardID(string id, string btnUp, string btnDown, OnClickBtn callback, bool showExp, bool showCardTreating)
    {
        // The short overloads forward level 0 and exp 0 to the full versions.
        CreateBaseCardID(id, 0, 0, btnUp, btnDown, callback, showExp, showCardTreating);
    }

    public static void CreateBaseCardID(string id, string btnUp, string btnDown, OnClickBtn callback, bool showExp)
    {
        CreateBaseCardID(id, 0, 0, btnUp, btnDown, callback, showExp);
    }

    public static void CreateBaseRuneID(string id, string btnUp, string btnDown, OnClickBtn callback, bool showExp)
    {
        CreateBaseRuneID(id, 0, 0, btnUp, btnDown, callback, showExp);
    }

    public static void CreateBaseCardID(string id, int level, int exp, string btnUp, string btnDown, OnClickBtn callback, bool showExp, bool showCardTreating)
    {
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, UISystem.Layer.Layer_MessageBox_Top, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(btnUp, btnDown, callback);
            cardDetails.ShowBaseCardID(id, level, exp, showExp, showCardTreating);
        });
    }

    public static void CreateBaseCardID(string id, int level, int exp, string btnUp, string btnDown, OnClickBtn callback, bool showExp)
    {
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, UISystem.Layer.Layer_MessageBox_Top, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(btnUp, btnDown, callback);
            cardDetails.ShowBaseCardID(id, level, exp, showExp);
        });
    }

    public static void CreateBaseCardID(string id, int level, int exp, int evolveTimes, int newSkill, int washTimes, string btnUp, string btnDown, OnClickBtn callback, bool showExp)
    {
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, UISystem.Layer.Layer_MessageBox_Top, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(btnUp, btnDown, callback);
            cardDetails.ShowBaseCardID(id, level, exp, showExp, evolveTimes, newSkill, washTimes);
        });
    }

    public static void CreateBaseRuneID(string id, int level, int exp, string btnUp, string btnDown, OnClickBtn callback, bool showExp)
    {
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, UISystem.Layer.Layer_MessageBox_Top, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(btnUp, btnDown, callback);
            cardDetails.ShowBaseRuneID(id, level, exp, showExp);
        });
    }

    public static void CreateBaseCards(string ids, OnClickBtn callback)
    {
        CreateBaseCards(ids, false, callback);
    }

    public static void CreateBaseCards(string ids, bool showSkip, OnClickBtn callback)
    {
        UISystem.Instance.CreateMessageBox(m_cstrPrefabSelf, UISystem.Layer.Layer_MessageBox_Top, delegate(GameObject layer)
        {
            TiptopCardDetails cardDetails = layer.GetComponent<TiptopCardDetails>();
            cardDetails.SetBtnSprite(null, null, callback);
            cardDetails.ShowBaseCards(ids, showSkip);
        });
    }
    #endregion  //静态调用

    #region public
    /// <summary>
    /// A null or empty sprite name hides that button; otherwise the first UISprite among its
    /// children is renamed. The callback is stored even when null.
    /// </summary>
    public void SetBtnSprite(string btnUp, string btnDown, OnClickBtn callback)
    {
        if (string.IsNullOrEmpty(btnUp))
        {
            m_BtnUp.gameObject.SetActive(false);
        }
        else
        {
            UISprite spriteUp = m_BtnUp.GetComponentInChildren<UISprite>();
            spriteUp.spriteName = btnUp;
        }

        if (string.IsNullOrEmpty(btnDown))
        {
            m_BtnDown.gameObject.SetActive(false);
        }
        else
        {
            UISprite spriteDown = m_BtnDown.GetComponentInChildren<UISprite>();
            spriteDown.spriteName = btnDown;
        }
        m_onClickCallBack = callback;
    }

    /// <summary>
    /// The user card is looked up in CardGroup first, then in Cards. If neither has it, both panels
    /// are hidden and m_strID keeps its previous value. A found card passes its evolution,
    /// new-skill and wash data to the panel.
    /// </summary>
    public void ShowCardID(string userID)
    {
        UserCardInfo info = null;
        if (UserData.Instance.CardGroup != null)
        {
            info = UserData.Instance.CardGroup.GetUserCardInfo(userID.ToString());
        }
        if (info == null && UserData.Instance.Cards != null)
        {
            info = UserData.Instance.Cards.GetUserCardInfo(userID.ToString());
        }
        if (info == null)
        {
            m_TipCardMsg.gameObject.SetActive(false);
            m_TipRuneMsg.gameObject.SetActive(false);
            return;
        }
        m_strID = userID;
        int level = info.Level;
        int exp = info.Exp;
        m_TipCardMsg.setCardID(info.CardId, level, exp, info.Evolution, info.SkillNew, info.WashTime);

        m_TipCardMsg.gameObject.SetActive(true);
        m_TipRuneMsg.gameObject.SetActive(false);
        m_texBlackPlane.gameObject.SetActive(false);
        m_BtnSkip.gameObject.SetActive(false);

        CardInfo templateData = Singleton<CardDataBase>.Instance.GetCardForID(info.CardId);
    }

    /// <summary>
    /// Runes are looked up the same way: CardGroup first, then Runes.
    /// </summary>
    public void ShowRuneID(string userID)
    {
        UserRuneInfo info = null;
        if (UserData.Instance.CardGroup != null)
        {
            info = UserData.Instance.CardGroup.GetUserRuneInfo(userID);
        }
        if (info == null && UserData.Instance.Runes != null)
        {
            info = UserData.Instance.Runes.GetUserRuneInfo(userID);
        }
        if (info == null)
        {
            m_TipCardMsg.gameObject.SetActive(false);
            m_TipRuneMsg.gameObject.SetActive(false);
            return;
        }
        m_strID = userID;
        m_TipRuneMsg.setRuneID(info.RuneId, info.Level, info.Exp);

        m_TipCardMsg.gameObject.SetActive(false);
        m_TipRuneMsg.gameObject.SetActive(true);
        m_texBlackPlane.gameObject.SetActive(false);
        m_BtnSkip.gameObject.SetActive(false);
    }

    //CARD_WAVE_END时候调用
    public void ShowBaseCardID(string id, int level, int exp, bool showExp)
    {
        m_strID = id;
        m_Sprite_CardTreating.gameObject.SetActive(false);
        CardInfo templateData = Singleton<CardDataBase>.Instance.GetCardForID(m_strID);
        m_TipCardMsg.setCardID(m_strID, level, exp);
        m_TipCardMsg.showExp(showExp);

        m_TipCardMsg.gameObject.SetActive(true);
        m_TipRuneMsg.gameObject.SetActive(false);
        m_texBlackPlane.gameObject.SetActive(false);
        m_BtnSkip.gameObject.SetActive(false);

        m_BtnSkip.gameObject.SetActive(false);
    }

    //CARD_CARD_STATUS时调用
    public void ShowBaseCardID(string id, int level, int exp, bool showExp, int evolveTimes, int newSkill, int washTimes)
    {
        m_strID = id;
        m_Sprite_CardTreating.gameObject.SetActive(false);
        CardInfo templateData = Singleton<CardDataBase>.Instance.GetCardForID(m_strID);
        m_TipCardMsg.setCardID(m_strID, level, exp, evolveTimes, newSkill, washTimes);
        m_TipCardMsg.showExp(showExp);

        m_TipCardMsg.gameObject.SetActive(true);
        m_TipRuneMsg.gameObject.SetActive(false);
        m_texBlackPlane.gameObject.SetActive(false);
        m_BtnSkip.gameObject.SetActive(false);

        m_BtnSkip.gameObject.SetActive(false);
    }

    public void ShowBaseCardID(string id, int level, int exp, bool showExp, bool showCardTreating)
    {
        m_strID = id;
        DebugLog.Log("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa" + showCardTreating);
        // This overload is the only one that can show the treating sprite; the other two
        // ShowBaseCardID overloads always hide it.
        m_Sprite_CardTreating.gameObject.SetActive(showCardTreating);
        CardInfo templateData = Singleton<CardDataBase>.Instance.GetCardForID(m_strID);
        m_TipCardMsg.setCardID(m_strID, level, exp);
        m_TipCardMsg.showExp(showExp);

        m_TipCardMsg.gameObject.SetActive(true);
        m_TipRuneMsg.gameObject.SetActive(false);
        m_texBlackPlane.gameObject.SetActive(false);
        m_BtnSkip.gameObject.SetActive(false);

        m_BtnSkip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rune counterpart of ShowBaseCardID: the template id, level and exp go straight to the rune
    /// panel.
    /// </summary>
    public void ShowBaseRuneID(string id, int level, int exp, bool showExp)
    {
        m_strID = id;
        m_TipRuneMsg.setRuneID(m_strID, level, exp);
        m_TipRuneMsg.showExp(showExp);

        m_TipCardMsg.gameObject.SetActive(false);
        m_TipRuneMsg.gameObject.SetActive(true);
        m_texBlackPlane.gameObject.SetActive(false);
        m_BtnSkip.gameObject.SetActive(false);
    }

    //可以让用户滑动 连续观看抽取的卡片
    public void ShowBaseCards(string ids)
    {
        ShowBaseCards(ids, false);
    }

    //showSkip为true则会出现skip按钮,但用户的等级未达到15级，skip按钮不会显示
    public void ShowBaseCards(string ids, bool showSkip)
    {
        m_bSkip = showSkip;

        // The skip button needs both the flag and a player level of 15 or more. Its sprite gets a
        // "ZH_CN" suffix when that language is current.
        if (showSkip && UserData.Instance.Info.Level >= 15)
        {
            string spriteName = "skip";
            if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "ZH_CN")
            {
                spriteName += "ZH_CN";
            }

            m_BtnSkip.gameObject.SetActive(true);
            m_BtnSkip.GetComponentInChildren<UISprite>().spriteName = spriteName;
        }

        int findindex = ids.IndexOf('_');

        if (findindex > 0)  //还有卡片展示
        {
            m_bIsShowCards = true;
            m_bLastCard = false;
            string curCardID = ids.Substring(0, findindex);
            m_strIDs = ids.Substring(findindex + 1);
            m_TipCardMsg.setCardID(curCardID, 0, 0);
            m_TipCardMsg.gameObject.SetActive(true);
            m_TipRuneMsg.gameObject.SetActive(false);
        }
        else
        {
            m_bLastCard = true;
            m_strIDs = ids;
            m_TipCardMsg.setCardID(m_strIDs, 0, 0);
            m_TipCardMsg.gameObject.SetActive(true);
            m_TipRuneMsg.gameObject.SetActive(false);
        }

        CardInfo templateData = Singleton<CardDataBase>.Instance.GetCardForID(m_strIDs);
        if (templateData == null)
        {
            return;
        }
    }
    #endregion

    #region UI event
    /// <summary>
    /// btnid codes as sent here: 0 up, 1 down, 2 screen tap or cancel, 3 skip.
    /// </summary>
    public delegate void OnClickBtn(string id, int btnid);

    /// <summary>
    /// Tapping on the last card closes the box, raises the ClickTipTopDetail guide event and
    /// reports code 2. Otherwise it plays the black fade forward, and OnBlackAlphaFinish1 runs when
    /// the fade ends.
    /// </summary>
    void OnClick()  //点击了屏幕
    {
        if (m_bLastCard)
        {
            UISystem.Instance.DestroyMessageBox(gameObject);
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickTipTopDetail);
            if (m_onClickCallBack != null)
            {
                m_onClickCallBack.Invoke(m_strID, 2);   //“未指定”
            }
            if (m_pfunCallback != null)
            {
                m_pfunCallback.Invoke((int)CALLBACK_TYPE.SCREEN);
            }
        }
        else
        {
            m_texBlackPlane.gameObject.SetActive(true);
            m_texBlackPlane.callWhenFinished = "OnBlackAlphaFinish1";
            m_texBlackPlane.Play(true);
        }
    }

    //遮罩alpha动画完成后
    void OnBlackAlphaFinish1()
    {
        if (m_bIsShowCards)
        {
            ShowBaseCards(m_strIDs, m_bSkip);
            m_texBlackPlane.callWhenFinished = null;
            m_texBlackPlane.Play(false);
        }
        else
        {
            UISystem.Instance.DestroyMessageBox(gameObject);
            if (m_onClickCallBack != null)
            {
                m_onClickCallBack.Invoke(m_strID, 2);   //“未指定”
            }
            if (m_pfunCallback != null)
            {
                m_pfunCallback.Invoke((int)CALLBACK_TYPE.SCREEN);
            }
        }
    }

    /// <summary>
    /// Reports code 3 with CALLBACK_TYPE.LEFT.
    /// </summary>
    void OnGUIClickSkip()
    {
        UISystem.Instance.DestroyMessageBox(gameObject);
        if (m_onClickCallBack != null)
        {
            m_onClickCallBack.Invoke(m_strID, 3);   // Skip
        }
        if (m_pfunCallback != null)
        {
            m_pfunCallback.Invoke((int)CALLBACK_TYPE.LEFT);
        }
    }

    /// <summary>
    /// Reports code 0 with CALLBACK_TYPE.LEFT.
    /// </summary>
    void OnGUIClickBtnUp()
    {
        UISystem.Instance.DestroyMessageBox(gameObject);
        if (m_onClickCallBack != null)
        {
            m_onClickCallBack.Invoke(m_strID, 0);   //暂停并放回；
        }
        if (m_pfunCallback != null)
        {
            m_pfunCallback.Invoke((int)CALLBACK_TYPE.LEFT);
        }
    }

    /// <summary>
    /// Reports code 1 with CALLBACK_TYPE.RIGHT.
    /// </summary>
    void OnGUIClickBtnDown()
    {
        UISystem.Instance.DestroyMessageBox(gameObject);
        if (m_onClickCallBack != null)
        {
            m_onClickCallBack.Invoke(m_strID, 1);   //抽取商品
        }
        if (m_pfunCallback != null)
        {
            m_pfunCallback.Invoke((int)CALLBACK_TYPE.RIGHT);
        }
    }

    /// <summary>
    /// bDestroy is ignored; the box is always destroyed. m_pfunCallback is cleared after it is
    /// invoked, so it fires at most once through this path.
    /// </summary>
    public override void Cancel(bool bDestroy)
    {
        UISystem.Instance.DestroyMessageBox(gameObject);
        if (m_onClickCallBack != null)
        {
            m_onClickCallBack.Invoke(m_strID, 2);   //未指定
        }
        if (m_pfunCallback != null)
        {
            m_pfunCallback.Invoke((int)CALLBACK_TYPE.TOGGLE_CANCEL);
        }
        m_pfunCallback = null;
    }

    /// <summary>
    /// Membership in cardLockList means the card is locked, so the unlock button shows; otherwise
    /// the lock button shows. Exactly one of the two is visible afterwards.
    /// </summary>
    public void ShowLockOrUnLockBtn(string cardUserId)
    {
        CurrentCardId = cardUserId;
        m_BtnUnlock.gameObject.SetActive(false);
        m_Btnlock.gameObject.SetActive(false);
        if (UserData.Instance.cardLockList.ContainsKey(cardUserId))
        {
            m_BtnUnlock.gameObject.SetActive(true);
        }
        else
        {
            m_Btnlock.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Posts the current user card id and shows the loading indicator until LockCardResult arrives.
    /// </summary>
    void OnGUIClickLock()
    {
        WWWForm form = new WWWForm();
        //UserCardId = currentid  ；默认为给出的id
        form.AddField("UserCardId", CurrentCardId);
        UISystem.Instance.ShowLoading(gameObject);

        HttpClient.Instance.Request(Url.CARD_LOCKCARD, form, LockCardResult);
    }
    void LockCardResult(Response ret)
    {
        // The loading indicator is cleared whatever the result. On failure the buttons and
        // cardLockList stay as they were.
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            m_BtnUnlock.gameObject.SetActive(false);
            m_Btnlock.gameObject.SetActive(false);
            UserData.Instance.cardLockList.Add(CurrentCardId, CurrentCardId);

            ShowLockOrUnLockBtn(CurrentCardId);
            if (m_onClickCallBack != null)
            {
                //1.“未指定”,用卡牌id 传出的"0",是因为解锁锁定没有用到
                //2.0（第二个参数）是因为，关闭时，事件传递的地方有3个(返回，左右)，只有返回需要修改状态，所以不是0的时候都不需要操作
                m_onClickCallBack.Invoke("0", 0);
            }
        }
    }

    /// <summary>
    /// Posts the current user card id and shows the loading indicator until UnLockCardResult
    /// arrives.
    /// </summary>
    void OnGUIClickunLock()
    {
        WWWForm form = new WWWForm();
        //UserCardId = currentid  ；默认为给出的id
        form.AddField("UserCardId", CurrentCardId);
        UISystem.Instance.ShowLoading(gameObject);

        HttpClient.Instance.Request(Url.CARD_UNLOCKCARD, form, UnLockCardResult);
    }
    void UnLockCardResult(Response ret)
    {
        // Mirrors LockCardResult: on success the id is removed from cardLockList, the buttons are
        // refreshed and the callback gets ("0", 0).
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            m_BtnUnlock.gameObject.SetActive(false);
            m_Btnlock.gameObject.SetActive(false);
            UserData.Instance.cardLockList.Remove(CurrentCardId);

            ShowLockOrUnLockBtn(CurrentCardId);
            if (m_onClickCallBack != null)
            {
                m_onClickCallBack.Invoke("0", 0);
            }
        }
    }

    #endregion
}
