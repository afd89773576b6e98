/*
 * Label for one skill in a centered scrolling list. SetTxt records the row's index and numeric
 * skill ID, then sets the name and a color chosen by evolution rank. When an index message matches
 * this row and the row is the child centered by its parent's UICenterOnChild, it reports its ID
 * upward through OnEvolveClickElement. Pressing the row asks the select group to reset.
 */
using UnityEngine;

public class EvolveMainSKillItemView : MonoBehaviour {

	
	int m_n32ID ;
	
	public UILabel m_Label_Info;

	public EvolveMainView m_SelectGroup;
	public int ID{
		get {return m_n32ID ;}
	} 
	
	
	
	void Awake()
	{
		// Replaces any inspector-assigned label with the first UILabel on this object or its
		// children.
		m_Label_Info= this.gameObject.GetComponentInChildren<UILabel>();
	}
	
	public Color m_color1;
	public Color m_color2;
	public Color m_color3;
	public Color m_color4;
	public Color m_color5;
	int _idx;
	Vector3 p3 = new Vector3(0,0,0);
	void UpdateEvolveMainSKillItemView()
	{ 
		UICenterOnChild ce = transform.parent.GetComponent<UICenterOnChild>();
		if( ce  != null && ce.centeredObject == transform.gameObject ){
			SendMessageUpwards("OnEvolveClickElement",ID,SendMessageOptions.RequireReceiver);
		} 
	}
	
	void UpdateEvolveItemViewData(int id)
	{
		
		Debug.Log("eeeeeeeeeeeeeeeeeeeeeeeeeeeeee     "+id);
		// Only the row whose stored index matches goes on to the centering check.
		if( id == _idx ){
			UpdateEvolveMainSKillItemView();
		}
	}
	
	public void SetTxt(string id,int idx)
	{
		_idx = idx;
		SkillData data;
		this.gameObject.SetActive(true);
		data = Singleton<SkillDataBase>.Instance.GetSkillData( id );
		// int.Parse throws on a non-numeric id, and by this point the object has already been
		// activated.
		m_n32ID = int.Parse(id);
		
		// Ranks 0 and 1 share color1 and ranks of 5 or more use color5; a negative rank keeps the
		// previous color.
		if( data.EvoRank == 1 || data.EvoRank == 0 ){
			m_Label_Info.color = m_color1;
		}else if( data.EvoRank == 2 ){
			m_Label_Info.color = m_color2;
		}else if( data.EvoRank == 3 ){
			m_Label_Info.color = m_color3;
		}else if( data.EvoRank == 4 ){
			m_Label_Info.color = m_color4;
		}else if( data.EvoRank >= 5 ){
			m_Label_Info.color = m_color5;
		}
			m_Label_Info.text = data.Name;
	}
	
	void OnPress ( bool pressed )
	{
		if( pressed ){
			m_SelectGroup.EnableSelfReset();	
		} 
		
	}
}
