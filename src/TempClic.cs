/*
 * Deselects the UIStoreElement on every child when a cell click arrives, whichever element was
 * passed.
 */
using UnityEngine;

public class TempClic : MonoBehaviour {

	public void OnCeilClick(UIStoreElement eee) {
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).GetComponent<UIStoreElement>().SetSelect(false);
        }
	}
}
