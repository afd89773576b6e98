/*
 * Builds the battle record list screen. OnLoad keeps the layer in its loading state and requests
 * the rank records. OnAckGetRecords then ends loading, and either backs out on error or
 * instantiates one BattleRecordTarget per record under the grid. SelectRecord keeps one selected
 * row, cancelling the previous one.
 */
using UnityEngine;

public class BattleRecords : MonoBehaviour
{
	//
	// Data
	//
	private UIDraggablePanel	m_objDraagablePanel;
	
	//
	// Editor
	//
	public GameObject	m_objRecordPrefab;
	public UIGrid		m_objGrids;

	private BattleRecordTarget	m_objSelectRecord;
	private BattleRecordTarget[] m_objRecords;

	void OnLoad(UISystem.LoadOperation op)
	{
		// The draggable panel is looked up on the grid's parent, so the grid must sit directly
		// under that panel.
		m_objDraagablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		// The layer stays in its loading state until OnAckGetRecords calls OnLoadOK.
		op.bInLoading = true;
		
		HttpClient.Instance.Request("record.php?do=GetRankRecord", null, OnAckGetRecords);
	}
	
	void OnAckGetRecords(Response res)
	{
		// Loading is ended before the result is checked, so a failed request also leaves the
		// loading state before backing out.
		UISystem.Instance.OnLoadOK(gameObject);
		
		if(res.NetError || !res.Success) 
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}
		
		m_objRecords = new BattleRecordTarget[res.Data["RankRecord"].Count];

		for(int i = 0; i < res.Data["RankRecord"].Count; ++i)
		{
			m_objRecords[i] = (Object.Instantiate(m_objRecordPrefab) as GameObject).GetComponent<BattleRecordTarget>();
			m_objRecords[i].gameObject.transform.parent = m_objGrids.transform;
			m_objRecords[i].gameObject.transform.localPosition = new Vector3(0f,0f,0f);
			m_objRecords[i].gameObject.transform.localScale = Vector3.one;
			// Rows are named by zero-padded index; e.g. index 7 becomes "007".
			m_objRecords[i].gameObject.name = i.ToString("000");
			m_objRecords[i].Init(res.Data["RankRecord"][i], this);	
		}
		
		m_objGrids.Reposition();

		RefreshList();
	}
	
	public void SelectRecord(BattleRecordTarget obj)
	{
		// Reselecting the current row does nothing, so it is not cancelled and left unhighlighted.
		if(obj == m_objSelectRecord)
		{
			return;
		}
		
		if(null != m_objSelectRecord)
		{
			m_objSelectRecord.Cancel();
		}
		
		m_objSelectRecord = obj;
	}
	
	void RefreshList()
	{
		m_objDraagablePanel.ResetPosition();
		m_objDraagablePanel.ResetPosition();
	}

	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
}
