/*
 * Holds a UIWidget in Target; its Start, Update and ReSize methods have empty bodies.
 */
using UnityEngine;
using LitJson;

public class BoxColliderAutoSize : MonoBehaviour
{
	public UIWidget Target;

	void Start(){
	}

	void Update(){
	}

	private void ReSize(){
	}
	
}
