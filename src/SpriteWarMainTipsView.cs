/*
 * Shows a row of up to five reward entries, given as a JSON array, in one of two prebuilt layouts
 * chosen by count. SetData picks the layout: counts 1, 3 and 5 use the five-slot group, counts 2
 * and 4 use the four-slot group, and unused slots are hidden. Any other count leaves both groups
 * hidden. Each entry's numeric type decides how SetSignView draws it, and entries of type 4 or 8
 * are resolved to cards whose CardInfo is cached in card1 to card5. The click handlers read the
 * type again from d and open details for the cached card at the same index.
 */
using UnityEngine;
using System;
using LitJson;

public class SpriteWarMainTipsView : MonoBehaviour {

	/// <summary>
	/// Parent of the five-slot layout m_Go135, shown for counts 1, 3 and 5.
	/// </summary>
	public GameObject m_GameObject135;
	/// <summary>
	/// Parent of the four-slot layout m_Go24, shown for counts 2 and 4.
	/// </summary>
	public GameObject m_GameObject24;

	/// <summary>
	/// Slots are filled in order, and slot i receives entry i.
	/// </summary>
	public GameObject[] m_Go135;
	public GameObject[] m_Go24;

	/// <summary>
	/// Card looked up for the first entry when its type is 4 or 8, and read by OnTipsClickCard1.
	/// card2 to card5 follow the same pattern for later entries.
	/// </summary>
	private CardInfo card1;
	private CardInfo card2;
	private CardInfo card3;
	private CardInfo card4;
	private CardInfo card5;
	
	/// <summary>
	/// The array passed to SetData, kept so the click handlers can read each entry's type.
	/// </summary>
	private LitJson.JsonData d;

	private string[] CardId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Hides both layouts so that only the one SetData chooses ends up visible.
	/// </summary>
	private void DefaultView() {
		m_GameObject135.gameObject.SetActive (false);
		m_GameObject24.gameObject.SetActive (false);
	}

	public void SetData(LitJson.JsonData da)
	{
		DefaultView ();
		d = da;
		// Example: three entries fill m_Go135 slots 0 to 2 and hide slots 3 and 4, while four
		// entries fill all of m_Go24.
		switch (da.Count) {
		case 1:
			SetDataForArr135(d[0],null,null,null,null);
				m_GameObject135.gameObject.SetActive(true);
			break;
			
		case 2:
			SetDataForArr24(d[0],d[1],null,null);
			m_GameObject24.gameObject.SetActive(true);
			break;
		case 3:
			SetDataForArr135(d[0],d[1],d[2],null,null);
				m_GameObject135.gameObject.SetActive(true);
			break;
		case 4:
			SetDataForArr24(d[0],d[1],d[2],d[3]);
			m_GameObject24.gameObject.SetActive(true);
			break;
		case 5:
			SetDataForArr135(d[0],d[1],d[2],d[3],d[4]);
				m_GameObject135.gameObject.SetActive(true);
			break;
		}
	}


	
	/// <summary>
	/// The parameters are entries, not ids: a null entry hides its slot and a non-null one shows
	/// it. Types 4 and 8 carry a card id in value, which is looked up and cached; other types pass
	/// no card and 0 stars.
	/// </summary>
	private void SetDataForArr135(LitJson.JsonData id1,LitJson.JsonData id2,LitJson.JsonData id3,LitJson.JsonData id4,LitJson.JsonData id5){
		if (id1 != null) {
			m_Go135[0].gameObject.SetActive(true);
			if(int.Parse(id1["type"].ToString())==4 || int.Parse(id1["type"].ToString())==8){
				card1=Singleton<CardDataBase>.Instance.GetCardForID(id1["value"].ToString());
				SetSignView(card1.CardId,m_Go135[0],card1.Star,id1);
			}else{
				SetSignView(null,m_Go135[0],0,id1);
			}
			
		} else {
			m_Go135[0].gameObject.SetActive(false);
		}
		
		if (id2 != null) {
			m_Go135[1].gameObject.SetActive(true);
			if(int.Parse(id2["type"].ToString())==4 || int.Parse(id2["type"].ToString())==8){
				card2=Singleton<CardDataBase>.Instance.GetCardForID(id2["value"].ToString());
				SetSignView(card2.CardId,m_Go135[1],card2.Star,id2);
			}else{
				SetSignView(null,m_Go135[1],0,id2);
			}
		} else {
			m_Go135[1].gameObject.SetActive(false);
		}
		
		if (id3 != null) {
			m_Go135[2].gameObject.SetActive(true);
			if(int.Parse(id3["type"].ToString())==4 || int.Parse(id3["type"].ToString())==8){
				card3=Singleton<CardDataBase>.Instance.GetCardForID(id3["value"].ToString());
				SetSignView(card3.CardId,m_Go135[2],card3.Star,id3);
			}else{
				SetSignView(null,m_Go135[2],0,id3);
			}
		} else {
			m_Go135[2].gameObject.SetActive(false);
		}
		
		if (id4 != null) {
			m_Go135[3].gameObject.SetActive(true);
			if(int.Parse(id4["type"].ToString())==4 || int.Parse(id4["type"].ToString())==8){
				card4=Singleton<CardDataBase>.Instance.GetCardForID(id4["value"].ToString());
				SetSignView(card4.CardId,m_Go135[3],card4.Star,id4);
			}else{
				SetSignView(null,m_Go135[3],0,id4);
			}
		} else {
			m_Go135[3].gameObject.SetActive(false);
		}
		
		if (id5 != null) {
			m_Go135[4].gameObject.SetActive(true);
			if(int.Parse(id5["type"].ToString())==4 || int.Parse(id5["type"].ToString())==8){
				card5=Singleton<CardDataBase>.Instance.GetCardForID(id5["value"].ToString());
				SetSignView(card5.CardId,m_Go135[4],card5.Star,id5);
			}else{
				SetSignView(null,m_Go135[4],0,id5);
			}
		} else {
			m_Go135[4].gameObject.SetActive(false);
		}

	}
	
	/// <summary>
	/// Same as SetDataForArr135, but for the four-slot layout, filling card1 to card4.
	/// </summary>
	private void SetDataForArr24(LitJson.JsonData id1,LitJson.JsonData id2,LitJson.JsonData id3,LitJson.JsonData id4) {
		
		if (id1 != null) {
			m_Go24[0].gameObject.SetActive(true);
			if(int.Parse(id1["type"].ToString())==4 || int.Parse(id1["type"].ToString())==8){
				card1=Singleton<CardDataBase>.Instance.GetCardForID(id1["value"].ToString());
				SetSignView(card1.CardId,m_Go24[0],card1.Star,id1);
			}else{
				SetSignView(null,m_Go24[0],0,id1);
			}
		} else {
			m_Go24[0].gameObject.SetActive(false);
		}
		
		if (id2 != null) {
			m_Go24[1].gameObject.SetActive(true);
			if(int.Parse(id2["type"].ToString())==4 || int.Parse(id2["type"].ToString())==8){
				card2=Singleton<CardDataBase>.Instance.GetCardForID(id2["value"].ToString());
				SetSignView(card2.CardId,m_Go24[1],card2.Star,id2);
			}else{
				SetSignView(null,m_Go24[1],0,id2);
			}
		} else {
			m_Go24[1].gameObject.SetActive(false);
		}
		
		if (id3 != null) {
			m_Go24[2].gameObject.SetActive(true);
			if(int.Parse(id3["type"].ToString())==4 || int.Parse(id3["type"].ToString())==8){
				card3=Singleton<CardDataBase>.Instance.GetCardForID(id3["value"].ToString());
				SetSignView(card3.CardId,m_Go24[2],card3.Star,id3);
			}else{
				SetSignView(null,m_Go24[2],0,id3);
			}
		} else {
			m_Go24[2].gameObject.SetActive(false);
		}
		
		if (id4 != null) {
			m_Go24[3].gameObject.SetActive(true);
			if(int.Parse(id4["type"].ToString())==4 || int.Parse(id4["type"].ToString())==8){
				card4=Singleton<CardDataBase>.Instance.GetCardForID(id4["value"].ToString());
				SetSignView(card4.CardId,m_Go24[3],card4.Star,id4);
			}else{
				SetSignView(null,m_Go24[3],0,id4);
			}
		} else {
			m_Go24[3].gameObject.SetActive(false);
		}
		
	}

	/// <summary>
	/// Every optional part is hidden first, then the type chooses what to show. Types 1, 2 and 3
	/// show an icon with the label X plus value. Types 4 and 8 load the card head, show star
	/// children and set the label to X plus num. Any other type leaves everything hidden and the
	/// label unchanged.
	/// </summary>
	void SetSignView(string cardId,GameObject go,int star,LitJson.JsonData d)
	{
		int type=int.Parse(d["type"].ToString());
		
		UITexture m_Texture_Card = go.transform.FindChild ("Texture").GetComponent <UITexture>();
		Transform m_GameObject_Star = go.transform.FindChild ("starts").GetComponent <Transform>();
		UISprite m_pice = go.transform.FindChild ("pice").GetComponent <UISprite>();
		UILabel m_Lab_Num = go.transform.FindChild ("Label").GetComponent <UILabel>();
		UISprite m_Sprite_Type = go.transform.FindChild ("SpriteType").GetComponent <UISprite>();
		m_Texture_Card.gameObject.SetActive (false);
		m_GameObject_Star.gameObject.SetActive (false);
		m_pice.gameObject.SetActive (false);
		m_Sprite_Type.gameObject.SetActive (false);
		
		if(type==1)
		{
			m_Sprite_Type.gameObject.SetActive (true);
			m_Sprite_Type.spriteName="coin.jpg";
			m_Lab_Num.text="X"+d["value"].ToString();
		}
		else if(type==2){
			m_Sprite_Type.gameObject.SetActive (true);
			m_Sprite_Type.spriteName="icon_crash3";
			m_Lab_Num.text="X"+d["value"].ToString();
		}
		else if(type==3){
			m_Sprite_Type.gameObject.SetActive (true);
			m_Sprite_Type.spriteName="cash.jpg";
			m_Lab_Num.text="X"+d["value"].ToString();
		}
		else if(type==4){
			m_Texture_Card.gameObject.SetActive (true);
			m_GameObject_Star.gameObject.SetActive (true);
			ResourceSystem.Load(Common.GetCardHeadPath(cardId.ToString()), delegate(UnityEngine.Object texture) {
				m_Texture_Card.mainTexture=texture as Texture;
			});
			// The first star children of the starts node are shown and the rest hidden.
			for(int i=0;i<m_GameObject_Star.childCount;i++){
				m_GameObject_Star.GetChild(i).gameObject.SetActive(i<star);
			}
			// For card entries the count comes from num, because value holds the card id.
			m_Lab_Num.text="X"+d["num"].ToString();
		}
		else if(type==8){
			// Type 8 differs from type 4 only in also showing the pice sprite.
			m_pice.gameObject.SetActive (true);
			m_Texture_Card.gameObject.SetActive (true);
			m_GameObject_Star.gameObject.SetActive (true);
			ResourceSystem.Load(Common.GetCardHeadPath(cardId.ToString()), delegate(UnityEngine.Object texture) {
				m_Texture_Card.mainTexture=texture as Texture;
			});
			for(int i=0;i<m_GameObject_Star.childCount;i++){
				m_GameObject_Star.GetChild(i).gameObject.SetActive(i<star);
			}
			m_Lab_Num.text="X"+d["num"].ToString();
		}
	}
	/// <summary>
	/// For the first entry, type 4 opens CreateBaseCards and type 8 opens CreateBaseCardID with the
	/// cached card1; other types do nothing. OnTipsClickCard2 to OnTipsClickCard5 do the same for
	/// entries 1 to 4.
	/// </summary>
	void OnTipsClickCard1()
	{
		if(int.Parse(d[0]["type"].ToString())==4){
			TiptopCardDetails.CreateBaseCards(card1.CardId, null);
		}else if(int.Parse(d[0]["type"].ToString())==8){
			TiptopCardDetails.CreateBaseCardID(card1.CardId, null, null, null, false, true);
		}
	}

	void OnTipsClickCard2()
	{
		if(int.Parse(d[1]["type"].ToString())==4){
			TiptopCardDetails.CreateBaseCards(card2.CardId, null);
		}else if(int.Parse(d[1]["type"].ToString())==8){
			TiptopCardDetails.CreateBaseCardID(card2.CardId, null, null, null, false, true);
		}
	}

	void OnTipsClickCard3()
	{
		if(int.Parse(d[2]["type"].ToString())==4){
			TiptopCardDetails.CreateBaseCards(card3.CardId, null);
		}else if(int.Parse(d[2]["type"].ToString())==8){
			TiptopCardDetails.CreateBaseCardID(card3.CardId, null, null, null, false, true);
		}
	}

	void OnTipsClickCard4()
	{
		if(int.Parse(d[3]["type"].ToString())==4){
			TiptopCardDetails.CreateBaseCards(card4.CardId, null);
		}else if(int.Parse(d[3]["type"].ToString())==8){
			TiptopCardDetails.CreateBaseCardID(card4.CardId, null, null, null, false, true);
		}
	}

	/// <summary>
	/// Reads d[4], which exists only when SetData received five entries.
	/// </summary>
	void OnTipsClickCard5()
	{
		if(int.Parse(d[4]["type"].ToString())==4){
			TiptopCardDetails.CreateBaseCards(card5.CardId, null);
		}else if(int.Parse(d[4]["type"].ToString())==8){
			TiptopCardDetails.CreateBaseCardID(card5.CardId, null, null, null, false, true);
		}
	}
}
