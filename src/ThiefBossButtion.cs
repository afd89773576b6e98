/*
 * Forwards its click up the hierarchy to OnClickTheifBoss, requiring a receiver.
 */
using UnityEngine;

public class ThiefBossButtion : MonoBehaviour {

    void OnClick()
    {
        SendMessageUpwards("OnClickTheifBoss", SendMessageOptions.RequireReceiver);
    }
}
