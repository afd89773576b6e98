/*
 * Asks the server for the legion's members, rebuilds the grid with one row per member and opens a
 * member panel for a tapped row. Each row is named by its index in the kept Members array, which
 * is how a tap finds its member again.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// The members tab: one row per member of legion.php?do=GetMembers (Members: [{Uid, NickName}]); a tapped row
/// opens the member's panel.
/// </summary>
public class LegionMemberInterface : MonoBehaviour
{
    public UIGrid m_objGrids;
    public GameObject m_objMemberPrefab;
    public GameObject m_objMemberViewPrefab;

    JsonData m_pobjMembers;

    void Start()
    {
        UpdateList();
    }

    public void UpdateList()
    {
        HttpClient.Instance.Request("legion.php?do=GetMembers", null, OnAckMembers);
        UISystem.Instance.ShowLoading(gameObject);
    }

    void OnAckMembers(Response res)
    {
        // The loading mark goes away on every reply; a failed reply leaves the old rows in place.
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            return;
        }
        for (int i = 0; i < m_objGrids.transform.childCount; ++i)
        {
            // Destroy takes effect only at the end of the frame, so the old rows are also detached
            // to keep Reposition below to the new rows alone.
            Destroy(m_objGrids.transform.GetChild(i).gameObject);
        }
        m_objGrids.transform.DetachChildren();
        m_pobjMembers = res.Data["Members"];
        for (int i = 0; i < m_pobjMembers.Count; ++i)
        {
            GameObject row = NGUITools.AddChild(m_objGrids.gameObject, m_objMemberPrefab);
            // Row 7 becomes "007", which OnClickMember parses back to 7.
            row.name = i.ToString("000");
            row.GetComponent<UILabel>().text = m_pobjMembers[i]["NickName"].ToString();
        }
        m_objGrids.Reposition();
    }

    void OnClickMember(GameObject row)
    {
        JsonData member = m_pobjMembers[int.Parse(row.name)];
        GameObject view = Instantiate(m_objMemberViewPrefab) as GameObject;
        view.transform.parent = transform;
        view.GetComponent<MemberViewInterface>().Init(this, member["Uid"].ToString(), member["NickName"].ToString());
    }

    // The members' country-war record.
    void OnClickWarRecord()
    {
        UISystem.Instance.CreateLayer("CountryWar/CountryWarZhanJi");
    }

    public void OnClickBack()
    {
        Destroy(gameObject);
    }
}
