using UnityEngine;

/// <summary>
/// The tab bar of the legion screen (the object "LegionTab" on Society/SocietyNewMainInterface). Each tab shows
/// one panel under the screen, made from the panel's prefab, which is named as the panels find each other
/// ("legionListInterface(Clone)", "LegionMemberInterface(Clone)").
/// </summary>
public class LegionTabControl : MonoBehaviour
{
    public GameObject m_objLegionCreatButton;
    public GameObject m_objMyLegionButton;
    public GameObject m_objLegionMemberButton;
    public GameObject m_objApplyButton;
    public GameObject m_objTechButton;

    public GameObject CreatLegion;
    public GameObject legionListInterface;
    public GameObject MyLegionInterface;
    public GameObject LegionMemberInterface;

    GameObject m_objPanel;

    GameObject Open(GameObject prefab)
    {
        Destroy(m_objPanel);
        m_objPanel = Instantiate(prefab) as GameObject;
        m_objPanel.transform.parent = transform.parent;
        return m_objPanel;
    }

    // On opening, the player's legion is asked for again.
    void Start()
    {
        UserData.Instance.RequestLegion();
    }

    // The reply sets the tabs, unless a tab was tapped first.
    void OnGetUserLegion(Response ret)
    {
        if (m_objPanel == null)
        {
            ShowTabs(UserData.Instance.Legion.LegionID != 0);
        }
    }

    // A member sees the legion's tabs and opens on its panel, a player without one the create tab and the list.
    void ShowTabs(bool member)
    {
        m_objLegionCreatButton.SetActive(!member);
        m_objMyLegionButton.SetActive(member);
        m_objLegionMemberButton.SetActive(member);
        m_objApplyButton.SetActive(member);
        m_objTechButton.SetActive(member);
        if (member)
        {
            OnMyLegion();
        }
        else
        {
            OnList();
        }
    }

    void OnCreate()
    {
        Open(CreatLegion).GetComponent<CreatLegion>().Init(gameObject);
    }

    public void OnList()
    {
        Open(legionListInterface).GetComponent<LegionListInterface>();
    }

    void OnMyLegion()
    {
        Open(MyLegionInterface).GetComponent<MyLegionInterface>();
    }

    void OnMember()
    {
        Open(LegionMemberInterface).GetComponent<LegionMemberInterface>();
    }

    // The new legion is the player's: its tabs replace the create tab.
    public void CreateLegionSucess()
    {
        UserData.Instance.RequestLegion();
        ShowTabs(true);
    }
}
