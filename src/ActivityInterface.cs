using LitJson;
using UnityEngine;

/// <summary>
/// The activities layer. The hub hands it the activity.php?do=ActivityInfo data it already has
/// (Init); opened from the hub's button it only gets Enter and asks for the data itself.
/// </summary>
public class ActivityInterface : MonoBehaviour
{
    private JsonData m_jsActivities;
    private System.DateTime m_ServerTime;
    private int m_n32Tab;

    public void Init(JsonData activities, System.DateTime serverTime)
    {
        m_jsActivities = activities;
        m_ServerTime = serverTime;
    }

    // Opens the given tab.
    public void Enter(int tab)
    {
        m_n32Tab = tab;
        if (m_jsActivities == null)
        {
            UISystem.Instance.ShowLoading(gameObject);
            HttpClient.Instance.Request("activity.php?do=ActivityInfo", null, OnGetActivity);
        }
    }

    void OnGetActivity(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            Init(ret.Data, ret.IsServerTime ? ret.ServerTime : System.DateTime.Now);
        }
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
