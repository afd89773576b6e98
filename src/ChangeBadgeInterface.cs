/*
 * Builds a grid of 50 selectable emblem icons, sends the chosen emblem's index to the server on
 * save, and on success sets the parent legion view's emblem sprite and returns to it. Init must
 * run first: it preselects the first cell and stores the parent and tab-control objects that the
 * save and reply handlers use. Each cell's BadgePrefab gets this object, its 1-based index and the
 * tag "flag", and reports clicks back through ChangeBadge.
 */
using UnityEngine;

public class ChangeBadgeInterface : MonoBehaviour
{
	public GameObject m_objGrids;
	public GameObject m_objBadgePrefab;
	GameObject m_objMyLegionInterface;
	GameObject m_objTabControl;
	GameObject m_objSelect;

	public void Init(GameObject parent, GameObject control)
	{
		// One cell per emblem index from 1 to 50.
		for( int i = 0; i < 50; ++i )
		{
			GameObject obj = Instantiate( m_objBadgePrefab ) as GameObject;
			// Cell 0 starts selected, so m_objSelect is never null after Init.
			if( 0 == i )
			{
				m_objSelect = obj;
				m_objSelect.GetComponent<BadgePrefab>().selectfram.SetActive(true);
			}

			// Pads names to four digits: i = 8 gives "badge0009", and i = 9 gives "badge0010".
			if((i + 1).ToString().Length == 2)
			{
				obj.name = "badge00" + (i + 1).ToString();
			}
			else if((i + 1).ToString().Length == 1)
			{
				obj.name = "badge000" + (i + 1).ToString();
			}
			obj.transform.parent = m_objGrids.transform;
			// Six columns 100 units apart from x = -250, rows falling 100 from y = 150; i = 7 is
			// column 1, row 1, at (-150, 50, 0).
			obj.transform.localPosition = new Vector3( -250 + 100 * (i % 6), 150 - 100 * ( i / 6 ), 0 );
			obj.transform.localScale = Vector3.one;

			BadgePrefab badge = obj.GetComponent<BadgePrefab>();
			UISprite pic = badge.m_objPic.GetComponent<UISprite>();
			pic.spriteName = "flag_" + (i + 1).ToString();

			BadgePrefab left = obj.GetComponent<BadgePrefab>();
			left.Init( this.gameObject, i + 1, "flag" );
		}
		m_objMyLegionInterface = parent;
		m_objTabControl = control;
	}

	public void ChangeBadge( GameObject obj )
	{
		// Hides the previous selection's frame before switching.
		m_objSelect.GetComponent<BadgePrefab>().selectfram.SetActive(false);
		m_objSelect = obj;
	}

	void OnClickSave()
	{
		if( !m_objSelect )
		{
			return;
		}
		BadgePrefab script = m_objSelect.GetComponent<BadgePrefab>();
		WWWForm form = new WWWForm();
		form.AddField( "Emblem", script.GetIndex().ToString() );
		HttpClient.Instance.Request( "legion.php?do=Emblem", form, OnAckEmblem );
		// Cleared in OnAckEmblem by OnLoadOK on the same object.
		UISystem.Instance.ShowLoading( m_objTabControl );
	}

	void OnAckEmblem( Response res )
	{
		UISystem.Instance.OnLoadOK( m_objTabControl);
		if( res.NetError || !res.Success )
		{
			return;
		}
		MyLegionInterface my = m_objMyLegionInterface.GetComponent<MyLegionInterface>();
		BadgePrefab script = m_objSelect.GetComponent<BadgePrefab>();

		UISystem.Instance.CreateMessageBox( "CommonWindows/Alpha_MsgBox", delegate( GameObject layer )
		{
			Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
			box.Init( "LegionBadgeModifiedSuccess", "dialog_sclose" );
		} );
		// Uses the same "flag_" plus index naming as the grid, so the parent shows the sprite the
		// player picked.
		m_objMyLegionInterface.GetComponent<MyLegionInterface>().m_objBadge.GetComponent<UISprite>().spriteName = "flag_" + m_objSelect.GetComponent<BadgePrefab>().GetIndex();
		OnClickBack();
	}

	void OnClickBack()
	{
		m_objMyLegionInterface.SetActive(true);
		Destroy( gameObject );
	}
}
