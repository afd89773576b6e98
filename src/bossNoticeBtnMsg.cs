/*
 * Forwards this object's click as OnClickBossWar to handlers on itself and its ancestors.
 */
using UnityEngine;

public class bossNoticeBtnMsg : MonoBehaviour 
{
	void OnClick()
	{
		SendMessageUpwards("OnClickBossWar",SendMessageOptions.RequireReceiver );
	}
}
