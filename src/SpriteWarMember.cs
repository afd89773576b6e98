/*
 * Shows two rankings of event members, one by play count and one by damage, fetched together in
 * one request. Two tab handlers switch between them. Each switch destroys the previous rows,
 * instantiates one prefab row per entry under a grid, and works out where the panel should scroll
 * to bring the player's own row into view. Update then eases the panel's clip range and position
 * toward either that spot or the saved top spot, depending on whether OnClickMyRank or OnClickTop
 * set its flag.
 */
using UnityEngine;
using System.Collections.Generic;
public class SpriteWarMember : MonoBehaviour {
    public UIGrid m_objGrids;
    public GameObject m_objItem;
    private Transform m_paneltransfrom;
    /// <summary>
    /// Clip range and local position captured on load, before any scrolling; they serve as the top
    /// of the list.
    /// </summary>
    private Vector4 m_preclipping;
    private Vector3 m_prepostion;
    private Vector3 m_mypostion;
    private Vector4 m_myclipping;
    bool showBattleTimes = true;
    /// <summary>
    /// Row index of the player's own entry; it keeps its last value when no row matches the
    /// nickname.
    /// </summary>
    private int m_mid;
    /// <summary>
    /// The click handlers set at most one of the two easing flags at a time.
    /// </summary>
    bool tunestarttop = false;
    bool tunestartmine = false;
    CountryWarZJPfbScript m_objSelectRecord;
    UIDraggablePanel m_objDraggablePanel;
    UIPanel m_objPanel;

    LitJson.JsonData m_JsRankTimesData;
    LitJson.JsonData m_JsRankHurtData;
    float m_fOrignalY;
    float m_fLastY;
    string m_strSelectUdid;
    List<Item> m_objRecords = new List<Item>();
    void OnLoad(UISystem.LoadOperation op)
    {
        
        // The grid's parent is expected to carry the UIDraggablePanel and UIPanel used for
        // scrolling.
        m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
        m_paneltransfrom = m_objPanel.transform;
        op.bInLoading = true;
        m_preclipping = m_objPanel.clipRange;
        m_prepostion = m_objPanel.transform.localPosition;
        WWWForm form = new WWWForm();
        form.AddField("isNew", 1);
        HttpClient.Instance.Request(Url.SPRITEWAR_MEMBER, form, OnAckGetRank);
    }
    void OnAckGetRank(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        // Any failure closes the screen instead of showing a partial list.
        if (res.NetError || !res.Success )
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        
        if (m_objRecords.Count > 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
            {
                GameObject.Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            m_objGrids.gameObject.transform.DetachChildren();
        }
        m_strSelectUdid = null;

        // Both rankings are kept so the tabs can switch without another request.
        m_JsRankTimesData = res.Data["ranks"];
        m_JsRankHurtData = res.Data["hurtHpRanks"];
        ShowItemView();
    }
    void ShowItemView()
    {
        if (m_objRecords.Count > 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
            {
                GameObject.Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            m_objGrids.gameObject.transform.DetachChildren();
        }
        m_strSelectUdid = null;

        LitJson.JsonData data;
        if(showBattleTimes)
            data = m_JsRankTimesData;
        else
            data = m_JsRankHurtData;

        for (int i = 0; i < data.Count; ++i)
        {
            GameObject obj = Instantiate(m_objItem) as GameObject;
            //管理预制对象
            obj.transform.parent = m_objGrids.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Zero-padded names such as 007 sort as strings in the same order as their indices.
            obj.name = i.ToString("000");
            obj.GetComponent<SpriteWarMemberItem>().Init(data[i], showBattleTimes);

            Item item = new Item();
            item.m_n32Index = i;
            item.m_pobjGameObject = obj;
            m_objRecords.Add(item);

            // The own row is found by nickname; if several rows match, the last one wins.
            if (data[i]["name"].ToString() == UserData.Instance.Info.NickName)
            {
                m_mid = i;
            }
        }
        // With four or fewer rows the list fits without dragging, matching the four-row limit in
        // CalMyPostion.
        if (data.Count <= 4)
        {
            m_objPanel.GetComponent<UIDraggablePanel>().enabled = false;
        }
        else
        {
            m_objPanel.GetComponent<UIDraggablePanel>().enabled = true;
        }
        // The target position is stored now so a later OnClickMyRank can scroll to it.
        CalMyPostion(m_mid,data.Count,(int)m_objGrids.cellHeight);


        m_objGrids.Reposition();
    }

    void OnClickBattleTimes()
    {
        // Already on this tab, so the list is not rebuilt.
        if (showBattleTimes) return;
        showBattleTimes = true;
        ShowItemView();
    }
    void OnClickBattleHurt()
    {
        if (!showBattleTimes) return;
        showBattleTimes = false;
        ShowItemView();
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.S))
        {
            m_mid++;
            Debug.LogError("mid= " + m_mid);
            CalMyPostion(m_mid,12,(int)m_objGrids.cellHeight);
        }
        else if(Input.GetKeyDown(KeyCode.A))
        {
            m_mid--;
            Debug.LogError("mid= " + m_mid);
            CalMyPostion(m_mid,12,(int)m_objGrids.cellHeight);
        }
        if(tunestartmine && !tunestarttop)
        {
            
            // Moves a tenth of the remaining distance each frame, so the motion slows as it nears
            // the target; within one unit it snaps into place and stops.
            m_objPanel.clipRange = Vector4.Lerp(m_objPanel.clipRange,m_myclipping,0.1f);
            m_objPanel.transform.localPosition = Vector3.Lerp(m_paneltransfrom.localPosition,m_mypostion,0.1f);
            if (Vector4.Distance(m_paneltransfrom.localPosition, m_mypostion) <= 1f)
            {
                m_objPanel.clipRange = m_myclipping;
                m_paneltransfrom.localPosition = m_mypostion;
                tunestartmine = false;
            }
        }
        if(!tunestartmine && tunestarttop)
        {
            
            m_objPanel.clipRange = Vector4.Lerp(m_objPanel.clipRange,m_preclipping,0.1f);
            m_objPanel.transform.localPosition = Vector3.Lerp(m_paneltransfrom.localPosition,m_prepostion,0.1f);
            if (Vector4.Distance(m_paneltransfrom.localPosition, m_prepostion) <= 1f)
            {
                m_objPanel.clipRange = m_preclipping;
                m_paneltransfrom.localPosition = m_prepostion;
                tunestarttop = false;
            }
        }
    }
    /// <summary>
    /// Works out the clip and position that bring row id to the top. With cellHeight 80, twelve
    /// rows and id 5, six rows lie below, so the offset is 400. With id 10 only one row lies below,
    /// so the offset is capped at 80 × (12 − 4) = 640, which shows the last four rows. The panel
    /// moves up by the offset while the clip centre moves down by the same amount.
    /// </summary>
    public void CalMyPostion(int id,int all, int dur)
    {
        if(all <= 4)
        {
            m_myclipping = m_preclipping;
            m_mypostion = m_prepostion;
        }else if (all - (id+1) >= 3)
        {
            m_myclipping = m_preclipping - new Vector4(0, dur * id, 0, 0);
            m_mypostion = m_prepostion + new Vector3(0, dur * id, 0);
        }else
        {
            m_myclipping = m_preclipping - new Vector4(0, dur * (all - 4), 0, 0);
            m_mypostion = m_prepostion + new Vector3(0, dur * (all - 4), 0);
        }
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
    void OnClickMyRank()
    {
        tunestarttop = false;
        tunestartmine = true;
    }
    void OnClickTop()
    {
        tunestartmine = false;
        tunestarttop = true;
    }
    /// <summary>
    /// One instantiated row and its index in the current ranking.
    /// </summary>
    class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }
}
