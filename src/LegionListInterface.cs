using UnityEngine;

/// <summary>
/// The legion list tab. Its join buttons are offered again once the player has left a legion.
/// </summary>
public class LegionListInterface : MonoBehaviour
{
    public GameObject m_objApplyButtons;

    public void ActiveButton()
    {
        m_objApplyButtons.SetActive(true);
    }
}
