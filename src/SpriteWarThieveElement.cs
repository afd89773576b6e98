/*
 * One thief entry in the list: SetData keeps the thief's JSON, loads its head icon and shows
 * current and max HP. A click on a thief with HP left stores it in SpriteWarModel and opens the
 * detail layer.
 */
using UnityEngine;

public class SpriteWarThieveElement : MonoBehaviour {

	public UILabel m_Battle;
	
	public UITexture m_Icon;
	
	private LitJson.JsonData d1;
	
	public int id;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void SetData( LitJson.JsonData d )
	{
		d1 = d;

		ResourceSystem.Load(Common.GetCardHeadPath(d["icon"].ToString ()), delegate(UnityEngine.Object asset) { m_Icon.mainTexture = asset as Texture; });
		
		m_Battle.text = d["currHp"].ToString()+"/"+d["maxHp"].ToString();
	}
	
	void OnClick()
	{
		// A thief with 0 HP cannot be selected.
		if( int.Parse(d1["currHp"].ToString()) == 0 )
		{
			return ;
		}
		SpriteWarModel.Instance.CurrentId = id;
		SpriteWarModel.Instance.CurrentData = d1;

		UISystem.Instance.CreateLayer("SpriteWar/SpriteWarThieve");
	}
}
