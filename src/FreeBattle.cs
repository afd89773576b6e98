/*
 * Runs the arena opponent list. OnLoad and OnClickRefresh request competitors, and
 * OnAckGetCompetitor ends loading, destroys any earlier rows and instantiates one FreeBattleTarget
 * per competitor, selecting the first. SelectRecord keeps a single highlighted row. OnClickFight
 * starts a battle against the selected row's Uid, and OnBattleResult refreshes the list and shows
 * a chip award when the result carries one.
 */
using UnityEngine;
using LitJson;

public class FreeBattle : MonoBehaviour
{
	//
	// Editor
	//
	public UIGrid				m_objGrids;
	public GameObject			m_objFreeBattleTargetRecord;
	
	//
	// Data
	//
	private FreeBattleTarget	m_objSelectRecord;
	private GameObject[]		m_objFreeRecords;
	private UIDraggablePanel	m_objDraggablePanel;
	
	void OnLoad(UISystem.LoadOperation op)
	{
		m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		// The layer stays in its loading state until OnAckGetCompetitor calls OnLoadOK.
		op.bInLoading = true;

		HttpClient.Instance.Request("arena.php?do=GetCompetitors", null, OnAckGetCompetitor);
	}

	void OnAckGetCompetitor(Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);

		if(res.NetError || !res.Success) 
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}

		// A refresh replaces the whole list. Unity's Destroy takes effect at the end of the frame,
		// so the old rows are also detached now to keep them out of this frame's Reposition.
		if (null != m_objFreeRecords) {
			for (int i = 0; i < m_objFreeRecords.Length; ++i) {
				Object.Destroy(m_objFreeRecords[i]);
			}

			m_objGrids.gameObject.transform.DetachChildren();

			m_objFreeRecords = null;
		}

		// With no competitors the method returns with an empty grid, skipping layout and the guide
		// event.
		if(0 == res.Data["Competitors"].Count)
		{
			return;
		}

		m_objFreeRecords = new GameObject[res.Data["Competitors"].Count];

		for(int i = 0; i < res.Data["Competitors"].Count; ++i)
		{
			m_objFreeRecords[i] =  Object.Instantiate(m_objFreeBattleTargetRecord) as GameObject;
			m_objFreeRecords[i].transform.parent = m_objGrids.transform;
			m_objFreeRecords[i].transform.localPosition = new Vector3(0f,0f,0f);
			m_objFreeRecords[i].transform.localScale = Vector3.one;
			m_objFreeRecords[i].name = i.ToString("000");
			m_objFreeRecords[i].GetComponent<FreeBattleTarget>().Init(res.Data["Competitors"][i], this);	

			// Clicking the first row in code highlights it and makes it the selection, so Fight
			// has a target after any non-empty load.
			if(0 == i)
			{
				m_objFreeRecords[i].GetComponent<FreeBattleTarget>().OnClickRecord();
			}
		}

		m_objGrids.Reposition();

		int time = int.Parse(res.Data["Countdown"].ToString());


		// ListRefresh runs through GameClient.NextTick rather than immediately.
		GameClient.Instance.NextTick(ListRefresh);

		Singleton<GuideSystem>.Instance.OnEvent (GuideCondition.EnterRankBattleInterface);//引导步骤触发
	}

	public void SelectRecord(FreeBattleTarget obj)
	{
		// Reselecting the current row is ignored, so it is not cancelled.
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

	void ListRefresh()
	{
		m_objDraggablePanel.ResetPosition();
		m_objGrids.Reposition();
	}

	void OnClickFight()
	{
		// Fight does nothing until a row is selected.
		if(null == m_objSelectRecord)
		{
			return;
		}

		UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer){
			BattleGround bgScript = layer.GetComponent<BattleGround>();
			bgScript.StartFreeBattle(OnBattleResult, m_objSelectRecord.GetUid(),true);
		});
	}

	void OnBattleResult(bool bWin, JsonData result)
	{
		// A null result skips the refresh. Any other result, even an empty one, refreshes the list
		// before awards are checked.
		if(null == result) return;

		// refresh
		OnClickRefresh();

		if (result.Count == 0) return;

		if(result.Contains("Award"))
		{
			DebugLog.Log(result.ToJson());

			// A chip award is queued as "Chip_" plus its value and shown right away.
			if(result["Award"].Contains("Chip"))
			{
				BonusShow.AddBonus("Chip_" + result["Award"]["Chip"].ToString());
				BonusShow.Show((MessageBox.MessageBoxCallback)null);
			}
		}
	}

	void OnClickRefresh()
	{
		HttpClient.Instance.Request("arena.php?do=GetCompetitors", null, OnAckGetCompetitor);
		UISystem.Instance.ShowLoading(gameObject);
	}

	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}

	void OnBuyFreeBattleTime(Response res)
	{
		if(res.Success)
		{
			// The Cash value in the response is subtracted from the local balance only on success.
			UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
		}
	}
}
