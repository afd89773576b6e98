using LitJson;
using UnityEngine;

/// <summary>
/// Root of the world boss layer ("BossWar/BossWar"). It fetches the boss's state when it opens
/// and again when a battle result box opens over it (NetSGetBoss).
/// </summary>
public class BossWar : MonoBehaviour
{
    JsonData m_pobjBoss;

    void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        NetSGetBoss();
    }

    public void NetSGetBoss()
    {
        HttpClient.Instance.Request("boss.php?do=GetBoss", null, NetRGetBoss);
    }

    void NetRGetBoss(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            m_pobjBoss = ret.Data;
        }
    }
}
