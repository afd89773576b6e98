using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune slots of the deck editor, the rune counterpart of UICardPlaceMain: a tap on a filled
/// slot sends OnGUIUnEquipRune(id) upward.
/// </summary>
public class UIRunePlaceMain : MonoBehaviour
{
    public UIGrid m_grid;

    private readonly List<string> m_listRunes = new List<string>();
    private readonly List<GameObject> m_listSlots = new List<GameObject>();
    private int m_n32MaxEquip;

    public void Init()
    {
        m_listRunes.Clear();
        m_n32MaxEquip = 0;
        Refresh();
    }

    public void setMaxEquipNum(int slots)
    {
        m_n32MaxEquip = slots;
        Refresh();
    }

    // Refused when the slots are full or the rune is in already.
    public bool EquipRune(string userRuneId)
    {
        if (m_listRunes.Count >= m_n32MaxEquip || m_listRunes.Contains(userRuneId))
        {
            return false;
        }
        m_listRunes.Add(userRuneId);
        Refresh();
        return true;
    }

    public bool UnEquipRune(string userRuneId)
    {
        bool removed = m_listRunes.Remove(userRuneId);
        Refresh();
        return removed;
    }

    public bool FindRune(string userRuneId)
    {
        return m_listRunes.Contains(userRuneId);
    }

    // One entry a slot, "" for an empty one.
    public string[] GetEquipRunes()
    {
        string[] runes = new string[m_n32MaxEquip];
        for (int i = 0; i < runes.Length; i++)
        {
            runes[i] = i < m_listRunes.Count ? m_listRunes[i] : string.Empty;
        }
        return runes;
    }

    void OnClickSlot(GameObject slot)
    {
        int index = m_listSlots.IndexOf(slot);
        if (index >= 0 && index < m_listRunes.Count)
        {
            SendMessageUpwards("OnGUIUnEquipRune", m_listRunes[index], SendMessageOptions.DontRequireReceiver);
        }
    }

    // Each slot shows its rune's name and level.
    void Refresh()
    {
        while (m_listSlots.Count < m_n32MaxEquip)
        {
            m_listSlots.Add(UICardPlaceMain.AddSlot(m_grid, gameObject, m_listSlots.Count));
        }
        for (int i = 0; i < m_listSlots.Count; i++)
        {
            m_listSlots[i].SetActive(i < m_n32MaxEquip);
            UserRuneInfo rune = i < m_listRunes.Count ? Rune(m_listRunes[i]) : null;
            m_listSlots[i].GetComponent<UILabel>().text = rune != null ? Singleton<RuneDataBase>.Instance.GetRuneForID(rune.RuneId).RuneName + " Lv." + rune.Level : string.Empty;
        }
        m_grid.Reposition();
    }

    // An owned rune, from the rune list or, before it has come, from the decks.
    static UserRuneInfo Rune(string userRuneId)
    {
        UserRuneInfo rune = UserData.Instance.Runes != null ? UserData.Instance.Runes.GetUserRuneInfo(userRuneId) : null;
        return rune ?? UserData.Instance.CardGroup.GetUserRuneInfo(userRuneId);
    }
}
