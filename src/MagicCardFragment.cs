/*
 * Shows a row of card fragments, greyed when the user owns none, and a tip on how to get the one
 * clicked. OnLoad first greys every card with index 0, hides the tip and asks the server for the
 * user's chips. NetRGetUserChip rebuilds m_MagicDatas in card order and restores the original
 * shader on each card with at least one fragment. A click on a MagicCard sends its index upward to
 * OnSetTipText, which reads the matching m_MagicDatas entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicCard: MonoBehaviour 
{
	private UITexture m_Tex;
	private int m_n32Index;
	
	protected Shader m_pobjShaderOrigin;

	/// <summary>
	/// The starting shader is cached here so SetMagicCard can put it back after the grayed shader
	/// has been swapped in.
	/// </summary>
	void Awake()
	{
		m_Tex = GetComponentInChildren<UITexture>();
		m_pobjShaderOrigin = m_Tex.shader;
	}
	
	public void SetMagicCard(int id,bool bHave)
	{
		m_n32Index = id;
		if (!bHave)
		{
			// The grayed shader is set inside the load callback, so the texture changes only when
			// that load completes.
			ResourceSystem.Load("Shaders/Unlit - ColorGrayed", delegate(UnityEngine.Object asset) { m_Tex.shader = asset as Shader; });
		}
		else
		{
			m_Tex.shader = m_pobjShaderOrigin;
		}
	}
	
	void OnClick()
	{

		SendMessageUpwards ("OnSetTipText", m_n32Index);
	}
};

public class MagicCardFragment : MonoBehaviour {

	public MagicCard[] m_MagicCards;

	public StringIDLabel m_tipText;

	public List<MagicCardData> m_MagicDatas = new List<MagicCardData>();

	private void OnLoad (UISystem.LoadOperation op){

		// The layer stays in loading until NetRGetUserChip calls OnLoadOK.
		op.bInLoading = true;
		for (int i = 0; i < m_MagicCards.Length; ++i) {
			m_MagicCards[i].SetMagicCard(0,false);			
		}
		m_tipText.gameObject.SetActive(false);

		NetSGetUserChip ();
	}


	
	void OnGUIRetrun()
	{
		UISystem.Instance.Backward( gameObject );
	}

	void NetSGetUserChip()
	{
		HttpClient.Instance.Request("chip.php?do=GetUserChip", null, NetRGetUserChip );
	}

	void NetRGetUserChip( Response ret )
	{
		// On a network error or a failed response the load is finished and the layer closed.
		if (ret.NetError || !ret.Success)
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}

		if (ret.Success) {
			m_MagicDatas.Clear();
			Debug.Log(ret.Data.ToJson());
			for(int i = 0; i < m_MagicCards.Length; i++)
			{
				MagicCardData data = new MagicCardData();
				data.index = i;
				// Card i reads server entry (i+1).ToString(), so card 0 uses "1"; the list is
				// filled in card order, so m_MagicDatas[i] belongs to card i.
				data.type = int.Parse(ret.Data[(i+1).ToString ()]["type"].ToString());
				data.num = int.Parse(ret.Data[(i+1).ToString ()]["num"].ToString());
				m_MagicDatas.Add(data);
				m_MagicCards[i].SetMagicCard(i,data.num >= 1);
			}
		}
		UISystem.Instance.OnLoadOK(gameObject);
	}

	void OnSetTipText(int index)
	{
		// Indexes outside the list are ignored, e.g. a click before the response arrives, while
		// the list is still empty.
		if (index < 0 || index >= m_MagicDatas.Count) {
						return;
				}

		m_tipText.gameObject.SetActive (true);
		MagicCardData tempData = m_MagicDatas [index];
		// The tip text ID comes from the fragment type, e.g. type 3 gives "getFragmentWay3".
		string str = "getFragmentWay" + tempData.type; 
		m_tipText.stringID = str;
		string[] tipParam = new string[2];
		// The card number is shown 1-based, so index 0 is shown as 1.
		tipParam [0] = (index + 1).ToString ();
		if (tempData.num > 0) {
						tipParam [1] = Singleton<LanguageSystem>.Instance.IDTable.GetUIString ("gotFragment");
				} else {
						tipParam [1] = Singleton<LanguageSystem>.Instance.IDTable.GetUIString ("ungotFragment");
				}
		m_tipText.Format (tipParam);
	}


	public class MagicCardData
	{

		public int index;

		public int type;

		public int num;
	}
}
