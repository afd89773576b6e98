using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pick list box: each AddElement adds one option (a text id and its value) under the grid; a
/// tap on an option closes the box and hands its value to the ShowGroup callback.
/// </summary>
public class SelectGroup : MonoBehaviour
{
    public delegate void OnClickElement(int value);

    public UIGrid m_grid;

    private readonly List<GameObject> m_listElements = new List<GameObject>();
    private readonly List<int> m_listValues = new List<int>();
    private OnClickElement m_pfunCallback;

    // Each option is a child "Element<n>" with its label and a button that reports to this box.
    public void AddElement(string textId, int value)
    {
        GameObject parent = m_grid != null ? m_grid.gameObject : gameObject;
        GameObject element = NGUITools.AddChild(parent);
        element.name = "Element" + m_listElements.Count;
        element.AddComponent<StringIDLabel>().stringID = textId;
        UIButtonMessage button = element.AddComponent<UIButtonMessage>();
        button.target = gameObject;
        button.functionName = "OnElementClick";
        m_listElements.Add(element);
        m_listValues.Add(value);
    }

    // Marks the current choice with a "Selected" child on its option.
    public void setSelectElement(int value)
    {
        for (int i = 0; i < m_listElements.Count; i++)
        {
            Transform mark = m_listElements[i].transform.FindChild("Selected");
            bool bSelected = m_listValues[i] == value;
            if (mark == null && bSelected)
            {
                mark = NGUITools.AddChild(m_listElements[i]).transform;
                mark.gameObject.name = "Selected";
            }
            if (mark != null)
            {
                mark.gameObject.SetActive(bSelected);
            }
        }
    }

    public void ShowGroup(OnClickElement cb)
    {
        m_pfunCallback = cb;
        gameObject.SetActive(true);
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }

    void OnElementClick(GameObject element)
    {
        int index = m_listElements.IndexOf(element);
        if (index < 0)
        {
            return;
        }
        int value = m_listValues[index];
        UISystem.Instance.DestroyMessageBox(gameObject);
        OnClickElement cb = m_pfunCallback;
        m_pfunCallback = null;
        if (cb != null)
        {
            cb(value);
        }
    }

    // A tap outside the options closes the box without a choice.
    void OnCancelButton()
    {
        UISystem.Instance.DestroyMessageBox(gameObject);
    }
}
