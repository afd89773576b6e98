using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card slots of a deck screen: Init empties them, setMaxEquipNum opens the slots the player's
/// level allows, EquipCard puts a user card in the first free slot (refused when the slots are full
/// or the card is already in), UnEquipCard takes it out. The label shows "used/open" slots.
/// </summary>
public class UICardPlaceMain : MonoBehaviour
{
    public UILabel m_labSlots;

    List<string> m_listCards = new List<string>();
    int m_n32MaxEquip;
    int m_n32NextSlotLevel;

    public void Init()
    {
        m_listCards.Clear();
        Show();
    }

    // nextSlotLevel: the level that opens the next slot.
    public void setMaxEquipNum(int slots, int nextSlotLevel)
    {
        m_n32MaxEquip = slots;
        m_n32NextSlotLevel = nextSlotLevel;
        Show();
    }

    public bool EquipCard(string userCardId)
    {
        if (string.IsNullOrEmpty(userCardId) || m_listCards.Count >= m_n32MaxEquip || m_listCards.Contains(userCardId))
        {
            return false;
        }
        m_listCards.Add(userCardId);
        Show();
        return true;
    }

    public bool UnEquipCard(string userCardId)
    {
        bool removed = m_listCards.Remove(userCardId);
        Show();
        return removed;
    }

    public bool FindCard(string userCardId)
    {
        return m_listCards.Contains(userCardId);
    }

    // How many slotted cards are copies of that card (template id).
    public int FindCardNum(string cardId)
    {
        int count = 0;
        foreach (string id in m_listCards)
        {
            UserCardInfo card = UserData.Instance.Cards != null ? UserData.Instance.Cards.GetUserCardInfo(id) : null;
            if (card != null && card.CardId == cardId)
            {
                count++;
            }
        }
        return count;
    }

    // One entry a slot, in slot order; a free slot is null.
    public string[] GetEquipCards()
    {
        string[] cards = new string[m_n32MaxEquip];
        m_listCards.CopyTo(0, cards, 0, Mathf.Min(m_listCards.Count, cards.Length));
        return cards;
    }

    void Show()
    {
        m_labSlots.text = m_listCards.Count + "/" + m_n32MaxEquip;
    }
}
