using UnityEngine;

/// <summary>
/// A countdown shown in a label; the store's goods write their free-pull time into it.
/// </summary>
public class TimeCountdown : MonoBehaviour
{
    public UILabel m_labelTimeTxt;
}
