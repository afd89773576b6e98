/*
 * Empty MonoBehaviour: attaching it to an object adds no behaviour.
 */
using UnityEngine;

public class Bottom_Button : MonoBehaviour {
}
