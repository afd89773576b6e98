using UnityEngine;

/// <summary>
/// One cell of the emblem picker ("flag", ChangeBadgeInterface) or of the faction picker ("group",
/// ChangeGroupInterface). A tap makes it the picker's choice and marks it.
/// </summary>
public class BadgePrefab : MonoBehaviour
{
    public GameObject selectfram;
    public GameObject m_objPic;

    GameObject m_objOwner;
    int m_n32Index;
    string m_strKind;

    public void Init(GameObject owner, int index, string kind)
    {
        m_objOwner = owner;
        m_n32Index = index;
        m_strKind = kind;
    }

    public int GetIndex()
    {
        return m_n32Index;
    }

    void OnClick()
    {
        if (m_strKind == "flag")
        {
            m_objOwner.GetComponent<ChangeBadgeInterface>().ChangeBadge(gameObject);
        }
        else
        {
            m_objOwner.GetComponent<ChangeGroupInterface>().ChangeBadge(gameObject);
        }
        selectfram.SetActive(true);
    }
}
