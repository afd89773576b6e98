using UnityEngine;

/// <summary>
/// The update step (layer "Update/UpdateUI") between game login and the main hub: refreshes the
/// catalogues the hub and its screens read, records the patch version and opens the hub, unless it
/// is already open (a newer version seen by GameClient.MessageFilter opens this layer again).
/// </summary>
public class UpdateUI : MonoBehaviour
{
    private const string m_cstrMainInterface = "MainInterface/MainInterface";

    private int m_n32Pending;

    void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        m_n32Pending = 4;
        Singleton<CardDataBase>.Instance.Refresh(OnRefreshed);
        Singleton<RuneDataBase>.Instance.Refresh(OnRefreshed);
        Singleton<SkillDataBase>.Instance.Refresh(OnRefreshed);
        Singleton<MapDataBase>.Instance.Refresh(OnRefreshed);
    }

    void OnRefreshed(Response ret)
    {
        if (--m_n32Pending > 0)
        {
            return;
        }
        GameClient.Instance.UppdatePatchVersion();
        if (GameObject.Find("UI Root (2D)/Camera/MainInterface") == null)
        {
            UISystem.Instance.CreateLayer(m_cstrMainInterface);
        }
        UISystem.Instance.Backward(gameObject);
    }
}
