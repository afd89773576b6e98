/*
 * Fills one reward row from a JSON record: Init resets the header sprite, the treatment marker and
 * the name label, builds the name from an optional date prefix plus TypeName, then branches on
 * AwardType to write the value label and choose an icon. Amount types show the number with a
 * localized suffix and a fixed sprite, while card and rune types look the item up by id, load its
 * image asynchronously into the texture and show its star count. AwardInterface creates the rows
 * and calls Init on each.
 */
using UnityEngine;

public class AwardPrefab : MonoBehaviour {
    public UITexture                m_uitexCardTex;
    public UISprite                 m_uiHeaderSprite;
    public StarNumManager           m_StarNumManager;
    public UILabel                  m_LabelName;
    public UILabel                  m_LabelValue;
    public UISprite m_Sprite_CardTreating;
    public void Init(LitJson.JsonData data)
    {
        DebugLog.Log(data.ToJson());
        // The treatment marker and header sprite start hidden, and each branch turns on only what
        // it needs; the card texture and star display are not reset here.
        m_Sprite_CardTreating.gameObject.SetActive(false);
        m_uiHeaderSprite.gameObject.SetActive(false);
        m_LabelName.text = string.Empty;
        string mDes = string.Empty;
        // Only a TypeTime of 1 adds a date; a missing or null key skips it, but a non-numeric
        // value makes int.Parse throw.
        if (data.Contains("TypeTime") && data["TypeTime"] != null && int.Parse(data["TypeTime"].ToString()) == 1)
        {
            System.DateTime t = Common.GetTime(data["Time"].ToString());
            // Month and day are not zero-padded: a time on March 5 yields "3/5" followed by the
            // localized login text and two spaces, before TypeName is appended.
            mDes = t.Month.ToString() + "/" + t.Day.ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_login") + "  ";
            m_LabelName.text = t.Month.ToString() + "/" + t.Day.ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_login") + "  ";
        }
        mDes += data["TypeName"].ToString();
        m_LabelName.text = mDes;

        // The suffix key is "Award_" plus the type, e.g. type 1 with value 500 shows "500"
        // followed by the text for "Award_1". Types not listed below leave m_LabelValue as it was.
        if (data["AwardType"].ToString() == "1")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "coin.jpg";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "2")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "icon_crash3";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "3")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "cash.jpg";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "6")  //体力领取
        {
            m_LabelValue.text = data["AwardValue"].ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "button_rect_stimina";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "4")
        {
            // AwardValue holds the card id here. An unknown id returns early, leaving the value
            // label and texture as they were.
            CardInfo tempInfo = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
            if (tempInfo == null)
            {
                return;
            }
            m_LabelValue.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + tempInfo.CardName;
            // When AwardNum is present the count is appended, e.g. " * 3".
            if (data.Contains("AwardNum"))
            {
                m_LabelValue.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + tempInfo.CardName + " * " + data["AwardNum"];
            }

            // The texture is assigned whenever the load callback runs, while the texture object is
            // shown immediately.
            ResourceSystem.Load(Common.GetCardHeadPath(tempInfo.CardId), delegate (UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(tempInfo.Star);
            m_StarNumManager.gameObject.SetActive(true);
        }

        else if (data["AwardType"].ToString() == "5")
        {
            // AwardValue is a rune id; the image comes from the rune path rather than the card
            // head path.
            RuneInfo tempInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(data["AwardValue"].ToString());
            if (tempInfo == null)
            {
                return;
            }
            m_LabelValue.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + tempInfo.RuneName;
            ResourceSystem.Load(Common.GetRuneImgPath(tempInfo.RuneId), delegate (UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(tempInfo.Star);
            m_StarNumManager.gameObject.SetActive(true);
            if (data.Contains("AwardNum"))
            {
                m_LabelValue.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + tempInfo.RuneName + " * " + data["AwardNum"];
            }

        }
        else if (data["AwardType"].ToString() == "7")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "Icon_CountryWar";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "8")
        {
            // Type 8 is displayed like a card reward, but also turns on the treatment sprite
            // hidden at the start of Init.
            CardInfo tempInfo = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
            if (tempInfo == null)
            {
                return;
            }
            m_LabelValue.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + tempInfo.CardName;
            ResourceSystem.Load(Common.GetCardHeadPath(tempInfo.CardId), delegate (UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(tempInfo.Star);
            m_StarNumManager.gameObject.SetActive(true);
            m_Sprite_CardTreating.gameObject.SetActive(true);
            if (data.Contains("AwardNum"))
            {
                m_LabelValue.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + tempInfo.CardName + " * " + data["AwardNum"];
            }
        }
        else if (data["AwardType"].ToString() == "9")
        {
            // For AR the localized text comes before the value, for other languages after it.
            if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "AR")
            {
                m_LabelValue.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + data["AwardValue"];
            }
            else
            {
                m_LabelValue.text = data["AwardValue"] + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            }
            m_uiHeaderSprite.spriteName = "icon_point";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only logs the pause state; both branches end without further work.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
        if (pause)
        {
            return;
        }
    }
}
