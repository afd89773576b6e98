using UnityEngine;

/// <summary>
/// The layer "ThieveWar/ThieveWar" that announces a thief found while exploring: who it is, its HP
/// and the time left before it flees.
/// </summary>
public class ThieveWar : MonoBehaviour
{
    public UILabel m_labelName;
    public UILabel m_labelHP;
    public TimeCountdown m_labelFleeTime;

    public void SetThief(Thief thief, int countdown)
    {
        m_labelName.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(thief.Type == 1 ? "mysticThief" : "eliteThief") + " LEVEL." + thief.TypeID;
        m_labelHP.text = thief.HP + "/" + thief.HPMax;
        m_labelFleeTime.setTime(countdown);
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
