/*
 * Shows one rune slot of a card group as locked, empty or holding a rune. The slot displays the
 * rune's texture and star count and opens a details popup when clicked. setLock resets the slot,
 * and setRuneID unlocks it and looks the rune up through the user's card-group data.
 */
using UnityEngine;

public class UIRuneGroupElement : MonoBehaviour 
{
    public GameObject m_objLock;
    public GameObject m_objUnLock;
    public StarNumManager m_StarNumManager;
    public UITexture m_uitexRuneTex;
    	public UILabel m_labelNextLevel;

    /// <summary>
    /// Null whenever the slot is locked or empty; OnClick does nothing while it is empty.
    /// </summary>
    private string m_n32ID;
    private bool m_bEquipRune = false;
    /// <summary>
    /// Stays -1 until set from outside.
    /// </summary>
    private int m_n32Pos = -1;

    private bool m_bIsLock = true;
    /// <summary>
    /// Starts with the locked visuals, matching m_bIsLock's initial true.
    /// </summary>
    void Awake()
    {
        m_objLock.SetActive(true);
        m_objUnLock.SetActive(false);
    }

    /// <summary>
    /// The texture, stars and level label are hidden and the ID is cleared in both states, so the
    /// slot always ends up empty.
    /// </summary>
    public void setLock(bool bLock)
    {
        m_bIsLock = bLock;
        if (m_objLock != null)
        {
            m_objLock.SetActive(m_bIsLock);
        }
        if (m_objUnLock != null)
        {
            m_objUnLock.SetActive(!m_bIsLock);
        }
        if (m_uitexRuneTex != null)
        {
            m_uitexRuneTex.gameObject.SetActive(false);
        }
        if (m_StarNumManager != null)
        {
            m_StarNumManager.gameObject.SetActive(false);
        }
    	if (m_labelNextLevel != null)
    	{
    		m_labelNextLevel.gameObject.SetActive(false);
    	}
        m_bEquipRune = false;
        m_n32ID = null;
    }

    	// 设置符文的显示下一个等级
    	public void SetNextLevel(int level)
    	{
    		m_labelNextLevel.gameObject.SetActive(true);
    
    		m_labelNextLevel.text = "Lv." + level.ToString();
    	}
    /*
     * 设置符文的显示
     */ 
    public void setRuneID(string id)
    {
        // 显示符文，显示解锁
        if (m_bIsLock)
        {
            // The first rune shown on a locked slot unlocks it.
            setLock(false);
        }
        
        //判断符文id是否有效
        if (string.IsNullOrEmpty(id))
        {            
            // 无符文显示
            m_uitexRuneTex.gameObject.SetActive(false);
            m_StarNumManager.gameObject.SetActive(false);
            m_bEquipRune = false;
            m_n32ID = null;
            return;
        }
        m_bEquipRune = true;
        m_n32ID = id;
        // The user rune is looked up in the card-group data, not in the rune list. When the lookup
        // fails, the slot is reset by calling this method again with null.
        UserRuneInfo userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(m_n32ID.ToString());
        if (userRuneInfo == null)
        {
            DebugLog.LogError("userruneInfo == null---: " + m_n32ID.ToString());
            setRuneID(null);
            return;
        }
        // A missing rune leaves the slot shown as empty once the error is logged.
        RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(userRuneInfo.RuneId);

        // The texture is assigned when the load callback runs, while the texture object is
        // activated straight away.
        ResourceSystem.Load(Common.GetRuneImgPath(runeInfo.RuneId), delegate(Object asset)
        {
            m_uitexRuneTex.mainTexture = asset as Texture;
        });
        m_uitexRuneTex.gameObject.SetActive(true);
        m_StarNumManager.gameObject.SetActive(true);
        m_StarNumManager.setStarNum(runeInfo.Star);

    }

    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
        if (pause) return;
    }

    void OnClick()
    {
        if (!string.IsNullOrEmpty(m_n32ID))
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.ClickRune);
            // Button index 0 of the details popup sends OnGUIShowRunesSet up the hierarchy.
            TiptopCardDetails.CreateRuneID(m_n32ID, "round_peizhifuwen", "round_queding", ((id, btnid) =>
                                                                           {
                                                                               if (btnid == 0)
                                                                               {
                                                                                    SendMessageUpwards("OnGUIShowRunesSet");
                                                                               }
                                                                           }));
        }

        
    }
    public string RuneID
    {
        get {return m_n32ID;}
    }

    public int Pos
    {
        get { return m_n32Pos; }
        set { m_n32Pos = value; }
    }
    //外界判断符文是否装备
    public bool IsEquipRune 
    {
        get { return m_bEquipRune; }
    }

    public bool IsLock
    {
        get { return m_bIsLock; }
    }

}
