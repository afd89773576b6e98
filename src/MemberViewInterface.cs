/*
 * Holds the member list, uid and name that Init stores, and opens a kick or lead-change panel as
 * its child. That panel gets this object to call UpdateList, which refreshes the list, and is
 * destroyed along with it.
 */
using UnityEngine;

/// <summary>
/// One member's panel: expel the member or hand them the lead, through MemberKickChangeInterface (which closes
/// with it).
/// </summary>
public class MemberViewInterface : MonoBehaviour
{
    public UILabel m_labelName;
    public GameObject m_objKickChangePrefab;

    LegionMemberInterface m_pobjList;
    string m_strUid;

    public void Init(LegionMemberInterface list, string uid, string name)
    {
        m_pobjList = list;
        m_strUid = uid;
        m_labelName.text = name;
    }

    void OnClickKick()
    {
        Open("Kick");
    }

    void OnClickChange()
    {
        Open("Change");
    }

    void Open(string type)
    {
        GameObject panel = Instantiate(m_objKickChangePrefab) as GameObject;
        panel.transform.parent = transform;
        // The name comes back from the label, so Init must run before either button is tapped.
        panel.GetComponent<MemberKickChangeInterface>().Init(this, m_strUid, m_labelName.text, type);
    }

    public void UpdateList()
    {
        m_pobjList.UpdateList();
    }

    public void OnClickReturn()
    {
        Destroy(gameObject);
    }
}
