/*
 * Lets the legion switch to another of the four forces. Init asks the server for the switch price,
 * filling the label when the reply comes, and reads the current force from cached legion data. It
 * then lays out one icon for each other force, tagged "group". Nothing is preselected, so
 * ChangeBadge guards against a null selection. On a successful save it sets the parent's frame
 * sprite from the chosen index, requests fresh legion data and returns to the parent view.
 */
using UnityEngine;

public class ChangeGroupInterface : MonoBehaviour
{
	public GameObject m_objGrids;
	public GameObject m_objBadgePrefab;
	public bool isset;
	GameObject m_objMyLegionInterface;
	GameObject m_objTabControl;
	GameObject m_objSelect;
	public UILabel pricesp;
	public void Init(GameObject parent, GameObject control)
	{
		//修改阵营所需人民币
		HttpClient.Instance.Request("legion.php?do=GetSetting", null, res =>
		{
			// Runs asynchronously, so the label keeps its old text until this reply arrives.
			UISystem.Instance.OnLoadOK(gameObject);
			if (res.NetError || !res.Success)
				return;
			// The cost comes from the "change_country_cash" field of the settings reply.
			pricesp.text = res.Data["change_country_cash"].ToString();
		});
		UserData.Instance.RequestLegion();
		// Force is compared as a string with "1" to "4", so a value outside that set leaves all
		// four icons shown.
		string mygroup = UserData.Instance.Legions.m_pobjData["MyLegion"]["Force"].ToString();
		// x moves only when an icon is created, so the skipped force leaves no gap: with Force
		// "2", forces 1, 3 and 4 sit at -140, 0 and 140.
		int x = -140;
		for (int i = 1; i <= 4; ++i)
		{
			if (mygroup == i.ToString())
			{
				continue;
			}
			GameObject obj = Instantiate(m_objBadgePrefab) as GameObject;
			obj.transform.parent = m_objGrids.transform;
			obj.transform.localPosition = new Vector3(x, 0, -1);
			obj.transform.localScale = new Vector3(1.3f, 1.3f, 0);
			x += 140;
			BadgePrefab badge = obj.GetComponent<BadgePrefab>();
			UISprite pic = badge.m_objPic.GetComponent<UISprite>();
			string spritename = string.Empty;
			// Maps force numbers 1 to 4 to their icon sprite names.
			switch (i)
			{
				case 1:
					spritename = "bingyuan";
					break;
				case 2:
					spritename = "senlin";
					break;
				case 3:
					spritename = "zhaoze";
					break;
				case 4:
					spritename = "huoshan";
					break;
			}
			pic.spriteName = spritename;
			BadgePrefab left = obj.GetComponent<BadgePrefab>();
			left.Init(this.gameObject, i, "group");
		}
		m_objMyLegionInterface = parent;
		m_objTabControl = control;
	}

	public void ChangeBadge(GameObject obj)
	{
		// Needed because, unlike the badge grid, no icon is selected at the start.
		if (m_objSelect != null)
		{
			m_objSelect.GetComponent<BadgePrefab>().selectfram.SetActive(false);
		}
		m_objSelect = obj;
	}

	void OnClickSave()
	{
		if (!m_objSelect)
		{
			return;
		}
		BadgePrefab script = m_objSelect.GetComponent<BadgePrefab>();

		WWWForm form = new WWWForm();
		form.AddField("Force", script.GetIndex().ToString());
		HttpClient.Instance.Request("legion.php?do=ChangeForce", form, OnAckEmblem);
	}

	void OnAckEmblem(Response res)
	{
		UISystem.Instance.OnLoadOK(m_objTabControl);
		if (res.NetError || !res.Success)
		{
			return;
		}
		MyLegionInterface my = m_objMyLegionInterface.GetComponent<MyLegionInterface>();
		BadgePrefab script = m_objSelect.GetComponent<BadgePrefab>();
		UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
		{
			Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
			box.Init("LegionBadgeModified", "dialog_sclose");
		});
		// Index 3, for example, gives "legion_frame03".
		m_objMyLegionInterface.GetComponent<MyLegionInterface>().m_objBadgeFrame.GetComponent<UISprite>().spriteName = "legion_frame0" + m_objSelect.GetComponent<BadgePrefab>().GetIndex();
		// Refreshes the cached legion data that the next Init reads Force from.
		UserData.Instance.RequestLegion();
		OnClickBack();
	}

	void OnClickBack()
	{
		m_objMyLegionInterface.SetActive(true);
		Destroy(gameObject);
	}
}
