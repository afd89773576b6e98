/*
 * Displays one shop entry built from a JSON record: its sold marker, goods id, the card found by
 * chip id, an icon loaded by callback, name, quantity, price and star markers. The static
 * SelectedItem is shared by every instance, so selecting one entry can restore the background of
 * the one selected before. Init has to run before OnClickIcon, because that is where cardId gets
 * set.
 */
using UnityEngine;
using System;
using LitJson;

public class FieldOfHonorShopItemView : MonoBehaviour
{
    public  int GoodsId;
    public  static FieldOfHonorShopItemView SelectedItem;
    public Transform m_star;
    public UISprite m_Sprite_Bg;
    public UILabel m_Label_CardName;
    public UILabel m_Label_Num;
    public UILabel m_Label_NeedMoney;
    public UITexture m_Texture_Icon;
    public UISprite m_Sprite_HasBuy;
    string cardId;
    public int LeaguePoint;
    // Use this for initialization
    void Start()
    {

    }
    
    // Update is called once per frame
    void Update()
    {

    }

    public void Init(JsonData data)
    {
        // A Sold value of 1 shows the bought marker and any other number hides it; a non-numeric
        // value makes int.Parse throw.
        m_Sprite_HasBuy.gameObject.SetActive(int.Parse(data["Sold"].ToString()) == 1);
        m_Sprite_Bg.spriteName = "q2_14";
        GoodsId = int.Parse(data["GoodsId"].ToString());
        CardInfo Card = Singleton<CardDataBase>.Instance.GetCardForID(data["ChipId"].ToString());
        cardId = Card.CardId;
        // The texture is assigned inside the callback, so the icon may appear only after Init has
        // returned.
        ResourceSystem.Load(Common.GetCardHeadPath(Card.CardId), delegate(UnityEngine.Object asset)
        {
            m_Texture_Icon.mainTexture = asset as Texture;
        }
        );
        m_Label_CardName.text = Card.CardName;
        m_Label_Num.text = data["ChipNum"].ToString();
        m_Label_NeedMoney.text = data["LeaguePoint"].ToString();
        LeaguePoint = int.Parse(data["LeaguePoint"].ToString());
        // Stars are only switched on here. For example, Star 3 activates children 0 to 2, so
        // m_star needs at least Star children.
        for (int i = 0; i < Card.Star; i++)
        {
            m_star.GetChild(i).gameObject.SetActive(true);
        }
    }
    public void setHasBuy()
    {
        m_Sprite_HasBuy.gameObject.SetActive(true);
    }
    public void OnHasFieldOfHonorShopItemSifnView()
    {
        m_Sprite_HasBuy.gameObject.SetActive(false);
    }
    /// <summary>
    /// Reselecting the entry that is already selected skips SetUnSelected and only sets the
    /// highlight again.
    /// </summary>
    void OnSelected()
    {
        Debug.Log("OnSelected");
        m_Sprite_Bg.spriteName = "q3_1";
        if (SelectedItem != null && SelectedItem != this)
        {
            SelectedItem.SetUnSelected();
        }
        SelectedItem = this;
    }
    public void SetUnSelected()
    {
        m_Sprite_Bg.spriteName = "q2_14";
    }
    void OnClickIcon()
    {
        TiptopCardDetails.CreateBaseCardID(cardId, null, null, null, false, true);
    }
}
