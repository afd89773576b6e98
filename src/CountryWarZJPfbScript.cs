/*
 * Fills one member row from a JSON record. It sets the name, loss, win and level labels, shows a
 * badge only when Duty is 1, and loads an avatar texture through a callback. Init must run before
 * GetNickName, and every frame Update resizes the row's box collider to follow the background
 * sprite's scale.
 */
using UnityEngine;
using LitJson;

public class CountryWarZJPfbScript : MonoBehaviour {
	

	public UISprite m_objBackground;
	public UILabel m_labelName;
	public UILabel m_labelLost;
	public UILabel m_labelWin;
	public UILabel m_labellevel;
	public UISprite m_juntuangzhanglog;
	public UITexture m_objHeaderTex;
	public BoxCollider m_objBigCollider;
	/// <summary>
	/// Kept so GetNickName can read the record after Init.
	/// </summary>
	JsonData m_JsData;
	string m_strSource;
	GameObject m_objInterface;
	
	public string GetNickName()
	{
		return m_JsData["NickName"].ToString ();
	}
	public void Init(JsonData data, GameObject Interface,string source)
	{
		m_JsData = data;
		m_strSource = source;
		m_objInterface = Interface;
		m_labelName.text = data["NickName"].ToString ();
		m_labelLost.text = data["Lose"].ToString ();
		m_labelWin.text = data["Win"].ToString ();
		m_labellevel.text = data["Level"].ToString();
		if((int)data["Duty"]==1)
		{
			m_juntuangzhanglog.gameObject.SetActive(true);
		}
		else
		{
			m_juntuangzhanglog.gameObject.SetActive(false);
		}
		// The texture is assigned whenever the load finishes; a result that is not a Texture
		// leaves mainTexture null.
		ResourceSystem.Load( Common.GetCardHeadPath( data["Avatar"].ToString (), data["Sex"].ToString () ),
		                           delegate ( Object texture )
		                           {
			m_objHeaderTex.mainTexture = texture as Texture;
		}
		);
		// Only sprites from the ui_text atlas are snapped to native pixel size; the rest keep
		// their set size.
		UISprite[] SpriteList = gameObject.transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite sp in SpriteList){
				if(sp.atlas.name != "ui_text"){
						continue;	
				}
				sp.MakePixelPerfect();
		}
	}
	void Update()
	{
		// Width tracks the background's x scale and height adds 20 to its y scale, with the center
		// at half width and y = 10. For example, scale (300, 80) gives size (300, 100) at center
		// (150, 10).
		m_objBigCollider.size =  new Vector3( m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z );
		m_objBigCollider.center = new Vector3( m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z );
	}
}
