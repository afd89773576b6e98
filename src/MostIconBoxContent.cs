/*
 * Shows up to six reward cards in one popup, each slot with a head texture, name label, star row
 * and card-chip marker. HideIcon resets the box first: it hides all six slots, shows or hides all
 * six chip markers together and sets the title key. Each SetTextureN then reveals slot N, looks up
 * the card by ID, loads its head image and calls SetStarN with the card's star count. As a result,
 * only the slots the caller fills appear. The six slot methods differ only in which fields they
 * use.
 */
using UnityEngine;

public class MostIconBoxContent : MonoBehaviour
{
	public UITexture m_pobjTextureIcon1;    // Icon的UITexture
    public UITexture m_pobjTextureIcon2;    // Icon的UITexture
	public UITexture m_pobjTextureIcon3;    // Icon的UITexture
	public UITexture m_pobjTextureIcon4;    // Icon的UITexture
	public UITexture m_pobjTextureIcon5;    // Icon的UITexture
	public UITexture m_pobjTextureIcon6;    // Icon的UITexture
	public StringIDLabel m_pobjLabelTitle;        // 弹出框的题目

	public UILabel      m_pobjLabelName1;        // 弹出框的描述
    public UILabel      m_pobjLabelName2;        // 弹出框的描述
    public UILabel      m_pobjLabelName3;        // 弹出框的描述
    public UILabel      m_pobjLabelName4;        // 弹出框的描述
    public UILabel      m_pobjLabelName5;        // 弹出框的描述
    public UILabel      m_pobjLabelName6;        // 弹出框的描述

	public Transform m_icon1;        
    public Transform m_icon2;        
	public Transform m_icon3;        
	public Transform m_icon4;        
	public Transform m_icon5;        
	public Transform m_icon6;        

	public GridAutoCenter m_pobjGrid1;                    // 生成抽到卡牌的星星
    public GridAutoCenter m_pobjGrid2;
	public GridAutoCenter m_pobjGrid3;
	public GridAutoCenter m_pobjGrid4;
	public GridAutoCenter m_pobjGrid5;
	public GridAutoCenter m_pobjGrid6;
    
    public UISprite m_CardChip1;        
    public UISprite m_CardChip2;
    public UISprite m_CardChip3;
    public UISprite m_CardChip4;
    public UISprite m_CardChip5;
    public UISprite m_CardChip6;

	public void HideIcon( bool cardChip )       
	{
		// Every chip marker is hidden first and then switched on together, so cardChip decides all
		// six at once.
		m_CardChip1.gameObject.SetActive( false );
		m_CardChip2.gameObject.SetActive( false );
		m_CardChip3.gameObject.SetActive( false );
		m_CardChip4.gameObject.SetActive( false );
		m_CardChip5.gameObject.SetActive( false );
		m_CardChip6.gameObject.SetActive( false );
		if( cardChip )
		{
			m_CardChip1.gameObject.SetActive( true );
			m_CardChip2.gameObject.SetActive( true );
			m_CardChip3.gameObject.SetActive( true );
			m_CardChip4.gameObject.SetActive( true );
			m_CardChip5.gameObject.SetActive( true );
			m_CardChip6.gameObject.SetActive( true );
		}

		// The slots stay hidden until the matching SetTextureN call turns them on.
		m_icon1.gameObject.SetActive( false );
		m_icon2.gameObject.SetActive( false );
		m_icon3.gameObject.SetActive( false );
		m_icon4.gameObject.SetActive( false );
		m_icon5.gameObject.SetActive( false );
		m_icon6.gameObject.SetActive( false );
		m_pobjLabelTitle.stringID = "congratulations1";
	}
    public void SetTexture1(string id,string num)       // 传入Icon
	{
		m_icon1.gameObject.SetActive( true );
		// Card data comes from CardDataBase by ID. Its CardId gives the head image path, and the
		// image is assigned to the slot texture in the load callback.
		CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
		string iconPath = Common.GetCardHeadPath(info.CardId);
		ResourceSystem.Load(iconPath, delegate(Object asset) {
			m_pobjTextureIcon1.mainTexture = asset as Texture;
		});
		// num must be integer text. A value of 0 shows only the card name; otherwise the cardChip
		// text and num are appended, e.g. num "5" gives the name, the cardChip text, then "5".
		if( int.Parse(num) == 0 )
		{
			m_pobjLabelName1.text = info.CardName;
		}
		else
		{
			m_pobjLabelName1.text = info.CardName + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("cardChip") + num;
		}
		// The star row follows the card's Star value.
		SetStar1(info.Star);
    }

    public void SetStar1(int count)          // 传入获取的卡牌的星级计算出星星数目
	{
		DebugLog.Log("xxxxxxxxxxxxxxxxxxxxxxxxx"+count);
		// 生成count个星星预设对象
		ResourceSystem.Load("GUI/CommonWindows/SliderMessageBoxContent/Star", delegate(Object prefab) {
			// Each call instantiates count stars under grid 1. Stars already in the grid are not
			// removed here.
			for( int i = 0; i < count; ++i )
			{
				GameObject obj = Instantiate( prefab ) as GameObject;
				obj.transform.parent = m_pobjGrid1.transform;
				obj.transform.localScale = Vector3.one;
				// Scale and local position are reset after parenting, because Unity keeps the
				// world transform when the parent changes.
				obj.transform.localPosition = new Vector3(0, 0, -2);
			}
			// Relayout runs once, after all the stars are added.
			m_pobjGrid1.RefreshPosition();
		});
    }

    public void SetTexture2(string id, string num)       // 传入Icon
    {
		m_icon2.gameObject.SetActive( true );
		// Slot 2 follows the same steps as slot 1, using the second set of widgets.
		CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
		string iconPath = Common.GetCardHeadPath(info.CardId);
		ResourceSystem.Load(iconPath, delegate(Object asset) {
			m_pobjTextureIcon2.mainTexture = asset as Texture;
		});
		// A count of 0 shows the bare name; any other count appends the chip text and the count.
		if( int.Parse(num) == 0 )
		{
			m_pobjLabelName2.text = info.CardName;
		}
		else
		{
			m_pobjLabelName2.text = info.CardName + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("cardChip") + num;
		}
		SetStar2(info.Star);
    }

    public void SetStar2(int count)          // 传入获取的卡牌的星级计算出星星数目
    {
        // 生成count个星星预设对象
        ResourceSystem.Load("GUI/CommonWindows/SliderMessageBoxContent/Star", delegate(Object prefab)
        {
            // Adds count stars under grid 2; a count of 0 or less adds none.
            for (int i = 0; i < count; ++i)
            {
                GameObject obj = Instantiate(prefab) as GameObject;
                obj.transform.parent = m_pobjGrid2.transform;
                obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0, 0, -2);
            }
            m_pobjGrid2.RefreshPosition();
        });
    }

	public void SetTexture3( string id,string num )       // 传入Icon
    {
		m_icon3.gameObject.SetActive( true );
		// Slot 3 uses the third texture, name label and grid.
		CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
		string iconPath = Common.GetCardHeadPath(info.CardId);
		ResourceSystem.Load(iconPath, delegate(Object asset) {
			m_pobjTextureIcon3.mainTexture = asset as Texture;
		});
		// num is parsed as an integer, so non-numeric text throws before the name is set.
		if( int.Parse(num) == 0 )
		{
			m_pobjLabelName3.text = info.CardName;
		}
		else
		{
			m_pobjLabelName3.text = info.CardName + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("cardChip") + num;
		}
		SetStar3(info.Star);
    }
	
    public void SetStar3(int count)          // 传入获取的卡牌的星级计算出星星数目
    {
        // 生成count个星星预设对象
        ResourceSystem.Load("GUI/CommonWindows/SliderMessageBoxContent/Star", delegate(Object prefab)
        {
            for (int i = 0; i < count; ++i)
            {
                GameObject obj = Instantiate(prefab) as GameObject;
                obj.transform.parent = m_pobjGrid3.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0, 0, -2);
            }
            // The grid is laid out again after this call's stars are parented.
            m_pobjGrid3.RefreshPosition();
        });
    }

	public void SetTexture4( string id,string num )       // 传入Icon
	{
		m_icon4.gameObject.SetActive( true );
		// Slot 4 repeats the slot 1 steps with the fourth set of widgets.
		CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
		string iconPath = Common.GetCardHeadPath(info.CardId);
		ResourceSystem.Load(iconPath, delegate(Object asset) {
			m_pobjTextureIcon4.mainTexture = asset as Texture;
		});
		if( int.Parse(num) == 0 )
		{
			m_pobjLabelName4.text = info.CardName;
		}
		else
		{
			m_pobjLabelName4.text = info.CardName + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("cardChip") + num;
		}
		// The star count comes from the card record, not from num.
		SetStar4(info.Star);
	}
    
	public void SetStar4(int count)          // 传入获取的卡牌的星级计算出星星数目
	{
		// 生成count个星星预设对象
		ResourceSystem.Load("GUI/CommonWindows/SliderMessageBoxContent/Star", delegate(Object prefab) {
			for( int i = 0; i < count; ++i )
			{
				GameObject obj = Instantiate( prefab ) as GameObject;
				obj.transform.parent = m_pobjGrid4.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0, 0, -2);
			}
			// Grid 4 is refreshed after its new stars are in place.
			m_pobjGrid4.RefreshPosition();
		});
	}

	
	public void SetTexture5( string id,string num )       // 传入Icon
	{
		m_icon5.gameObject.SetActive( true );
		// Slot 5 repeats the slot 1 steps with the fifth set of widgets.
		CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
		string iconPath = Common.GetCardHeadPath(info.CardId);
		ResourceSystem.Load(iconPath, delegate(Object asset) {
			m_pobjTextureIcon5.mainTexture = asset as Texture;
		});
		if( int.Parse(num) == 0 )
		{
			m_pobjLabelName5.text = info.CardName;
		}
		else
		{
			m_pobjLabelName5.text = info.CardName + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("cardChip") + num;
		}
		// Stars for slot 5 come from the card's Star value.
		SetStar5(info.Star);
	}
	
    public void SetStar5(int count)          // 传入获取的卡牌的星级计算出星星数目
    {
        // 生成count个星星预设对象
        ResourceSystem.Load("GUI/CommonWindows/SliderMessageBoxContent/Star", delegate(Object prefab)
        {
            for (int i = 0; i < count; ++i)
            {
                GameObject obj = Instantiate(prefab) as GameObject;
                obj.transform.parent = m_pobjGrid5.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0, 0, -2);
            }
            m_pobjGrid5.RefreshPosition();
        });
    }

	public void SetTexture6( string id,string num )       // 传入Icon
	{
		m_icon6.gameObject.SetActive( true );
		// Slot 6 repeats the slot 1 steps with the sixth set of widgets.
		CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(id);
		string iconPath = Common.GetCardHeadPath(info.CardId);
		ResourceSystem.Load(iconPath, delegate(Object asset) {
			m_pobjTextureIcon6.mainTexture = asset as Texture;
		});
		if( int.Parse(num) == 0 )
		{
			m_pobjLabelName6.text = info.CardName;
		}
		else
		{
			m_pobjLabelName6.text = info.CardName + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("cardChip") + num;
		}
		// Fills the star row of the last slot.
		SetStar6(info.Star);
	}
    
	public void SetStar6(int count)          // 传入获取的卡牌的星级计算出星星数目
	{
		// 生成count个星星预设对象
		ResourceSystem.Load("GUI/CommonWindows/SliderMessageBoxContent/Star", delegate(Object prefab) {
			for( int i = 0; i < count; ++i )
			{
				GameObject obj = Instantiate( prefab ) as GameObject;
				obj.transform.parent = m_pobjGrid6.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0, 0, -2);
			}
			// Grid 6 is laid out after this call's stars are added.
			m_pobjGrid6.RefreshPosition();
		});
	}

	void OnApplicationPause( bool pause )
	{
		// Logs the pause flag only; neither pausing nor resuming changes the box.
		DebugLog.Log("OnApplicationPause = " + pause);
		if (pause)
		{
			return;
		}
	}
}
