/*
 * Displays one arena opponent row for FreeBattle. Init fills the name, level, win rate, battle
 * count, rank, avatar and chip marker from one competitor entry, and keeps the owning list.
 * OnClickRecord highlights the row and reports it to FreeBattle.SelectRecord, which cancels the
 * previous row. GetUid gives FreeBattle the opponent to fight.
 */
using UnityEngine;
using LitJson;

public class FreeBattleTarget : MonoBehaviour 
{
	public UISprite			m_objBackground;
	public UILabel			m_labelName;
	public UILabel			m_labelLevel;
	public UILabel			m_labelRate;
	public UILabel			m_labelCnt;
	public UILabel			m_labelRank;
	public UITexture		m_objHeaderTex;
	public UISprite			m_objChip;
	public BoxCollider		m_objBigCollider;
	public BoxCollider		m_objSmallCollider;
	
	//
	// data
	//
	private JsonData		m_JsData;
	private FreeBattle		m_objInterfaceScript;

	public void Init(JsonData data, FreeBattle script)
	{
		m_JsData = data;
		m_objInterfaceScript = script;

		m_labelName.text = data["NickName"].ToString();
		m_labelLevel.text = "Level." + data["Level"].ToString();

		// Count is wins plus losses; when both are zero the rate shows "--" instead of dividing.
		int cnt = int.Parse(data["Win"].ToString()) + int.Parse(data["Lose"].ToString());
		if(0 == int.Parse(data["Win"].ToString()) && 0 == int.Parse(data["Lose"].ToString()))
		{
			m_labelRate.text = "--";
		}
		else
		{
			// Integer division truncates; e.g. 2 wins out of 3 gives 200/3 = 66%.
			m_labelRate.text = (int.Parse(data["Win"].ToString())*100/cnt).ToString() + "%";
		}
		m_labelCnt.text = cnt.ToString();
		m_labelRank.text = data["Rank"].ToString();
		
		ResourceSystem.Load(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate(Object texture){
			m_objHeaderTex.mainTexture = texture as Texture;
		});

		// The explicit cast needs a boolean JSON value, and a false value hides the chip marker.
		if(!(bool)data["Chip"])
		{
			m_objChip.gameObject.SetActive(false);
		}
		
		// 自动替换字体
		UISprite[] sprites = gameObject.transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite sprite in sprites)
		{
			// Only sprites from the "ui_text" atlas are snapped to pixel-perfect size.
			if(sprite.atlas.name != "ui_text")
			{
				continue;
			}
			
			sprite.MakePixelPerfect();
		}
	}
	
	//
	// Update is called once per frame
	//
	
	void OnApplicationPause(bool pause)
	{
		DebugLog.Log("OnApplicationPause = " + pause);
		
		if(pause)
		{
			return;
		}
	}
	
	void Update()
	{
		// The big collider follows the background's scale, with width from scale x and height from
		// scale y plus 20. Both boxes are centered at half their width, so each spans from the
		// row's origin.
		m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x,m_objBackground.transform.localScale.y + 20f,m_objBigCollider.size.z);
		m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x/2,10f,m_objBigCollider.center.z);
		m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x/2,m_objSmallCollider.center.y,m_objSmallCollider.center.z);
	}
	
	/// <summary>
	/// FreeBattle calls this when another row is selected, restoring the unselected background.
	/// </summary>
	public void Cancel()
	{
		m_objBackground.spriteName = "bar1";
	}

	public string GetUid()
	{
		return m_JsData["Uid"].ToString ();
	}
	
	public void OnClickRecord()
	{
		m_objBackground.spriteName = "bar";
		m_objInterfaceScript.SelectRecord(this);
	}
}
