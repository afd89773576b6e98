/*
 * Screen that lists the player's deck groups and opens the card and rune editor for one of them.
 * OnLoad marks loading, clears currentId and requests the groups through UserData.
 * OnGetUserNewCardGroup passes a successful reply to setCommonGroupData. That method sizes
 * GroupData from the player level, the war group and the purchased slots, puts the war group
 * first, and rebuilds the item list only when the default group changed or a purchase was flagged.
 * Each NewCardGroupItem stores its group id in EditCardModel and sends showNewCardGroupInfo back
 * here. That call sets the default on the server and opens the CardsRunesSet layer.
 */
using UnityEngine;
using LitJson;
/// <summary>
/// 多轮换卡组界面
/// </summary>
public class NewUICardGroup : MonoBehaviour
{
    private const string m_strGroupRunesSetPrefab = "GUI/CardGroup/CardsRunesSet";

    public const int CardGroup_Common = 1;
    public const int CardGroup_Special = 2;
    /// <summary>
    /// 卡符卡牌界面
    /// </summary>
    private UICardsRunesSet m_UICradsRunesSet;
    /// <summary>
    /// 创建新卡组
    /// </summary>
    private bool m_bIsCreateNewGroud;
    /// <summary>
    /// 用户信息界面
    /// </summary>
    public UICardUserInfo m_UICardUserInfo;
    /// <summary>
    /// 获取卡组列表
    /// </summary>
    private int m_n32GetUserCardGroupCnt;
    /// <summary>
    /// 当前卡组id
    /// </summary>
    private string m_strNowGroupId;
    /// <summary>
    /// 公用卡组按钮
    /// </summary>
    public UISprite m_Sprite_CommonBg;
    /// <summary>
    /// 特殊卡组按钮
    /// </summary>
    public UISprite m_Sprite_SpecialBg;
		public GameObject m_GameObject_GroupItem;
		public UIGrid m_List;
		/// <summary>
		/// Item objects owned by this screen; destroyLsit destroys them and clears the array before
		/// each rebuild.
		/// </summary>
		GameObject[] ItemList;
		public Transform m_Pos;
		public GameObject m_ListModel;
		
		GameObject tempList;
		Transform tempGrid;
		/// <summary>
		/// Default group the list was last built for; OnLoad clears it so the first reply always
		/// builds the list.
		/// </summary>
		string currentId;
		
		JsonData[] GroupData;
	
	/// <summary>
	/// 1普通卡组 2特殊卡组
	/// </summary>
	private int showCurrentCardGroup = 1;
	void Awake()
	{
	}
	
	private void allSelectGroupBtnGay()
	{
		m_Sprite_CommonBg.spriteName="btn_gray";
		m_Sprite_CommonBg.spriteName="btn_gray";
	}
	
	void Start()
    {
	}
 
    /// <summary>
    /// 回编辑房间
    /// </summary>
    private void OnGUIExitGardGroup()
    {
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickButtonBack);
        UISystem.Instance.Backward(this.gameObject);
    }
	
	private void OnGUIGetCardGroup()
	{
		UserData.Instance.RequestUserNewCardGroup();
	}


	void OnGetUserNewCardGroup(Response ret)
	{
		// A failed reply closes the loading view and leaves the screen.
		if (ret.NetError || !ret.Success)
		{
			UISystem.Instance.OnLoadOK(this.gameObject);
			UISystem.Instance.Backward(this.gameObject);
		}
		else
		{
			m_n32GetUserCardGroupCnt++;
			UISystem.Instance.OnLoadOK(this.gameObject);
			Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterCardRuneGroup);
			UserData.Instance.GuideBuild11Start = false;
			setCommonGroupData(ret.Data);
		}
	}
	
	void OnLoad(UISystem.LoadOperation op)
	{
		op.bInLoading = true;
		currentId = string.Empty;
		OnGUIGetCardGroup();
		m_UICardUserInfo.updateUserInfo();
	}
		
	private void showNewCardGroupInfo()
	{
		m_bIsCreateNewGroud = false;
		m_strNowGroupId = EditCardModel.Instance.CurrentEditCardGroupId;
			
		// "0" comes from an empty slot, so the editor opens in create mode without any server
		// call.
		if(m_strNowGroupId=="0")
		{
			m_bIsCreateNewGroud = true;
			showCardsRunesSet(true);
			return;
		}else{
			
			WWWForm param = new WWWForm();
			param.AddField("GroupId", m_strNowGroupId);
			// The editor opens at once without waiting for this reply; DefaultGroup is updated
			// locally only if the request succeeds.
			HttpClient.Instance.Request("card.php?do=SetDefalutGroup", param,
				delegate(Response ret) {
					if(ret.Success)
					{
						UserData.Instance.Info.DefaultGroup = m_strNowGroupId;
						UpdateAckUserInfo();
					}
			});
			showCardsRunesSet(true);
		}
	}
	
	private void showCardsRunesSet(bool bShowCards)
	{
		UISystem.Instance.CreateLayer("CardGroup/CardsRunesSet", delegate(GameObject layer) {
			UICardsRunesSet uc = layer.GetComponent<UICardsRunesSet>();
			uc.IsCreateNewGroud = m_bIsCreateNewGroud;
			uc.Init(bShowCards,this);
			});
	}
	
	public string NowGroupId{
		
		get{ return m_strNowGroupId; }
		set{ m_strNowGroupId = value; }
		
	}
	
	private void setEquipCardsRunes(string groupID)
	{
		// A null or empty id means a new group.
		if(string.IsNullOrEmpty(groupID))
		{
			m_bIsCreateNewGroud = true;
		}else{
			m_bIsCreateNewGroud = false;
		}
		
	}

	
	/// <summary>
	///  点击普通卡组按钮
	/// </summary>
	private void OnCommonGroup()
	{
	}
	/// <summary>
	///  点击特殊卡组按钮
	/// </summary>
	private void OnSpecialGroup()
	{
	}
	
	/// <summary>
	///  设置 卡组
	/// </summary>
	/// <param name="data"></param>
	private void setCardGroup(JsonData data)
	{
	}
			
		
		/// <summary>
		/// Besides destroying old items, this clones m_ListModel under m_Pos and repoints m_List at
		/// the clone's grid. New items are therefore parented to a fresh grid, not to the destroyed
		/// one.
		/// </summary>
		private void destroyLsit(){
			
			if(ItemList != null){
				for(int i = 0; i < ItemList.Length; i ++){
				ItemList[i].gameObject.SetActive(false);
				UnityEngine.Object.Destroy(ItemList[i]);
			}
			
			ItemList = null;
			
			}
			
		
			if(tempList != null){
				UnityEngine.Object.Destroy(tempList);
			}
			tempList = UnityEngine.Object.Instantiate (m_ListModel) as GameObject;
			tempList.transform.parent = m_Pos;
			tempList.transform.localScale = m_ListModel.transform.localScale;
			tempList.transform.localPosition = m_ListModel.transform.localPosition;
			m_List = tempList.GetComponentInChildren<UIGrid>();
		}
		
		private void setComposeListData()
		{
			destroyLsit();
			ItemList = new GameObject[GroupData.Length];			
			for(int i=0;i<ItemList.Length;i ++)
			{
				ItemList[i] = UnityEngine.Object.Instantiate (m_GameObject_GroupItem) as GameObject;
				ItemList[i].transform.parent = m_List.transform;
				ItemList[i].transform.localScale = Vector3.one;
				ItemList[i].transform.localPosition = new Vector3(0f,0f,0f);
				// Zero-padded names keep name order equal to index order, for example "00000002"
				// before "00000012".
				ItemList[i].name = (i+1).ToString("00000000");
				ItemList[i].GetComponent<NewCardGroupItem>().GroupTotalMum = ItemList.Length;
				ItemList[i].GetComponent<NewCardGroupItem>().id = i;
				// Slots beyond the returned groups keep null data and show as empty.
				if(GroupData[i]!=null)
				{
				ItemList[i].GetComponent<NewCardGroupItem>().data = GroupData[i];
				}
			ItemList[i].GetComponent<NewCardGroupItem>().Init();
			}
			m_List.Reposition();
			// Pulls the draggable panel back inside its bounds after the item count changes.
			tempList.GetComponent<UIDraggablePanel>().RestrictWithinBounds(true);		
		
		}
		
		
		private void setCommonGroupData(JsonData data)
		{
			// Missing fields default to 0, which means no war group, no bought slots and no priced
			// extra slot.
			int warCardid = 0;
			int cardNum = 0;
			int buyGroupCardNum = 0;
			if(data.Contains("legionWarGroupId"))
			{
				warCardid = int.Parse(data["legionWarGroupId"].ToString());
			}
			if(data.Contains("RmbGroupNum"))
			{
				cardNum = int.Parse(data["RmbGroupNum"].ToString());
			}
			if(data.Contains("RmbGroupCash"))
			{
			buyGroupCardNum = int.Parse(data["RmbGroupCash"].ToString());
			}
			
			int playLevel = UserData.Instance.Info.Level;
			
		// Without a war group there are 2 slots below level 15, 3 below 25 and 4 below 35. From
		// level 35 up there are 4 plus RmbGroupNum, plus one when a price is set; for example,
		// level 40 with 2 bought slots and a price of 100 gives 7 slots. The last one is shown as
		// the paid slot.
		if(warCardid==0)
		{
				if(playLevel < 35)
				{
				//卡组列表数
					if(playLevel<15)
					{
						GroupData = new JsonData[2];
					}
					else if(playLevel<25)
					{
						GroupData = new JsonData[3];
					}
					else if(playLevel<35)
					{
						GroupData = new JsonData[4];
					}
				}
				else
				{
					if(buyGroupCardNum==0)
					{
						GroupData = new JsonData[4+cardNum];
					}
					else
					{
						GroupData = new JsonData[4+cardNum+1];
					}
					
				}
		
				for(int i =0;i < data["Groups"].Count;i++)
				{
					GroupData[i] = data["Groups"][i];
				}
		}
		else
		{
				// With a war group, each count from level 15 up is one higher, for slot 0.
				if(playLevel < 35)
				{
					if(playLevel<15)
					{
						GroupData = new JsonData[2];
					}
					else if(playLevel<25)
					{
						GroupData = new JsonData[4];
					}
					else if(playLevel<35)
					{
						GroupData = new JsonData[5];
					}
				}
				else if(playLevel>=35)
				{
					if(buyGroupCardNum==0)
					{
						GroupData = new JsonData[5+cardNum];
					}
					else
					{
						GroupData = new JsonData[5+cardNum+1];
					}
					
				}
			
				for(int i =0;i < data["Groups"].Count;i++)
				{
					// The war group is placed at index 0 and the entry previously at 0 moves to
					// the war group's index, matching NewCardGroupItem's slot-0 war-group layout.
					if(warCardid == int.Parse(data["Groups"][i]["GroupId"].ToString()))
					{
						JsonData temp = GroupData[0];
						GroupData[i] = temp;
						GroupData[0] = data["Groups"][i];
					}
					else
					{
					GroupData[i] = data["Groups"][i];
					}
				}
		}
			
			
			
			// The list is rebuilt only when the default group changed or a purchase was flagged;
			// the user info header refreshes on every reply.
			if(currentId != UserData.Instance.Info.DefaultGroup || UserData.Instance.BuyNewCard == 1)
			{
				currentId = UserData.Instance.Info.DefaultGroup;	
				UserData.Instance.BuyNewCard = 0;		
				setComposeListData();	
			}
			UpdateAckUserInfo();
		}
	
	
	private void UpdateAckUserInfo() { m_UICardUserInfo.updateAck(); }

    /// <summary>
    /// 编辑卡组
    /// </summary>
    private void OnEditGroup()
    {
    }
		
		
}
