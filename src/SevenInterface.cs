using UnityEngine;

/// <summary>
/// The seven-day login award layer.
/// </summary>
public class SevenInterface : MonoBehaviour
{
    // An award is waiting to be claimed (MainInterface sets it from shop.php?do=GetWelfare).
    public static bool m_isEffect;

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
