using UnityEngine;
using LitJson;

/// <summary>
/// Shop product record. Fields are stored as strings as received; index is used only for ordering.
/// </summary>
public class GoodsData
{
	/// <summary>
	/// 商品进度，用于排序
	/// </summary>
	public int index;

	/// <summary>
	/// 苹果商品充值点
	/// </summary>
	public string productPoint;

	/// <summary>
	/// 默认货币类型
	/// </summary>
	public string productDefaultCurrency;

	/// <summary>
	/// 默认价格
	/// </summary>
	public string productDefaultPrice;

	/// <summary>
	/// 当前价格
	/// </summary>
	public string productNowPrice;

	/// <summary>
	/// 支付ID，用于向服务器验证购买信息
	/// </summary>
	public string payID;

	/// <summary>
	/// 商品ID
	/// </summary>
	public string productId;

	/// <summary>
	/// 商品名
	/// </summary>
	public string productName;

	/// <summary>
	/// 是否是首购礼包
	/// </summary>
	public bool isfirst;

	/// <summary>
	/// The meaning of img is not shown.
	/// </summary>
	public int img;
}
