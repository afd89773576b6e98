/*
 * Shows a tabbed leaderboard screen. On first load it requests every leaderboard, copies each
 * returned category into its own JsonData array, reveals a tab button for each category that has
 * entries, and draws the first such list. Choosing a tab recolors the tab sprites, rebuilds the
 * scroll list from a fresh copy of the ListVi template, and scrolls to the entry whose Belong is
 * 1. A separate top request asks the server for one category by key and replaces the current rows
 * with the returned entries. CurrentType ties these together: showList sets it, while
 * setDefaultBtnSprite and OnClickTop read it to pick the red tab and the request key. arrBtn and
 * arrSprite are filled in Start and must exist before the response handler or any tab click runs.
 */
using UnityEngine;
using LitJson;

public class ActionRankView : MonoBehaviour
{    
    //button Array  10      
    public const int CON_SPRITEWARLEGION = 10;							//精灵战团排行榜视图---按钮名用的不是CON_SpriteWarLegion常量
    /// <summary>
    /// These type codes (1–10) are what showList switches on and what CurrentType holds. They do
    /// not match the slot order in arrBtn and arrSprite: for example, code 5 (CON_Clan_Treasury) is
    /// the Legion button, which sits at index 4.
    /// </summary>
    public const int CON_THIEFBOSSPERSON = 9;							//盗贼首领（个人）排行榜视图---按钮名用的不是CON_ThiefBossPerson常量
    public const int CON_THIEFBOSSLEGION = 8;							//盗贼首领（战团）排行榜视图---按钮名用的不是CON_ThiefBossLegion常量
    public const int CON_WORLDTREE       = 7;							//世界树挑战排行榜视图---按钮名用的不是CON_WorldTree_Challenge常量
    public const int CON_Conquer         = 6;							//个人征服排行榜视图---按钮名用的不是CON_PersonConquer常量
    public const int CON_Clan_Treasury   = 5;							//战团宝藏排行榜视图---按钮名用的不是CON_Legion_Treasury常量
    public const int CON_Thief_Ranking   = 4;							//盗贼排行榜视图---按钮名用的不是CON_Thief_Ranking常量
    public const int CON_Demon_Invasion  = 3;							//怪物入侵排行榜视图---按钮名用的不是CON_Evil_Bloom常量
    public const int CON_Contribution    = 2;							//个人贡献排行榜视图---按钮名用的不是CON_Person_Contribution常量
    public const int CON_Pvp_Arena       = 1;                           //pvp竞技场排行榜视图---按钮名用的不是CON_Pvp_Ladder常量
	
    /// <summary>
    /// Template that showList clones under ArchPos each time a list is shown. The UIGrid inside the
    /// clone becomes m_objListGrids.
    /// </summary>
    public GameObject   				ListVi;
    public Transform    				ArchPos;//List 位置
    /// <summary>
    /// Keeps the current clone so that showList can destroy it, with all its rows, before making
    /// the next one.
    /// </summary>
    private GameObject  				tempList;
    private Transform   				tempGrid; 
    
    #region 按钮对象

    public UIButton     m_ActionRank_Btn_Jjc;						//竞技场按钮      									UIButton
    public UIButton     m_ActionRank_Btn_Legion;					//战团排行榜按钮									UIButton
    public UIButton     m_ActionRank_Btn_PlayerLegion;				//个人贡献排行榜按钮								UIButton
    public UIButton     m_ActionRank_Btn_Map;						//地图排行榜按钮									UIButton
    public UIButton     m_ActionRank_Btn_Boss;						//boss排行榜按钮									UIButton
    public UIButton     m_ActionRank_Btn_Thieves;					//盗贼排行榜按钮									UIButton	
    public UIButton		m_ActionRank_Btn_WorldTree;					//世界树挑战排行榜按钮								UIButton
    public UIButton		m_ActionRank_Btn_ThiefBossPerson;			//盗贼首领（个人）排行榜按钮						UIButton		
    public UIButton		m_ActionRank_Btn_ThiefBossLegion;			//盗贼首领（战团）排行榜按钮						UIButton	
    public UIButton		m_ActionRank_Btn_SpriteWarsLegion;			//精灵战团排行榜按钮								UIButton
                                                                
    #endregion                                                  
                                                                
    #region 精灵对象                                            
                                                                
    public UISprite     m_ActionRank_Sprite_Jjc;					//竞技场精灵点击切换图片 选中红色图片就显示红色   UISprite
    public UISprite     m_ActionRank_Sprite_Legion;					//战团排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite
    public UISprite     m_ActionRank_Sprite_PlayerLegion;			//个人贡献排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite
    public UISprite     m_ActionRank_Sprite_Map;					//地图排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite
    public UISprite     m_ActionRank_Sprite_Boss;					//boss排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite
    public UISprite     m_ActionRank_Sprite_Thieves;				//盗贼排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite
    public UISprite		m_ActionRank_Sprite_WorldTree;				//世界树挑战排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite
    public UISprite		m_ActionRank_Sprite_ThiefBossPerson;		//盗贼首领（个人）排行榜精灵点击切换图片 选中红色图片就显示红色  UISprite
    public UISprite		m_ActionRank_Sprite_ThiefBossLegion;		//盗贼首领（战团）排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite
    public UISprite		m_ActionRank_Sprite_SpriteWarsLegion;		//精灵战团排行榜精灵点击切换图片 选中红色图片就显示红色 UISprite

    #endregion
    
    /// <summary>
    /// showList reassigns this to the grid inside the newest clone, so the inspector value is
    /// replaced on the first successful show.
    /// </summary>
    public UIGrid       m_objListGrids;								//排行榜列表 UIGrid
    public GameObject	m_objActionRankItemViewPrefab;				//排行榜预设     GameObject
    /// <summary>
    /// Parent of the grid. It must carry a UIDraggablePanel, because sertObjListGridsY and
    /// ListReset scroll through it.
    /// </summary>
    private Transform	m_objListPanel;                             //滚动视图UIListPanel	  	
    /// <summary>
    /// Start fills this and arrBtn in the same slot order, so arrSprite[i] is the highlight of
    /// arrBtn[i].
    /// </summary>
    private UISprite[]  arrSprite;									//精灵数组 10
    private UIButton[]  arrBtn;										//按钮数组 10
    public Transform    m_p;

    /// <summary>
    /// Each category array stays null until setAllBtnSpriteBlue empties it and the response handler
    /// may replace it. showList reads .Length, so a category must be assigned before it is shown.
    /// </summary>
    private JsonData[] mapArr;										//地图
    private JsonData[] legionArr;									//战团
    private JsonData[] jjcArr;										//竞技场
    private JsonData[] playerLegionArr;								//个人贡献
    private JsonData[] thievesArr;									//盗贼
    private JsonData[] bossArr;										//boss
    private JsonData[] worldTreeArr;								//世界树盗贼数组
    private JsonData[] thiefBossPerson;								//盗贼首领（个人） 盗贼首领（个人）数组
    private JsonData[] thiefBossLegion;								//盗贼首领（战团） 盗贼首领（战团）数组
    /// <summary>
    /// Assigned only when the response contains LegionElementWar. That is why the button step
    /// checks that key before reading this array's Length.
    /// </summary>
    private JsonData[] spriteWarLegion;								//精灵战团							 	 精灵战团数组

    /// <summary>
    /// Buttons of categories that have entries, in the order the response handler found them. Their
    /// order sets the left-to-right layout in showBtnArr, and the count decides which category is
    /// drawn first.
    /// </summary>
    private System.Collections.Generic.List<UIButton> showArr = new System.Collections.Generic.List<UIButton>();
    /// <summary>
    /// Being static, this value is shared by every instance of the view and outlives any one of
    /// them.
    /// </summary>
    public static int CurrentType;
	
    private int _x = -350;
    /// <summary>
    /// Vertical offset of 115. It is used as the relative scroll for the top-of-list case and as
    /// the grid's local y after a top request.
    /// </summary>
    private float _listY = 115f;
    /// <summary>
    /// Row objects from the latest top request or showList build. OnGetActionRankTopData destroys
    /// these before creating new rows.
    /// </summary>
    private GameObject[] m_objActionRank;
    void Start()
    {
        // CON_SPRITEWARLEGION (10) also serves as the tab count, so both arrays get 10 slots,
        // indexed 0–9.
        arrSprite = new UISprite[CON_SPRITEWARLEGION];
        arrSprite[0] = m_ActionRank_Sprite_Jjc;
        arrSprite[1] = m_ActionRank_Sprite_PlayerLegion;
        arrSprite[2] = m_ActionRank_Sprite_Boss;
        arrSprite[3] = m_ActionRank_Sprite_Thieves;
        arrSprite[4] = m_ActionRank_Sprite_Legion;
        arrSprite[5] = m_ActionRank_Sprite_Map;
        arrSprite[6] = m_ActionRank_Sprite_WorldTree;
		arrSprite[7] = m_ActionRank_Sprite_ThiefBossPerson;
		arrSprite[8] = m_ActionRank_Sprite_ThiefBossLegion;
		arrSprite[9] = m_ActionRank_Sprite_SpriteWarsLegion;
        arrBtn = new UIButton[CON_SPRITEWARLEGION];
        arrBtn[0] = m_ActionRank_Btn_Jjc;
        arrBtn[1] = m_ActionRank_Btn_PlayerLegion;
        arrBtn[2] = m_ActionRank_Btn_Boss;
        arrBtn[3] = m_ActionRank_Btn_Thieves;
        arrBtn[4] = m_ActionRank_Btn_Legion;
        arrBtn[5] = m_ActionRank_Btn_Map;
        arrBtn[6] = m_ActionRank_Btn_WorldTree;
		arrBtn[7] = m_ActionRank_Btn_ThiefBossPerson;
		arrBtn[8] = m_ActionRank_Btn_ThiefBossLegion;
		arrBtn[9] = m_ActionRank_Btn_SpriteWarsLegion;
    }

    /// <summary>
    /// Turns every tab sprite blue. Click handlers call this before showList, whose
    /// setDefaultBtnSprite then paints only the current tab red.
    /// </summary>
    private void AllBtnBlue()
    {
        for (int i = 0, iMax = arrSprite.Length; i < iMax; i++)
        {
            UISprite sprite = arrSprite[i];
            sprite.spriteName = "AcitonRank_Btn_Blue";
        }
    }

    /// <summary>
    /// 设置btn为不可视 用于setSprite之后开启数据
    /// </summary>
    private void setAllBtnSpriteBlue()
    {
        // Hides each tab button and blues its sprite. This relies on arrBtn and arrSprite having
        // the same length, both 10.
        for(int i = 0, iMax = arrBtn.Length; i < iMax; i++){
            UIButton btn = arrBtn[i];
            btn.gameObject.SetActive(false);
            UISprite sprite = arrSprite[i];
            sprite.spriteName = "AcitonRank_Btn_Blue";
        }

        // Empties nine category arrays, so a category missing from the response ends with Length 0
        // and gets no button.
        mapArr = new JsonData[0];
        thievesArr = new JsonData[0];
        legionArr = new JsonData[0];
        bossArr = new JsonData[0];
        playerLegionArr = new JsonData[0];
        jjcArr = new JsonData[0];
        worldTreeArr = new JsonData[0];
        thiefBossLegion = new JsonData[0];
        thiefBossPerson = new JsonData[0];
    }

    private void setDefaultBtnSprite()
    {
        // Only the sprite for CurrentType turns red. A code outside 1–10 matches no case and
        // leaves every tab as it was.
        switch (CurrentType)
        {
            case ActionRankView.CON_Pvp_Arena:
                m_ActionRank_Sprite_Jjc.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_Contribution:
                m_ActionRank_Sprite_PlayerLegion.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_Demon_Invasion:
                m_ActionRank_Sprite_Boss.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_Thief_Ranking:
                m_ActionRank_Sprite_Thieves.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_Clan_Treasury:
                m_ActionRank_Sprite_Legion.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_Conquer:
                m_ActionRank_Sprite_Map.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_WORLDTREE:
                m_ActionRank_Sprite_WorldTree.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_THIEFBOSSLEGION:
                m_ActionRank_Sprite_ThiefBossLegion.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_THIEFBOSSPERSON:
                m_ActionRank_Sprite_ThiefBossPerson.spriteName = "AcitonRank_Btn_Red";
                break;
            case ActionRankView.CON_SPRITEWARLEGION:
                m_ActionRank_Sprite_SpriteWarsLegion.spriteName = "AcitonRank_Btn_Red";
                break;
        }
    }

    /// <summary>
    /// 第一次展示视图时请求排行榜数据,数据返回后刷新UI;
    /// </summary>
    private void OnLoad(UISystem.LoadOperation op)
    {
        // The operation is marked as loading before the request goes out. OnGetActionRankData
        // later reports OnLoadOK on success or Backward on failure.
        op.bInLoading = true;
        HttpClient.Instance.Request(Url.Get_ActionRankView_Data, null, OnGetActionRankData);
        UISystem.Instance.ShowLoading(gameObject);
    }

    /// <summary>
    /// 获取自己在排行榜数组中的位置
    /// </summary>
    /// <returns>-1不存在 其他--第x位置(从0开始)</returns>
    private int getMyselfIndex(JsonData[] arr)
    {
        // Linear scan that returns the first entry whose Belong parses to 1. Example: Belong
        // values 0,0,1,0 give 2. A Belong that is not an integer string makes int.Parse throw.
        for (int i = 0, iMax = arr.Length; i < iMax; i++)
        {
            if (int.Parse(arr[i]["Belong"].ToString()) == 1)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 瞬间移动至自己所在位置
    /// </summary>
    /// <param name="arr"></param>
    private void sertObjListGridsY(JsonData[] arr)
    {
        // Picks one of three scroll amounts from the player's index and the list length.
        int _max = arr.Length;
        int index = getMyselfIndex(arr);
        // Player not found, player in first place, or fewer than 4 rows: scroll by _listY, then
        // reset the panel on the next tick.
        if (index == -1 || index == 0 || arr.Length < 4)
        {
            m_objListPanel.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, _listY, 0));
            // The reset is deferred because showList calls this before m_objListGrids.Reposition.
            // Running one tick later lets the panel reset against rows that are already laid out.
            GameClient.Instance.NextTick(ListReset);
        }
        else if (index == _max - 1 && arr.Length >= 4)
        {
            // Player last in a list of 4 or more rows: scroll by (index-2)*120-16. Example: with
            // 10 rows, index 9 gives 7*120-16 = 824.
            m_objListPanel.GetComponent<UIDraggablePanel>().MoveRelative(
                new Vector3(0, (index - 2) * 120 - 16 , 0)
                );
        }
        else if (index >= 0 && index < _max)
        {
            // Player anywhere else: scroll by (index-1)*120+5. Example: index 3 gives 2*120+5 =
            // 245.
            m_objListPanel.GetComponent<UIDraggablePanel>().MoveRelative(
                new Vector3(0, (index - 1) * 120 + 5, 0)
            );
        }
    }

    /// <summary>
    /// Rebuilds the visible list for one type code. It replaces the template clone, builds one row
    /// per entry of that category's array, scrolls to the player, lays out the grid and highlights
    /// the tab.
    /// </summary>
    private void showList(int type)
    {
        //删除列表框
        if (tempList != null) { DestroyObject(tempList); }

        // A fresh clone each time means the previous category's rows disappear with the destroyed
        // tempList.
        tempList = Instantiate(ListVi) as GameObject;

        tempList.transform.parent = ArchPos;
        tempList.transform.localScale = ListVi.transform.localScale;
        tempList.transform.localPosition = ListVi.transform.localPosition;
        m_objListGrids = tempList.GetComponentInChildren<UIGrid>();
        
        // If the clone has no UIGrid, this returns before CurrentType changes or any row is built.
        if (m_objListGrids == null) return;
        m_objListPanel = m_objListGrids.transform.parent;
        //创建列表
        CurrentType = type;

        // Every case follows the same pattern. It allocates one row per array entry, parents it to
        // the grid at unit scale, names it by 1-based rank, passes the entry to
        // ActionRankItemView.Init, then scrolls using that same array.
        switch (type)
        {
            case 5://点击战团 > 更新列表
                m_objActionRank = new GameObject[legionArr.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    // Rank as eight zero-padded digits, so index 0 becomes "00000001" and text
                    // order of the names matches rank order.
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    // The row prefab must carry an ActionRankItemView component, because
                    // GetComponent result is used directly.
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(legionArr[i]);
                }
                sertObjListGridsY(legionArr);
                break;
            //↑↑
            case 6://点击地图 > 更新列表
                m_objActionRank = new GameObject[mapArr.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(mapArr[i]);
                }
                sertObjListGridsY(mapArr);
                break;
            //↑↑
            case 2://点击个人贡献 > 更新列表
                m_objActionRank = new GameObject[playerLegionArr.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(playerLegionArr[i]);
                }
                sertObjListGridsY(playerLegionArr);
                break;
            //↑↑
            case 3://点击boss > 更新列表 
                m_objActionRank = new GameObject[bossArr.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(bossArr[i]);
                }
                sertObjListGridsY(bossArr);
                break;
            //↑↑
            case 1://点击ICON > 更新列表
                m_objActionRank = new GameObject[jjcArr.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(jjcArr[i]);
                }
                sertObjListGridsY(jjcArr);
                break;
            //↑↑
            case 4://点击盗贼 > 更新列表
                m_objActionRank = new GameObject[thievesArr.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(thievesArr[i]);
                }
                sertObjListGridsY(thievesArr);
                break;
            //↑↑
            case 7://点击世界树
                m_objActionRank = new GameObject[worldTreeArr.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(worldTreeArr[i]);
                }
                sertObjListGridsY(worldTreeArr);
                break;
            case 9:   //盗贼首领（个人）
				m_objActionRank = new GameObject[thiefBossPerson.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(thiefBossPerson[i]);
                }
                sertObjListGridsY(thiefBossPerson);
                break;
            case 8:  //盗贼首领（战团） 
                m_objActionRank = new GameObject[thiefBossLegion.Length];
                for (int i = 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(thiefBossLegion[i]);
                }
                sertObjListGridsY(thiefBossLegion);
                break;
            case 10://精灵战团
                m_objActionRank= new GameObject[spriteWarLegion.Length];
                for (int i= 0; i < m_objActionRank.Length; i++)
                {
                    m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
                    m_objActionRank[i].transform.parent = m_objListGrids.transform;
                    m_objActionRank[i].transform.localScale = Vector3.one;
                    m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_objActionRank[i].name = (i + 1).ToString("00000000");
                    m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(spriteWarLegion[i]);
                }
                sertObjListGridsY(spriteWarLegion);
                break;
        }
        // Lays out all new rows, then paints the tab for the new CurrentType red.
        m_objListGrids.Reposition();
        setDefaultBtnSprite();
    }

    /// <summary>
    /// 获取数据后刷新UI并展示数据
    /// </summary>
    private void OnGetActionRankData(Response res)
    {
        DebugLog.Log(res.ToJson());
        // On a network error or unsuccessful result, this leaves the view without touching any
        // stored data.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        UISystem.Instance.OnLoadOK(gameObject);

        # region Getting New Data

        // Hides all buttons and empties the category arrays first, so nothing from a previous
        // response is kept.
        setAllBtnSpriteBlue();

        // Each response key is copied element by element into its own array. These are the same
        // keys OnClickTop sends back as Type.
        if (res.Data.Contains("Legion"))
        {
            int len = res.Data["Legion"].Count;
            legionArr = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                legionArr[i] = res.Data["Legion"][i];
            }
        }

        if (res.Data.Contains("Arena"))
        {
            int len = res.Data["Arena"].Count;
            jjcArr = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                jjcArr[i] = res.Data["Arena"][i];
            }
        }
        if (res.Data.Contains("Map"))
        {
            int len = res.Data["Map"].Count;
            mapArr = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                mapArr[i] = res.Data["Map"][i];
            }
        }

        if (res.Data.Contains("Boss"))
        {
            int len = res.Data["Boss"].Count;
            bossArr = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                bossArr[i] = res.Data["Boss"][i];
            }
        }

        if (res.Data.Contains("Robbers"))
        {
            int len = res.Data["Robbers"].Count;
            thievesArr = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                thievesArr[i] = res.Data["Robbers"][i];
            }
        }

        if (res.Data.Contains("PersonLegion"))
        {
            int len = res.Data["PersonLegion"].Count;
            playerLegionArr = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                playerLegionArr[i] = res.Data["PersonLegion"][i];
            }
        }
        if (res.Data.Contains("WorldTree")) {
            int len = res.Data["WorldTree"].Count;
            worldTreeArr = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                worldTreeArr[i] = res.Data["WorldTree"][i];
            }
        }
        if (res.Data.Contains("LegionHydra"))
        {
            int len = res.Data["LegionHydra"].Count;
            thiefBossLegion = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                thiefBossLegion[i] = res.Data["LegionHydra"][i];
            }
        }
        if (res.Data.Contains("PersonHydra"))
        {
            int len = res.Data["PersonHydra"].Count;
            thiefBossPerson = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                thiefBossPerson[i] = res.Data["PersonHydra"][i];
            }
        }
        if (res.Data.Contains("LegionElementWar"))
        {
            int len = res.Data["LegionElementWar"].Count;
            spriteWarLegion = new JsonData[len];
            for (int i = 0; i < len; i++)
            {
                spriteWarLegion[i] = res.Data["LegionElementWar"][i];
            }
        }
        # endregion


        // The order of these checks fixes both the button order and the default list. For example,
        // if Arena is empty but PersonLegion and Boss have entries, PersonLegion is added first,
        // the count becomes 1 and its list is drawn, while Boss is only added as a second button.
        if (jjcArr.Length > 0)
        {
            showArr.Add(m_ActionRank_Btn_Jjc);
            // Arena has no count check: whenever it has entries, its list is drawn.
            showList(CON_Pvp_Arena);
        }

        if (playerLegionArr.Length > 0)
        {
            showArr.Add(m_ActionRank_Btn_PlayerLegion);
            if (showArr.Count == 1)
            {
                showList(CON_Contribution);
            }
        }
        if (bossArr.Length > 0)
        {
            showArr.Add(m_ActionRank_Btn_Boss);
            if (showArr.Count == 1)
            {
                showList(CON_Demon_Invasion);
            }
        }
        if (thievesArr.Length > 0)
        {
            showArr.Add(m_ActionRank_Btn_Thieves);
            if (showArr.Count == 1)
            {
                showList(CON_Thief_Ranking);
            }
        }
        if (legionArr.Length > 0)
        {
            showArr.Add(m_ActionRank_Btn_Legion);
            if (showArr.Count == 1)
            {
                showList(CON_Clan_Treasury);
            }
        }
        if (mapArr.Length > 0)
        {
            showArr.Add(m_ActionRank_Btn_Map);
            if (showArr.Count == 1)
            {
                showList(CON_Conquer);
            }
        }
        if (worldTreeArr.Length > 0) {
            showArr.Add(m_ActionRank_Btn_WorldTree);
            if (showArr.Count == 1)
            {
                showList(CON_WORLDTREE);
            }
        }
        // LegionHydra is checked before PersonHydra, so the team boss tab is placed before the
        // personal one, even though arrBtn holds them in the reverse order.
        if (thiefBossLegion.Length > 0) {
            showArr.Add(m_ActionRank_Btn_ThiefBossLegion);
            if (showArr.Count == 1)
            {
                showList(CON_THIEFBOSSLEGION);
            }
        }
        if (thiefBossPerson.Length > 0) {
            showArr.Add(m_ActionRank_Btn_ThiefBossPerson);
            if (showArr.Count == 1)
            {
                showList(CON_THIEFBOSSPERSON);
            }
        }
        // The key check matters because spriteWarLegion is not emptied with the other arrays and
        // may be unassigned.
        if (res.Data.Contains("LegionElementWar") && spriteWarLegion.Length > 0){
            showArr.Add(m_ActionRank_Btn_SpriteWarsLegion);
            if (showArr.Count == 1)
            {
                showList(CON_SPRITEWARLEGION);
            }
        }
        showBtnArr();
    }

    /// <summary>
    /// 展示显示的菜单按钮
    /// </summary>
    private void showBtnArr()
    {
        // Lays buttons out left to right from m_p: x = i*210 + m_p.x + 110 and y = m_p.y - 40.
        // Example: with m_p at the origin, the second button (i=1) sits at (320, -40).
        for (int i = 0, iMax = showArr.Count; i < iMax; i++)
        {
            UIButton btn = showArr[i];
            btn.gameObject.SetActive(true);
            btn.transform.localPosition = new Vector3(i * 210 + m_p.transform.localPosition.x + 110, m_p.transform.localPosition.y - 40, 0);
        }
        // Repaints the current tab red after the buttons are shown.
        setDefaultBtnSprite();
    }

    /// <summary>
    /// Each tab handler blues every tab and then rebuilds the list for its own code. showList then
    /// marks that tab red.
    /// </summary>
    public void OnBossClick()
    {
        AllBtnBlue();
        showList(CON_Demon_Invasion);
        
    }

    public void OnMapClick()
    {
        AllBtnBlue();
        showList(CON_Conquer);
        
    }

    public void OnLegionClick()
    {
        AllBtnBlue();
        showList(CON_Clan_Treasury);
    }

    public void OnPlayerLegionClick()
    {
        AllBtnBlue();
        showList(CON_Contribution);
    }

    public void OnPvpClick()
    {
        AllBtnBlue();
        showList(CON_Pvp_Arena);
    }

    public void OnThievesClick()
    {
        AllBtnBlue();
        showList(CON_Thief_Ranking);
    }
    public void OnWorldTree()
    {
        AllBtnBlue();
        showList(CON_WORLDTREE);
    }
    public void OnThiefBossPerson()
    {
        AllBtnBlue();
        showList(CON_THIEFBOSSPERSON);
    }
    public void OnThiefBossLegion()
    {
        AllBtnBlue();
        showList(CON_THIEFBOSSLEGION);
    }
    /// <summary>
    /// Same pattern as the other tab handlers, for type code 10.
    /// </summary>
    private void OnSpriteWarLegionClick()
    {
        AllBtnBlue();
        showList(CON_SPRITEWARLEGION);
    }

    /// <summary>
    /// Leaves the view through UISystem, as the failure paths do.
    /// </summary>
    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Sends the current category's key as the form field Type. The key comes from CurrentType,
    /// using the same strings the load response uses. A code outside 1–10 sends an empty string.
    /// </summary>
    void OnClickTop()
    {
        //排行榜排行请求
        WWWForm w = new WWWForm();
        string typeStr = string.Empty;
        switch (CurrentType)
        {
            case ActionRankView.CON_Demon_Invasion:      //boss
                typeStr = "Boss";
                break;
            case ActionRankView.CON_Thief_Ranking:       //盗贼？
                typeStr = "Robbers";
                break;
            case ActionRankView.CON_Pvp_Arena:           //竞技场
                typeStr = "Arena";
                break;
            case ActionRankView.CON_Clan_Treasury:       //宝藏？
                typeStr = "Legion";
                break;
            case ActionRankView.CON_Conquer:             //征服？
                typeStr = "Map";
                break;
            case ActionRankView.CON_Contribution:        //贡献
                typeStr = "PersonLegion";
                break;
            case ActionRankView.CON_WORLDTREE:           //世界树
                typeStr = "WorldTree";
                break;
            case ActionRankView.CON_THIEFBOSSLEGION:     //盗贼首领（战团）
                typeStr = "LegionHydra";
                break;
            case ActionRankView.CON_THIEFBOSSPERSON:     //盗贼首领（个人）
                typeStr = "PersonHydra";
                break;
            case ActionRankView.CON_SPRITEWARLEGION:     //精灵战团
                typeStr = "LegionElementWar";
                break;
        }
        w.AddField("Type", typeStr);
        HttpClient.Instance.Request(Url.ACTION_RANK_TOP, w,
            new HttpClient.OnResponse(OnGetActionRankTopData));
        UISystem.Instance.ShowLoading(gameObject);
    }

    /// <summary>
    /// Replaces the current rows with the entries returned for one category, without cloning a new
    /// list.
    /// </summary>
    void OnGetActionRankTopData(Response res)
    {
        DebugLog.Log(res.ToJson());
        // A failed request closes the view, just like a failed initial load.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        UISystem.Instance.OnLoadOK(gameObject);
        // Hides old rows at once, because Destroy only takes effect at the end of the frame.
        // Without hiding them, the old and new rows would both be visible for that frame.
        if (m_objActionRank != null)
        {
            for (int i = 0; i < m_objActionRank.Length; i++)
            {
                m_objActionRank[i].gameObject.SetActive(false);
                Destroy(m_objActionRank[i]);
            }
            m_objActionRank = null;
        }
        // res.Data is treated as an array, with one row per element, named and initialized the
        // same way showList does.
        m_objActionRank = new GameObject[res.Data.Count];
        for (int i = 0; i < m_objActionRank.Length; i++)
        {
            m_objActionRank[i] = (GameObject)Instantiate(m_objActionRankItemViewPrefab);
            m_objActionRank[i].transform.parent = m_objListGrids.gameObject.transform;
            m_objActionRank[i].transform.localScale = Vector3.one;
            m_objActionRank[i].transform.localPosition = new Vector3(0, 0, 0);
            m_objActionRank[i].name = (i + 1).ToString("00000000");
            m_objActionRank[i].gameObject.GetComponent<ActionRankItemView>().Init(res.Data[i]);
        }

        // Sets the grid's y directly to _listY instead of scrolling toward the player's entry.
        m_objListGrids.transform.localPosition = new Vector3(m_objListGrids.transform.localPosition.x, _listY, m_objListGrids.transform.localPosition.z);

        m_objListGrids.Reposition();

        // Resets the panel one tick later, after Reposition has placed the new rows.
        GameClient.Instance.NextTick(ListReset);
    }

    /// <summary>
    /// Resets the UIDraggablePanel on the grid's parent, which is the same panel that
    /// sertObjListGridsY scrolls.
    /// </summary>
    private void ListReset() { 
		m_objListGrids.transform.parent.GetComponent<UIDraggablePanel> ().ResetPosition ();
    }

    /// <summary>
    /// Rebuilds the current category from the stored arrays. This drops any rows from a top request
    /// and scrolls back to the player's entry through sertObjListGridsY.
    /// </summary>
    private void OnClickMyRank()
    {
        AllBtnBlue();
        showList(CurrentType);
    }
}
