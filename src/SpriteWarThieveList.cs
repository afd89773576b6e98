/*
 * List layer for the thieves: OnSpriteWarGetThieves fetches them, and OnAckThieves rebuilds the
 * grid and starts a countdown to the next refresh. While building, it keeps
 * SpriteWarModel.CurrentData in step with the entry whose id matches CurrentId. The buy-tries flow
 * matches the one in the detail layer and broadcasts OnRefreshTimes to both layers.
 */
using UnityEngine;

public class SpriteWarThieveList : MonoBehaviour {
		
	public GameObject m_objThieveElement;
	
	public UIGrid m_Thieveparent;

	public UILabel m_Label_Times;

	public UILabel m_Label_LeftTimes;

	public GameObject m_tips;

	public UILabel m_Label_tips;

	private int m_n32Time;

	void Start () {
	}

	void Update () {
	}
	
	void OnLoad (UISystem.LoadOperation op)
	{
        // The layer stays in loading until OnAckThieves calls OnLoadOK.
        op.bInLoading = true;
		OnSpriteWarGetThieves();
		OnRefreshTimes();
		m_tips.gameObject.SetActive(false);
		m_Label_tips.text = string.Empty;
	}
	
	void OnSpriteWarGetThieves()
	{
		WWWForm paramForm1 = new WWWForm ();
		paramForm1.AddField ("isNew", 1);

		HttpClient.Instance.Request (Url.SPRITEWAR_THIEVELIST, paramForm1, OnAckThieves);
	}
	
	void OnAckThieves( Response ret )
	{
		UISystem.Instance.OnLoadOK(gameObject);
		
		// A failed response closes the list.
		if ( ret.NetError || !ret.Success )
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
		if( ret.Success )
		{
			// Destroy only takes effect at the end of the frame, so DetachChildren also removes
			// the old entries at once, before the grid lays out the new ones.
			for( int i = 0 ; i < m_Thieveparent.transform.childCount; ++i )
			{
				Destroy(m_Thieveparent.transform.GetChild(i).gameObject);
			}
			m_Thieveparent.transform.DetachChildren();
			for( int i = 0 ; i < ret.Data["gnomeInfos"].Count; ++i )
			{
				GameObject gtmp =  Instantiate(m_objThieveElement) as GameObject;
				gtmp.transform.parent = m_Thieveparent.transform;
				gtmp.transform.localPosition = new Vector3(0,0,-1);
				gtmp.transform.localScale = new Vector3(1,1,1);
				gtmp.name = "SpriteWarThieve_" + i.ToString();
				SpriteWarThieveElement es = gtmp.GetComponent<SpriteWarThieveElement>();
				es.SetData( ret.Data["gnomeInfos"][i] );
				// Ids are 1-based, matching CurrentId, which the detail layer sends to the battle.
				es.id = i + 1;
				// A match refreshes the model data and broadcasts SpriteWarThieveInfo, so an open
				// detail layer redraws the new HP.
				if( es.id == SpriteWarModel.Instance.CurrentId )
				{
					SpriteWarModel.Instance.CurrentData = ret.Data["gnomeInfos"][i];
					UISystem.Instance.BroadcastMessage ("SpriteWarThieveInfo");
				}
			}
			
			m_Thieveparent.repositionNow = true;
		
			// refreshTime is in seconds; a positive value starts the countdown, otherwise the
			// label is cleared.
			if( int.Parse(ret.Data["refreshTime"].ToString()) > 0 )
			{
				setTime(int.Parse(ret.Data["refreshTime"].ToString()));
			}	
			else
			{
				m_Label_LeftTimes.text = string.Empty;
			}
		}
	}

	public void setTime( int time )
	{
		if( time > 0 )
		{
			m_Label_LeftTimes.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("SpriteWarThieveInfo") + Common.SecondToStrTime(m_n32Time, "HH:mm:ss");			
		}
		// Any earlier repeat is cancelled so only one countdown runs at a time.
		if (IsInvoking("UpdateTime"))
		{
			CancelInvoke("UpdateTime");
		}
		m_n32Time = time;
        if( m_n32Time < 0 )
            m_n32Time = 0;
		// UpdateTime runs once at once and then every second. The first call already counts down,
		// so a time of 60 shows 59 right away.
		UpdateTime();
		InvokeRepeating("UpdateTime", 1, 1);
	}
	
	void UpdateTime()
	{
		m_n32Time--;
		// Once the count falls below zero it stays at 0 and the repeat stops.
		if (0 > m_n32Time)
		{
			m_n32Time = 0;
			CancelInvoke("UpdateTime");
		}

		if (null != m_Label_LeftTimes)
		{
			m_Label_LeftTimes.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("SpriteWarThieveInfo") + Common.SecondToStrTime(m_n32Time, "HH:mm:ss");
		}

	}

	void OnReturn()
	{
		// User info is requested again before leaving, so values changed here, such as cash, are
		// reloaded.
		UserData.Instance.RequestUserInfo();
		UISystem.Instance.Backward( gameObject );
	}

	void OnAdd()
	{
		if (SpriteWarModel.Instance.CanBuy == 1) {
						UISystem.Instance.CreateMessageBox ( "CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(GameObject layer) {
								Agree_Cancel_Buy_MsgBox msg = layer.GetComponent<Agree_Cancel_Buy_MsgBox> ();
								msg.Init ( "SpriteWarBuyTimesInfo", new string[]{ SpriteWarModel.Instance.BuyCrash.ToString () }); 
								msg.SetCallback (new MessageBox.MessageBoxCallback (OnBuyEnergy));
						});
				} else {
						UISystem.Instance.CreateMessageBox ("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
								Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox> ();
								messageBox.Init ("SpriteWarBuyNoTimes", "dialog_sclose");
						});
				}
	}
	
	void OnBuyEnergy( int ret )
	{
		if (ret == 1) {
			WWWForm paramForm1 = new WWWForm ();
			paramForm1.AddField ("isNew", 1);
			HttpClient.Instance.Request (Url.SPRITEWAR_BUYNUM, paramForm1, OnAckBuyNum);	
			UISystem.Instance.ShowLoading(gameObject);
		}	
	}
	
	void OnAckBuyNum( Response res )
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if (res.Success) {
			// Cash is lowered by the old price before BuyCrash takes the next price, as in the
			// detail layer.
			UserData.Instance.Info.Cash = UserData.Instance.Info.Cash - SpriteWarModel.Instance.BuyCrash;
			SpriteWarModel.Instance.SpriteWarTimes = int.Parse( res.Data ["surplusNum"].ToString ());
			SpriteWarModel.Instance.BuyCrash = int.Parse( res.Data ["buyNumPrice"].ToString ());
			SpriteWarModel.Instance.CanBuy = int.Parse( res.Data ["canBuyNum"].ToString ());
			
			UISystem.Instance.BroadcastMessage ("OnRefreshTimes");	
		}
	}

	public void OnRefreshTimes()
	{
		m_Label_Times.text = SpriteWarModel.Instance.SpriteWarTimes.ToString();
	}


	void ShowTips()
	{
		m_tips.gameObject.SetActive(true);
	}

	void CloseTips()
	{
		m_tips.gameObject.SetActive(false);
	}
}
