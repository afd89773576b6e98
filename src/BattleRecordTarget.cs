/*
 * Shows one battle record row in the list built by BattleRecords. Init fills the labels, avatar,
 * win marker and rank-change arrow from one JSON record, and keeps both the record and the owning
 * list. Clicking the row highlights its background and registers it through
 * BattleRecords.SelectRecord, which calls Cancel on the previously selected row. Clicking play
 * selects the row first, then opens the battle layer and replays the record from its Url field.
 * Update resizes the colliders every frame to follow the background's scale.
 */
using UnityEngine;
using LitJson;

public class BattleRecordTarget : MonoBehaviour 
{
	// 
	// Editor
	//
	public UISprite		m_objBackground;
	public UILabel		m_labelTime;
	public UILabel		m_labelName;
	public UILabel		m_labelLevel;
	public UITexture	m_objHeaderTex;
	public BoxCollider	m_objBigCollider;
	public BoxCollider	m_objSmallCollider;
	public UISprite		m_objBattleResult;
	public UISprite		m_objChange;
	public UILabel		m_labelChange;
	
	//
	// data
	//
	private JsonData		m_JsData;
	/// <summary>
	/// Owning list, set in Init and used by OnClickRecord to report the selection, so Init must run
	/// before any click reaches this row.
	/// </summary>
	private BattleRecords	m_objInterfaceScript;

	public void Init(JsonData data, BattleRecords script)
	{
		m_JsData = data;
		m_objInterfaceScript = script;

		m_labelTime.text = Common.GetTime(data["Time"].ToString()).ToString();
		m_labelName.text = data["NickName"].ToString();
		m_labelLevel.text = "LV." + data["Level"].ToString();

		// The avatar loads asynchronously, so the header texture stays as in the prefab until the
		// callback fires.
		ResourceSystem.Load(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate(Object texture){
			m_objHeaderTex.mainTexture = texture as Texture;
		});

		// Only the exact text "1" sets the win sprite; any other value leaves the prefab's sprite
		// unchanged.
		if("1" == data["IsWin"].ToString())
		{
			m_objBattleResult.spriteName = "win";
		}

		// The sign of Rank picks the arrow sprite and an NGUI color tag for the label. For
		// example, -3 selects the down arrow, and the label shows its tag followed by "-3".
		if(int.Parse(data["Rank"].ToString()) < 0)
		{
			m_objChange.spriteName = "icon_arrow_down";
			m_labelChange.text = "[0077ff]"+data["Rank"].ToString();
		}
		else if(0 == int.Parse(data["Rank"].ToString()))
		{
			m_objChange.spriteName = "icon_arrow_horiz";
			m_labelChange.text = "[ffff00]"+data["Rank"].ToString();
		}
		else if(int.Parse(data["Rank"].ToString()) > 0)
		{
			m_objChange.spriteName = "icon_arrow_up";
			m_labelChange.text = "[ff0000]"+data["Rank"].ToString();
		}

		// 自动替换字体
		UISprite[] sprites = gameObject.transform.GetComponentsInChildren<UISprite>();
		// Only sprites from the atlas named "ui_text" are snapped to their pixel-perfect size; all
		// others are skipped.
		foreach(UISprite sprite in sprites)
		{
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
		// Width equals the background's x scale and height is its y scale plus 20. Center x is
		// half the width, so the box spans from the row's origin; e.g. a scale of 400x80 gives
		// size 400x100 centered at (200,10).
		m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x,m_objBackground.transform.localScale.y + 20f,m_objBigCollider.size.z);
		m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x/2,10f,m_objBigCollider.center.z);
		m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x/2,m_objSmallCollider.center.y,m_objSmallCollider.center.z);
	}

	/// <summary>
	/// BattleRecords calls this when another row becomes selected, to restore the unselected
	/// background.
	/// </summary>
	public void Cancel()
	{
		m_objBackground.spriteName = "bar11";
	}
	
	void OnClickPlay()
	{
		// Selecting first makes this row highlighted and tracked before the battle layer opens.
		OnClickRecord();

		UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer){
			BattleGround bgScript = layer.GetComponent<BattleGround>();
			bgScript.StartStageRecord(m_JsData["Url"].ToString(), OnBattleResult);
		});
	}
	
	void OnBattleResult(bool bWin, JsonData result)
	{
	}

	void OnClickRecord()
	{
		m_objBackground.spriteName = "background2";
		m_objInterfaceScript.SelectRecord(this);
	}
}
