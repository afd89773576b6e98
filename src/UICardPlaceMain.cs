using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card slots of the deck editor: setMaxEquipNum opens that many slots (the label under the
/// last one tells the level that opens the next), EquipCard puts a user card in the first free
/// slot, and a tap on a filled slot sends OnGUIUnEquipCard(id) upward. NowCost is the equipped
/// cards' cost, AllCost the player's leadership.
/// </summary>
public class UICardPlaceMain : MonoBehaviour
{
    public UIGrid m_grid;
    public UILabel m_labCost;
    public UILabel m_labNextSlot;

    private readonly List<string> m_listCards = new List<string>();
    private readonly List<GameObject> m_listSlots = new List<GameObject>();
    private int m_n32MaxEquip;

    public int NowCost
    {
        get
        {
            int cost = 0;
            foreach (string id in m_listCards)
            {
                cost += Info(id).Cost;
            }
            return cost;
        }
    }

    public int AllCost
    {
        get { return UserData.Instance.Info.LeaderShip; }
    }

    public void Init()
    {
        m_listCards.Clear();
        m_n32MaxEquip = 0;
        Refresh();
    }

    public void setMaxEquipNum(int slots, int nextSlotLevel)
    {
        m_n32MaxEquip = slots;
        m_labNextSlot.text = nextSlotLevel > 0 ? "Lv." + nextSlotLevel : string.Empty;
        Refresh();
    }

    /// <summary>
    /// Refused when the slots are full, the card is in already, or its catalogue entry allows no
    /// more copies in a deck (MaxInDeck, "0" for no limit).
    /// </summary>
    public bool EquipCard(string userCardId)
    {
        CardInfo info = Info(userCardId);
        int max = int.Parse(info.MaxInDeck);
        if (m_listCards.Count >= m_n32MaxEquip || m_listCards.Contains(userCardId) || (max > 0 && FindCardNum(info.CardId) >= max))
        {
            return false;
        }
        m_listCards.Add(userCardId);
        Refresh();
        return true;
    }

    public bool UnEquipCard(string userCardId)
    {
        bool removed = m_listCards.Remove(userCardId);
        Refresh();
        return removed;
    }

    public bool FindCard(string userCardId)
    {
        return m_listCards.Contains(userCardId);
    }

    // The equipped copies of that catalogue card.
    public int FindCardNum(string cardId)
    {
        return m_listCards.FindAll(id => Info(id).CardId == cardId).Count;
    }

    // One entry a slot, "" for an empty one.
    public string[] GetEquipCards()
    {
        string[] cards = new string[m_n32MaxEquip];
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i] = i < m_listCards.Count ? m_listCards[i] : string.Empty;
        }
        return cards;
    }

    void OnClickSlot(GameObject slot)
    {
        int index = m_listSlots.IndexOf(slot);
        if (index >= 0 && index < m_listCards.Count)
        {
            SendMessageUpwards("OnGUIUnEquipCard", m_listCards[index], SendMessageOptions.DontRequireReceiver);
        }
    }

    // Each slot shows its card's name and level; the cost label the deck's cost against the leadership.
    void Refresh()
    {
        while (m_listSlots.Count < m_n32MaxEquip)
        {
            m_listSlots.Add(AddSlot(m_grid, gameObject, m_listSlots.Count));
        }
        for (int i = 0; i < m_listSlots.Count; i++)
        {
            m_listSlots[i].SetActive(i < m_n32MaxEquip);
            UserCardInfo card = i < m_listCards.Count ? Card(m_listCards[i]) : null;
            m_listSlots[i].GetComponent<UILabel>().text = card != null ? Info(card.UserCardId).CardName + " Lv." + card.Level : string.Empty;
        }
        m_grid.Reposition();
        m_labCost.text = NowCost + "/" + AllCost;
    }

    // A slot under the grid: a label, and a tap sent to the owner as OnClickSlot(slot).
    internal static GameObject AddSlot(UIGrid grid, GameObject owner, int index)
    {
        GameObject slot = NGUITools.AddChild(grid.gameObject);
        slot.name = "Slot" + index.ToString("00");
        slot.AddComponent<UILabel>();
        UIButtonMessage button = slot.AddComponent<UIButtonMessage>();
        button.target = owner;
        button.functionName = "OnClickSlot";
        return slot;
    }

    // An owned card, from the card list or, before it has come, from the decks.
    static UserCardInfo Card(string userCardId)
    {
        UserCardInfo card = UserData.Instance.Cards != null ? UserData.Instance.Cards.GetUserCardInfo(userCardId) : null;
        return card ?? UserData.Instance.CardGroup.GetUserCardInfo(userCardId);
    }

    static CardInfo Info(string userCardId)
    {
        return Singleton<CardDataBase>.Instance.GetCardForID(Card(userCardId).CardId);
    }
}
