/*
 * Forwards this object's click as OnClickThieveWar to handlers on itself and its ancestors.
 */
using UnityEngine;

public class ThieveNoticeBtnMsg : MonoBehaviour
{
    void OnClick()
    {
        SendMessageUpwards("OnClickThieveWar", SendMessageOptions.RequireReceiver);
    }
}
