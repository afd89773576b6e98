/*
 * Broadcasts "ShowChangeLegionNameView" through UISystem to open the rename view.
 */
using UnityEngine;

public class LegionChangeNameBtnView : MonoBehaviour {
	void OnShowChangeLegionNameView()
	{
		UISystem.Instance.BroadcastMessage("ShowChangeLegionNameView");
	}
}
