/*
 * Shows a scrollable list of legion members fetched from the server, one row per member, and can
 * glide the clipped panel to the current user's row or back to the top. OnLoad captures the
 * panel's starting clip range and position, then requests the list. OnAckGetRank rebuilds the
 * rows, finds the user's index by nickname and precomputes the "mine" target with CalMyPostion.
 * OnClickMyRank and OnClickTop only set flags, which Update reads to animate the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class CountryWarZhanJi : MonoBehaviour {
	
	/// <summary>
	/// Pairs a row's index with its instantiated object so a refresh can destroy every old row.
	/// </summary>
	private class Item
	{
		public int m_n32Index;
		public GameObject m_pobjGameObject;
	};
	
	
	public UIGrid m_objGrids;
	public GameObject m_objCountryWarZJPfbScriptRecord;
	public UILabel m_timelab;
	
	CountryWarZJPfbScript m_objSelectRecord;
	UIDraggablePanel m_objDraggablePanel;
	UIPanel m_objPanel;
	JsonData m_JsData = null;
	float m_fOrignalY;
	float m_fLastY;
	string m_strSelectUdid = null;
	List<Item> m_objRecords = new List<Item>();
	
	Transform m_paneltransfrom;

	/// <summary>
	/// Panel clip range and position captured in OnLoad. They are the target of the top scroll and
	/// the base that CalMyPostion offsets from.
	/// </summary>
	Vector4 m_preclipping;
	Vector3 m_prepostion;
	
	Vector3 m_mypostion;
	Vector4 m_myclipping;
	
	/// <summary>
	/// Row index of the current user. It is not reset between responses, so it keeps its previous
	/// value (0 at first) when no nickname matches.
	/// </summary>
	int m_mid = 0;
	bool tunestarttop =false;
	bool tunestartmine=false ;
	
	void OnLoad(UISystem.LoadOperation op)
	{
		m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
		m_paneltransfrom = m_objPanel.transform;
		// Marks loading as pending; OnAckGetRank reports completion with OnLoadOK.
		op.bInLoading = true;
		m_preclipping = m_objPanel.clipRange;
		m_prepostion = m_objPanel.transform.localPosition;
		HttpClient.Instance.Request("legion.php?do=LegionActive", null, OnAckGetRank );
		
	}
	

	void OnAckGetRank(Response res)
	{


		// Completion is reported before the error check, so a failed request still ends loading
		// and then closes this layer.
		UISystem.Instance.OnLoadOK(this.gameObject);
		if (res.NetError || !res.Success)
		{
			UISystem.Instance.Backward(this.gameObject);
			return;
		}

		if (m_objRecords.Count != 0)
		{
			for (int i = 0; i < m_objRecords.Count; ++i)
			{
				Destroy(m_objRecords[i].m_pobjGameObject);
			}
			m_objRecords.Clear();
			// Destroy takes effect only at the end of the frame, so detaching removes the old rows
			// from the grid before Reposition.
			m_objGrids.gameObject.transform.DetachChildren();
		}

		m_strSelectUdid = null;
		
		m_JsData = res.Data["Members"];
		
		
		m_timelab.text = res.Data["legionstart"].ToString() + "-"+ res.Data["legionend"].ToString();
		for (int i = 0; i < m_JsData.Count; ++i)
		{
			GameObject newItem = Instantiate(m_objCountryWarZJPfbScriptRecord) as GameObject;
			newItem.transform.parent = m_objGrids.transform;
			newItem.transform.localPosition = new Vector3 ( 0,0,0);
			newItem.transform.localScale = Vector3.one;
			// Zero-padded names (000, 001, ...) keep alphabetical order equal to index order for
			// up to 1000 rows.
			newItem.name = i.ToString ("000");
			newItem.GetComponent<CountryWarZJPfbScript >().Init ( m_JsData[i], this.gameObject ,"RankInterface");
			Item objItem = new Item();
			objItem.m_n32Index = i;
			objItem.m_pobjGameObject = newItem;
			m_objRecords.Add(objItem);
			
			// With duplicate nicknames the last match wins.
			if(m_JsData[i]["NickName"].ToString() == UserData.Instance.Info.NickName){
				
				m_mid = i;
			}
			
			
		}
		
		// Four or fewer rows need no scrolling, so dragging is turned off; CalMyPostion also keeps
		// the start position for this case.
		if(m_JsData.Count<=4){
			(m_objPanel.GetComponent<UIDraggablePanel>()).enabled = false;
		}
		
		CalMyPostion(m_mid,m_JsData.Count,(int)m_objGrids.cellHeight);
		
		m_objGrids.Reposition();
		
	}
	
	/// <summary>
	/// Each frame moves the panel 10% of the way to its target and snaps once within 1 unit. The
	/// "mine" and "top" scrolls never run together: each button stops the other's scroll.
	/// </summary>
	void Update(){
		// S and A step the target row by one and recompute against a fixed count of 12, not the
		// loaded row count.
		if(Input.GetKeyDown(KeyCode.S))
		{
			m_mid++;
			Debug.LogError("mid= "+m_mid);
			CalMyPostion(m_mid,12,(int)m_objGrids.cellHeight);
		}
		else if(Input.GetKeyDown(KeyCode.A))
		{
			m_mid--;
			Debug.LogError("mid= "+m_mid);
			CalMyPostion(m_mid,12,(int)m_objGrids.cellHeight);
		}
		
		if(tunestartmine)
		{
			if(!tunestarttop)
			{
				m_objPanel.clipRange = Vector4.Lerp(m_objPanel.clipRange,m_myclipping,0.1f);
				m_objPanel.transform.localPosition = Vector3.Lerp(m_paneltransfrom.localPosition,m_mypostion,0.1f);
				
				// The Vector3 position converts to a Vector4 with w = 0, so this is the ordinary
				// 3D distance.
				if(Vector4.Distance(m_paneltransfrom.localPosition,m_mypostion) <= 1f)
				{
					m_objPanel.clipRange = m_myclipping;
					m_paneltransfrom.localPosition = m_mypostion;
					tunestartmine=false;
					
				}
			}
		}
		
		if(!tunestartmine)
		{
			if(tunestarttop)
			{
				m_objPanel.clipRange = Vector4.Lerp(m_objPanel.clipRange,m_preclipping,0.1f);
				m_objPanel.transform.localPosition = Vector3.Lerp(m_paneltransfrom.localPosition,m_prepostion,0.1f);
				
				if(Vector4.Distance(m_paneltransfrom.localPosition,m_prepostion) <= 1f)
				{
					m_objPanel.clipRange = m_preclipping;
					m_paneltransfrom.localPosition = m_prepostion;
					tunestarttop = false;
					
				}
			}
		}		
		
	}
	
	/// <summary>
	/// Sets the scroll target so row id sits at the top, clamped so the last four rows stay filled.
	/// Because all-(id+1) &gt;= 3 means id &lt;= all-4, the offset is dur * min(id, all-4). With
	/// all = 10 and dur = 100, id 2 gives 200 and id 8 gives 600. Clip y drops by the same amount
	/// that panel y rises, so the visible window slides down the list.
	/// </summary>
	public void CalMyPostion(int id,int all,int dur){
		
		
		if(all<=4)
		{
			
			m_myclipping = m_preclipping;
			m_mypostion = m_prepostion;
		}
		else
		{
			if(all-(id+1)>=3)
			{
				m_myclipping = m_preclipping - new Vector4(0,dur*id,0,0);
				m_mypostion = m_prepostion +  new Vector3(0,dur*id,0);
			}
			else
			{
				m_myclipping = m_preclipping - new Vector4(0,dur*(all-4),0,0);
				m_mypostion = m_prepostion +  new Vector3(0,dur*(all-4),0);
			}	
		}
		
		
	}
	
	void OnClickBack()
	{
		UISystem.Instance.Backward(this.gameObject);
	}

	void OnClickMyRank(){
		
		tunestarttop = false;
		tunestartmine=true;
	}
	
	void OnClickTop()
	{
		tunestartmine = false;
		tunestarttop = true;
		
	}
}
