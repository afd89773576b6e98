/*
 * Fills the content area of a popup: an icon as a texture or sprite, the title, description,
 * reward counts, a star row and a five-entry ranking. Each setter writes its own widgets, except
 * that SetTexture and SetSprite hide each other's icon, so the kind chosen last stays visible.
 * Textures and the star prefab arrive through ResourceSystem.Load callbacks, so those widgets
 * change when the load completes.
 */
using UnityEngine;

public class MessageBoxContent : MonoBehaviour
{
	public UITexture    m_pobjTextureIcon;   	// Icon的UITexture
	public UISprite     m_pobjSpriteIcon;    	// Icon的UISprite
	public StringIDLabel m_pobjLabelTitle;    	// 弹出框的题目

	public UILabel      m_pobjLabelDiscp;    	// 弹出框的描述
	public UILabel      m_pobjLabelCoins;    	// 铜钱个数
	public UILabel      m_pobjLabelExp;     	// 经验个数
	public UILabel      m_pobjLabelCount;    	// 抽到的个数
    public UILabel      m_Honor;                

	public GridAutoCenter m_pobjGrid;  		 	//生成抽到卡牌的星星
	public StringIDLabel  m_Label_Last;      	// 剩余次数
	public StringIDLabel  m_Label_Base;      	//初始值
	public StringIDLabel  m_Label_CardExtral;	//武将加成
	public StringIDLabel  m_Label_FinderExtral;	//洞府加成
	public StringIDLabel  m_Label_MvpExtral;	//vip加成
	public StringIDLabel  m_Label_Total;		//总得铜钱
	public StringIDLabel  m_Label_Success;		//成功率
    
	public StringIDLabel     m_label_top1; 		 
	public StringIDLabel     m_label_top2; 		 
	public StringIDLabel     m_label_top3; 		 
	public StringIDLabel     m_label_top4; 		 
	public StringIDLabel     m_label_top5; 		 
	public StringIDLabel     m_label_topList; 		 

	public UILabel      m_pobjLabel1;    	//工资第一名
	public UILabel      m_pobjLabel2;    	//第二名
	public UILabel      m_pobjLabel3;    	//第三名
	public UILabel      m_pobjLabel4;    	//第四名
	public UILabel      m_pobjLabel5;    	//第五名


    public UISprite     m_Sprite_Exp;       //経験値
    public UILabel      m_Label_CostEmery;

    public UISprite     m_exchange;        //精錬所兌換

	public void SetStar( int count )   // 传入获取的卡牌的星级计算出星星数目
	{
		// 生成count个星星预设对象
		ResourceSystem.Load("GUI/CommonWindows/SliderMessageBoxContent/Star", delegate(Object prefab) {
			// Each call adds count new stars under the grid. A count of 0 or less adds none, but
			// the layout is still refreshed.
			for( int i = 0; i < count; ++i )
			{
				GameObject obj = Instantiate( prefab ) as GameObject;
				obj.transform.parent = m_pobjGrid.transform;
				// Unity keeps the world transform when the parent changes, so scale and local
				// position are reset afterwards.
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0, 0, -2);
			}
			m_pobjGrid.RefreshPosition();
		});
	}

	public void SetIconCount( string count )   // 传入抽到的个数
	{
		m_pobjLabelCount.ifUserAbLine = false;
		// The count is shown after "X ", e.g. "3" gives "X 3".
		m_pobjLabelCount.text = "X " + count;
		m_pobjLabelCount.gameObject.SetActive(true);
	}
	

	public void SetTexture( string iconPath )  // 传入Icon
	{
		ResourceSystem.Load(iconPath, delegate(Object asset) {
			m_pobjTextureIcon.mainTexture = asset as Texture;
		});

        // The sprite icon is optional here and is hidden only when it is assigned.
        if (m_pobjSpriteIcon != null)
        {
            m_pobjSpriteIcon.gameObject.SetActive(false);
        }
	}

	void OnApplicationPause( bool pause )
	{
		// Only logs the pause flag; nothing else happens on pause or resume.
		DebugLog.Log("OnApplicationPause = " + pause);
        if (pause)
        {
            return;
        }
        
	} 
    
	public void SetTitle( string stringID )    //传入弹出框的题目
	{
		m_pobjLabelTitle.stringID = stringID;
	}

	public void FillTitle( string[] paramList )    //传入弹出框的题目
	{
		m_pobjLabelTitle.Format( paramList );
	}

	public void SetDiscp( string name )        //传入弹出框的描述
	{
		m_pobjLabelDiscp.text = name;
	}

	public void SetSprite( string name )       //传入Icon
	{
		m_pobjSpriteIcon.spriteName = name;
		if( m_pobjTextureIcon != null )
			m_pobjTextureIcon.gameObject.SetActive( false );
	}

	public void SetCoins( string coins )    // 传入铜钱数
	{
		m_pobjLabelCoins.ifUserAbLine = false;
		m_pobjLabelCoins.text = "X " + coins;
	}
	
	public void SetExp( string exp )        // 传入经验数
	{
		m_pobjLabelExp.ifUserAbLine = false;
		m_pobjLabelExp.text = "X " + exp;
	}

    public void SetHonor(string honor)
    {
        m_Honor.gameObject.SetActive(true);
        m_Honor.ifUserAbLine = false;
        m_Honor.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("honor") + "       X " + honor;
    }

    //工资
	public void SetCreateCardNum( string s )        // 传入分割后的所有人入选次数
	{
		// Entries are split on '_' and fill up to five labels in order. Missing entries stay "0"
		// and extras are ignored. Example: "12_7" gives 12, 7, 0, 0, 0.
		string[] list = s.Split('_');
		m_pobjLabel1.text = "0";
		m_pobjLabel2.text = "0";
		m_pobjLabel3.text = "0";
		m_pobjLabel4.text = "0";
		m_pobjLabel5.text = "0";
		if( list.Length > 0 ) m_pobjLabel1.text = list[0];
		if( list.Length > 1 ) m_pobjLabel2.text = list[1];
		if( list.Length > 2 ) m_pobjLabel3.text = list[2];
		if( list.Length > 3 ) m_pobjLabel4.text = list[3];
		if( list.Length > 4 ) m_pobjLabel5.text = list[4];
	}

	public void SetCostEmery( string c )
	{
		// c must be integer text, because int.Parse throws otherwise. The label is shown only for
		// values above 0, and a value of 0 does not hide it here.
		if( int.Parse(c) > 0 )
		{
			m_Label_CostEmery.gameObject.SetActive( true );
			m_Label_CostEmery.text = Common.FillString( Singleton<LanguageSystem>.Instance.IDTable.GetUIString( "CostEmery" ), new string[ ] { c } );
		}
	}
    //屬性兌換界面
	public void SetCreateCardExchange( string info )       
	{
		// info is "sprite_count". The first part names the exchange sprite and the second fills
		// the coins label, e.g. "a_30" gives "X 30". Fewer than two parts throws.
		string[] list = info.Split('_');
		m_exchange.spriteName = list[0];
		m_pobjLabelCoins.text = "X " + list[1];

	}
}
