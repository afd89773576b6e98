using UnityEngine;

/// <summary>
/// Flags of the hub's seven-day login badge.
/// </summary>
public class UserInfoNotice : MonoBehaviour
{
    // The badge's effect is on; MainInterface clears it when the seven-day layer is opened.
    public static bool m_bIsEffect;
    // The badge shows its texture once the effect is off.
    public static bool m_bIsTexture;
}
