/*
 * Drives one cell of the avatar picker grid: Init stores the settings menu and the parent picker,
 * then loads a head texture. m_strID marks whether the cell is selectable: the default cell and
 * Active set an ID, while ActiveEx clears it. A click on a cell with an ID tells the settings menu
 * to select it and the picker to preview it.
 */
using System;
using UnityEngine;
using LitJson;

public class HeaderPrefab : MonoBehaviour
{
	private GameObject m_objMenuSetInterface;
	public UITexture m_uitexCardTex;
	public UISprite m_uitexCardTexSprite;
	private HeadersInterface ctrl;
	private string m_strID = string.Empty;
    
	public void Init (GameObject obj,CardInfo cardInfo,HeadersInterface parents){

        ctrl = parents;
		m_objMenuSetInterface = obj;

        // A null card stands for the default avatar: its ID is "0" and its texture path also
        // depends on the user's sex.
        if (cardInfo == null) {
            m_strID = "0";
            ResourceSystem.Load(Common.GetCardHeadPath("0",UserData.Instance.Info.Sex.ToString()), delegate(UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            if (m_uitexCardTexSprite != null) {
                m_uitexCardTexSprite.gameObject.SetActive(false);
            }
            m_uitexCardTex.gameObject.SetActive(true);
        } else {
            ActiveEx(cardInfo);
        }
    }

    void OnApplicationPause(bool pause)
    {
		DebugLog.Log ("OnApplicationPause = " + pause);
		if (pause) {
			return;
		}
    }

	/// <summary>
	/// Unlocks the cell: it becomes clickable and the overlay sprite is hidden.
	/// </summary>
	public void Active(CardInfo info)
	{
		m_strID = info.CardId;
		ResourceSystem.Load(Common.GetCardHeadPath(info.CardId), delegate(UnityEngine.Object asset)
		                    {
			m_uitexCardTex.mainTexture = asset as Texture;
		});
		m_uitexCardTex.gameObject.SetActive (true);
		m_uitexCardTexSprite.gameObject.SetActive (false);
	}
	/// <summary>
	/// Shows the card locked: texture and overlay sprite are visible, and the empty ID makes clicks
	/// do nothing.
	/// </summary>
	public void ActiveEx(CardInfo info)
	{
		m_strID = string.Empty;
		ResourceSystem.Load(Common.GetCardHeadPath(info.CardId), delegate(UnityEngine.Object asset)
		                    {
			m_uitexCardTex.mainTexture = asset as Texture;
		});
		m_uitexCardTex.gameObject.SetActive (true);
		m_uitexCardTexSprite.gameObject.SetActive (true);
	}


	private void OnClickHeader(){
		if (m_strID == string.Empty) {
			return;
		}
		// m_objMenuSetInterface must carry a Menu_SetInterface; Select also stores the ID in
		// UserData.
		Menu_SetInterface m_Menu_SetInterface = m_objMenuSetInterface.GetComponent<Menu_SetInterface> ();
		m_Menu_SetInterface.Select (m_strID);
		ctrl.ChangeView (m_strID);
	}
}
