using UnityEngine;

/// <summary>
/// The player's legion tab: its emblem and faction frame, and the panels that change the emblem, the faction,
/// the motto and the name, or leave the legion. The emblem and faction pickers cover this tab until they close.
/// </summary>
public class MyLegionInterface : MonoBehaviour
{
    public GameObject m_objBadge;
    public GameObject m_objBadgeFrame;
    public LegionChangeNameBtnView m_pobjChangeNameButton;

    public GameObject m_objChangeBadgePrefab;
    public GameObject m_objChangeGroupPrefab;
    public GameObject m_objChangeSloganPrefab;
    public GameObject m_objLegionNameChangePrefab;
    public GameObject m_objMemberExitPrefab;

    GameObject Open(GameObject prefab)
    {
        GameObject panel = Instantiate(prefab) as GameObject;
        panel.transform.parent = transform.parent;
        return panel;
    }

    void OnClickBadge()
    {
        Open(m_objChangeBadgePrefab).GetComponent<ChangeBadgeInterface>().Init(gameObject, GameObject.Find("LegionTab"));
        gameObject.SetActive(false);
    }

    void OnClickGroup()
    {
        Open(m_objChangeGroupPrefab).GetComponent<ChangeGroupInterface>().Init(gameObject, GameObject.Find("LegionTab"));
        gameObject.SetActive(false);
    }

    void OnClickSlogan()
    {
        string slogan = UserData.Instance.Legions.m_pobjData["MyLegion"]["Slogan"].ToString();
        Open(m_objChangeSloganPrefab).GetComponent<ChangeSloganInterface>().Init(slogan, gameObject);
    }

    void OnClickExit()
    {
        Open(m_objMemberExitPrefab).GetComponent<MemberExitInterface>().Init(gameObject, GameObject.Find("LegionTab"));
    }

    // Sent by the rename button (LegionChangeNameBtnView) to the open screens.
    void ShowChangeLegionNameView()
    {
        Open(m_objLegionNameChangePrefab).GetComponent<LegionNameChangeView>().Init(gameObject);
    }
}
