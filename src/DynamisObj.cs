using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A grid rebuilt from a JSON array: Init makes one item (a copy of m_objItem) per entry, in
/// order, and hands each item with its entry to m_CreateObjCallback to fill it.
/// </summary>
public class DynamisObj : MonoBehaviour
{
    public delegate void CreateObjCallback(GameObject item, JsonData entry);

    public GameObject m_objItem;
    public UIGrid m_Grid;
    public CreateObjCallback m_CreateObjCallback;

    List<GameObject> m_listItems = new List<GameObject>();

    /// <summary>
    /// The item prefab is a template: when it sits under this object it stays hidden.
    /// </summary>
    void Awake()
    {
        if (m_objItem != null && m_objItem.transform.parent == transform)
        {
            m_objItem.SetActive(false);
        }
    }

    public void Init(JsonData entries)
    {
        foreach (GameObject old in m_listItems)
        {
            if (old != null)
            {
                old.SetActive(false);
                Destroy(old);
            }
        }
        m_listItems.Clear();
        if (entries == null || !entries.IsArray)
        {
            return;
        }
        Transform parent = m_Grid != null ? m_Grid.transform : transform;
        for (int i = 0; i < entries.Count; i++)
        {
            GameObject item = m_objItem != null ? (GameObject)Instantiate(m_objItem) : new GameObject();
            // Zero-padded so that the grid, which orders its children by name, keeps the entry order.
            item.name = i.ToString("000");
            item.transform.parent = parent;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            m_listItems.Add(item);
            if (m_CreateObjCallback != null)
            {
                m_CreateObjCallback(item, entries[i]);
            }
        }
        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }
    }
}
