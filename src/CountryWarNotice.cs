/*
 * A click relays OnClickCountryWar upward, and RequireReceiver logs an error if nothing handles
 * it.
 */
using UnityEngine;

public class CountryWarNotice : MonoBehaviour {
	
	void OnClick ()
	{
		SendMessageUpwards ("OnClickCountryWar", SendMessageOptions.RequireReceiver);
	}
}
