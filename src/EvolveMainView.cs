using UnityEngine;

/// <summary>
/// Root of the layer "Evolve/EvolveMainView", whose screen is not in src: only what its skill
/// items (EvolveMainSKillItemView) call. A press on an item lets the skill list recentre, and the
/// item centred reports its skill id.
/// </summary>
public class EvolveMainView : MonoBehaviour
{
    private bool m_bSelfReset;
    private int m_n32SkillId;

    public void EnableSelfReset()
    {
        m_bSelfReset = true;
    }

    void OnEvolveClickElement(int id)
    {
        m_n32SkillId = id;
        m_bSelfReset = false;
    }
}
