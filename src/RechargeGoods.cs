using UnityEngine;

/// <summary>
/// One gem pack on the recharge screens: its name, gems and price. A tap reports the pack's index
/// up to the menu (OnClickRechargeGoods), which tells every pack the selection (OnSelectRechargeGoods).
/// </summary>
public class RechargeGoods : MonoBehaviour
{
    public UILabel m_labelName;
    public UILabel m_labelCash;
    public UILabel m_labelPrice;
    // The bonus gems while a banner activity runs ("+<gems/2>"), set by the menu.
    public UILabel m_labelDescribe;
    public UISprite m_spriteSelect;

    private GoodsData m_Goods;

    // Days left on the month card (the month-card slot).
    public int MonthCardTime { get; set; }

    // Also shows the slot again: the month-card slot is hidden until a pack fills it.
    public void InitGoods(GoodsData goods)
    {
        m_Goods = goods;
        m_labelName.text = goods.productName;
        m_labelCash.text = goods.productPoint;
        m_labelPrice.text = goods.productDefaultPrice + " " + goods.productDefaultCurrency;
        m_spriteSelect.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    void OnClick()
    {
        SendMessageUpwards("OnClickRechargeGoods", m_Goods.index);
    }

    void OnSelectRechargeGoods(int index)
    {
        m_spriteSelect.gameObject.SetActive(m_Goods != null && m_Goods.index == index);
    }
}
