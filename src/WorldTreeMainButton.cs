using UnityEngine;

public class WorldTreeMainButton : MonoBehaviour
{
	void OnClick()
	{
		# if UNITY_EDITOR
		Debug.Log("WorldTreeMainButton.OnClick");
		#endif
		
		SendMessageUpwards("OnClickWorldTree");
	}
}
