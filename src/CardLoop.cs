using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scrolling row of card or rune elements in the pickers. Init clears it and takes the
/// callbacks, addCardElement queues one user card or rune, and Recenter(isCard) builds the
/// elements (UICardElement or UIRuneElement) centred on the first; SelectCardObj is the centred
/// one. A tap on an element centres it and asks OnGUIClickEquip to toggle it: the selection
/// changes only when the callback accepts. onFinished runs when the row has settled.
/// </summary>
public class CardLoop : MonoBehaviour
{
    public delegate bool OnGUIClickEquip(string id, bool isEquip);
    public delegate void OnGUISeeDetails(bool show);

    /// <summary>
    /// Sent with the message OnEquipElement when a slot outside the row equips or unequips an id.
    /// </summary>
    public struct EquipStruct
    {
        public string id;
        public bool equip;
    }

    /// <summary>
    /// Handed to the guide: while it holds the wrapper paused, a guide step is active on the
    /// screen (m_bActivateGuide).
    /// </summary>
    class CardLoopWrapper : IUIWrapper
    {
        public bool m_bPaused = false;
        public void Pause() { m_bPaused = true; }
        public void Resume() { m_bPaused = false; }
        public bool IsPaused() { return m_bPaused; }
        public void Control(string msg) { }
    }

    class Entry
    {
        public string id;
        public int level;
        public bool selected;
        public GameObject element;
    }

    public GameObject m_objCardElement;
    public GameObject m_objRuneElement;
    public float m_fCellWidth = 150f;
    public SpringPanel.OnFinished onFinished;
    public IUIWrapper m_CardLoopIWrapper = new CardLoopWrapper();

    List<Entry> m_listEntries = new List<Entry>();
    int m_n32Center = 0;
    bool m_bIsCard = true;
    OnGUIClickEquip m_pfuncEquip;
    OnGUISeeDetails m_pfuncSeeDetails;

    public bool m_bActivateGuide
    {
        get { return m_CardLoopIWrapper.IsPaused(); }
    }

    public GameObject SelectCardObj
    {
        get
        {
            if (m_n32Center < 0 || m_n32Center >= m_listEntries.Count)
            {
                return null;
            }
            return m_listEntries[m_n32Center].element;
        }
    }

    /// <summary>
    /// The element prefabs are templates: when they sit under the row they stay hidden, and only
    /// their copies show.
    /// </summary>
    void Awake()
    {
        HideTemplate(m_objCardElement);
        HideTemplate(m_objRuneElement);
    }

    public void Init(OnGUIClickEquip equip, OnGUISeeDetails seeDetails)
    {
        m_pfuncEquip = equip;
        m_pfuncSeeDetails = seeDetails;
        Clear();
    }

    public void addCardElement(string userId, int level, bool selected)
    {
        Entry entry = new Entry();
        entry.id = userId;
        entry.level = level;
        entry.selected = selected;
        m_listEntries.Add(entry);
    }

    public void Recenter(bool isCard)
    {
        m_bIsCard = isCard;
        foreach (Entry entry in m_listEntries)
        {
            RemoveElement(entry);
            entry.element = CreateElement(entry);
        }
        m_n32Center = 0;
        Layout();
        GameClient.Instance.NextTick(OnSettled);
    }

    public void Clear()
    {
        foreach (Entry entry in m_listEntries)
        {
            RemoveElement(entry);
        }
        m_listEntries.Clear();
        m_n32Center = 0;
        if (m_pfuncSeeDetails != null)
        {
            m_pfuncSeeDetails(false);
        }
    }

    void OnClickLoopElement(GameObject element)
    {
        int index = m_listEntries.FindIndex(e => e.element == element);
        if (index < 0)
        {
            return;
        }
        if (index != m_n32Center)
        {
            m_n32Center = index;
            Layout();
            GameClient.Instance.NextTick(OnSettled);
        }
        Entry entry = m_listEntries[index];
        bool equip = !entry.selected;
        if (m_pfuncEquip == null || m_pfuncEquip(entry.id, equip))
        {
            SetSelected(entry, equip);
        }
    }

    void OnEquipElement(EquipStruct equip)
    {
        Entry entry = m_listEntries.Find(e => e.id == equip.id);
        if (entry != null)
        {
            SetSelected(entry, equip.equip);
        }
    }

    void OnGUIDownCardEquip(string id)
    {
        if (m_bIsCard)
        {
            OnEquipElement(new EquipStruct { id = id, equip = false });
        }
    }

    void OnGUIDownRuneEquip(string id)
    {
        if (!m_bIsCard)
        {
            OnEquipElement(new EquipStruct { id = id, equip = false });
        }
    }

    void OnSettled()
    {
        if (this != null && onFinished != null)
        {
            onFinished();
        }
    }

    void SetSelected(Entry entry, bool selected)
    {
        entry.selected = selected;
        if (entry.element == null)
        {
            return;
        }
        if (m_bIsCard)
        {
            entry.element.GetComponent<UICardElement>().SetSelected(selected);
        }
        else
        {
            entry.element.GetComponent<UIRuneElement>().SetSelected(selected);
        }
    }

    GameObject CreateElement(Entry entry)
    {
        GameObject prefab = m_bIsCard ? m_objCardElement : m_objRuneElement;
        GameObject obj = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject();
        obj.name = (m_bIsCard ? "CardElement_" : "RuneElement_") + entry.id;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        if (m_bIsCard)
        {
            UICardElement card = obj.GetComponent<UICardElement>();
            if (card == null)
            {
                card = obj.AddComponent<UICardElement>();
            }
            card.setCard(entry.id, entry.level, entry.selected);
        }
        else
        {
            UIRuneElement rune = obj.GetComponent<UIRuneElement>();
            if (rune == null)
            {
                rune = obj.AddComponent<UIRuneElement>();
            }
            rune.setRune(entry.id, entry.level, entry.selected);
        }
        return obj;
    }

    void RemoveElement(Entry entry)
    {
        if (entry.element != null)
        {
            entry.element.SetActive(false);
            Destroy(entry.element);
        }
        entry.element = null;
    }

    void Layout()
    {
        for (int i = 0; i < m_listEntries.Count; i++)
        {
            if (m_listEntries[i].element != null)
            {
                m_listEntries[i].element.transform.localPosition = new Vector3((i - m_n32Center) * m_fCellWidth, 0f, 0f);
            }
        }
    }

    void HideTemplate(GameObject template)
    {
        if (template != null && template.transform.parent == transform)
        {
            template.SetActive(false);
        }
    }
}
