/*
 * Clicking logs a message and opens the SpriteWar main view layer.
 */
using UnityEngine;

public class SpriteWarMainButtion : MonoBehaviour
{
    void OnClick()
    {
        DebugLog.Log("SpriteWarMainButtion");
        
        UISystem.Instance.CreateLayer("SpriteWar/SpriteWarMainView");
    }
}
