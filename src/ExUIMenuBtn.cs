using UnityEngine;
using System;

/// <summary>
/// Payment channel button in a menu list. The parent receives OnClickMenu with this button's index
/// and selects it through SetMenuSelect.
/// </summary>
public class ExUIMenuBtn : MonoBehaviour {

	/// <summary>
	/// 菜单精灵，用于切换菜单选中状态
	/// </summary>
	public UISprite m_btnSprite;

	/// <summary>
	/// 商品元素预制，用于构造商品列表
	/// </summary>
	public GameObject m_ElementObj;

	/// <summary>
	/// 菜单未选精灵名
	/// </summary>
	public string m_strNormalSprite = "button_rect_cyan";

	/// <summary>
	/// 菜单选中精灵名
	/// </summary>
	public string m_strSelectSprite = "button_rect_blue";

	/// <summary>
	/// 菜单索引
	/// </summary>
	private int m_n32Index = -1;

	/// <summary>
	/// 菜单支付ID
	/// </summary>
	public string m_strID;

	/// <summary>
	/// 菜单渠道
	/// </summary>
	public string m_strChannel;

	public string OrderNum;

	/// <summary>
	/// 菜单是否选中
	/// </summary>
	private bool m_bIsSelect;

	/// <summary>
	/// 设置菜单索引及支付ID
	/// </summary>
	/// <param name="index">菜单索引</param>
	/// <param name="id">菜单支付ID</param>
	public void Init(int index, string id)
	{
		m_n32Index = index;
		m_strID = id;
		// Prefixes the index onto the object's name on every call, so calling Init twice stacks
		// prefixes. The name check in SetMenuSelect relies on index 22 giving "22XSOLLA_WEB".
		gameObject.name = m_n32Index.ToString() + gameObject.name;
	}

	/// <summary>
	/// 依照parameter，构造商品展示物品
	/// </summary>
	/// <param name="parameter">商品数据</param>
	/// <returns>商品物品</returns>
	public GameObject CreateElement(GoodsData parameter)
	{
		GameObject goodsObj = Instantiate(m_ElementObj) as GameObject;

		// DontRequireReceiver means a prefab without an InitGoods handler gives a blank element
		// without any error.
		goodsObj.SendMessage ("InitGoods", parameter,SendMessageOptions.DontRequireReceiver);

		return goodsObj;
	}

	/// <summary>
	/// 设置菜单选中状态
	/// </summary>
	/// <param name="index">选中菜单索引</param>
	public void SetMenuSelect(int index)
	{
		// The dangling else binds to the inner if, so with this layout the outer else pairs
		// correctly only because each branch is one statement. The RU XSOLLA button uses its own
		// sprites.
		if (index == m_n32Index)
			if(gameObject.name == "22XSOLLA_WEB" && GameClient.Instance.m_strLanguage == "RU") m_btnSprite.spriteName = "SMS_RU_2";else m_btnSprite.spriteName = m_strSelectSprite;
		else
			if(gameObject.name == "22XSOLLA_WEB" && GameClient.Instance.m_strLanguage == "RU") m_btnSprite.spriteName = "SMS_RU_1";else m_btnSprite.spriteName = m_strNormalSprite;
	}

	#region 交互

	/// <summary>
	/// 菜单被触发执行
	/// </summary>
	private void OnClick()
	{	
		//给父类发送消息,父类捕捉到第几个菜单被点击
		SendMessageUpwards ("OnClickMenu", m_n32Index);
	}

	#endregion


	#region Get&Set
	/// <summary>
	/// 菜单索引
	/// </summary>
	public int Index { get { return m_n32Index; } }

	/// <summary>
	/// 菜单是否选中
	/// </summary>
	public bool IsSelect { get { return m_bIsSelect; } }

	/// <summary>
	/// 菜单支付ID
	/// </summary>
	public string PayID { get { return m_strID; } }

	/// <summary>
	/// 菜单渠道
	/// </summary>
	public string PayChannel { get { return m_strChannel; } }

	#endregion
}
