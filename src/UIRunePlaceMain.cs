using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune slots of a deck screen, the rune counterpart of UICardPlaceMain.
/// </summary>
public class UIRunePlaceMain : MonoBehaviour
{
    public UILabel m_labSlots;

    List<string> m_listRunes = new List<string>();
    int m_n32MaxEquip;

    public void Init()
    {
        m_listRunes.Clear();
        Show();
    }

    public void setMaxEquipNum(int slots)
    {
        m_n32MaxEquip = slots;
        Show();
    }

    public bool EquipRune(string userRuneId)
    {
        if (string.IsNullOrEmpty(userRuneId) || m_listRunes.Count >= m_n32MaxEquip || m_listRunes.Contains(userRuneId))
        {
            return false;
        }
        m_listRunes.Add(userRuneId);
        Show();
        return true;
    }

    public bool UnEquipRune(string userRuneId)
    {
        bool removed = m_listRunes.Remove(userRuneId);
        Show();
        return removed;
    }

    public bool FindRune(string userRuneId)
    {
        return m_listRunes.Contains(userRuneId);
    }

    public string[] GetEquipRunes()
    {
        string[] runes = new string[m_n32MaxEquip];
        m_listRunes.CopyTo(0, runes, 0, Mathf.Min(m_listRunes.Count, runes.Length));
        return runes;
    }

    void Show()
    {
        m_labSlots.text = m_listRunes.Count + "/" + m_n32MaxEquip;
    }
}
