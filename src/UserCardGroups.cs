using System.Collections.Generic;
using CardInfos;
using LitJson;
using RuneInfos;

/// <summary>
/// The player's decks (UserData.CardGroup), from the Groups array of card.php?do=GetCardGroup. The
/// lookups answer for the cards and runes that are in any deck.
/// </summary>
public class UserCardGroups
{
    List<UserCardGroup> m_listGroups = new List<UserCardGroup>();
    CardSortType m_eCardSortType = CardSortType.OrderByGetTime;
    RuneSortType m_eRuneSortType = RuneSortType.OrderByGetTime;

    // The legion war deck's GroupId, "0" for none.
    public string WarGroupid { get; private set; }
    // The price of the next deck slot to buy, 0 when none is for sale.
    public int RmbGroupCash { get; private set; }
    // The defence deck's GroupId, -1 for none (a new deck's id is "0").
    public int DefineGroupId { get; private set; }

    public UserCardGroups()
    {
        WarGroupid = "0";
        DefineGroupId = -1;
    }

    public void Load(JsonData groups)
    {
        m_listGroups.Clear();
        for (int i = 0; i < groups.Count; i++)
        {
            m_listGroups.Add(new UserCardGroup(groups[i]));
        }
    }

    // The deck list's slot keys, each optional in the reply as the deck slots screen reads them.
    public void LoadSlots(JsonData data)
    {
        WarGroupid = data.Contains("legionWarGroupId") ? data["legionWarGroupId"].ToString() : "0";
        RmbGroupCash = data.Contains("RmbGroupCash") ? int.Parse(data["RmbGroupCash"].ToString()) : 0;
        DefineGroupId = data.Contains("DefineGroupId") ? int.Parse(data["DefineGroupId"].ToString()) : -1;
    }

    // Null when there is no deck of that id (a new deck).
    public UserCardGroup GetUserCardGroup(string groupId)
    {
        return m_listGroups.Find(group => group.GroupId == groupId);
    }

    // Null when the card is in no deck.
    public UserCardInfo GetUserCardInfo(string userCardId)
    {
        foreach (UserCardGroup group in m_listGroups)
        {
            UserCardInfo card = group.GetUserCardInfo(userCardId);
            if (card != null)
            {
                return card;
            }
        }
        return null;
    }

    public UserRuneInfo GetUserRuneInfo(string userRuneId)
    {
        foreach (UserCardGroup group in m_listGroups)
        {
            UserRuneInfo rune = group.GetUserRuneInfo(userRuneId);
            if (rune != null)
            {
                return rune;
            }
        }
        return null;
    }

    // Each card in a deck once, even when several decks hold it.
    public string[] GetUserCardIDs()
    {
        Dictionary<string, UserCardInfo> cards = new Dictionary<string, UserCardInfo>();
        foreach (UserCardGroup group in m_listGroups)
        {
            foreach (string id in group.GetUserCardIDs())
            {
                if (!cards.ContainsKey(id))
                {
                    cards.Add(id, group.GetUserCardInfo(id));
                }
            }
        }
        List<UserCardInfo> list = new List<UserCardInfo>(cards.Values);
        list.Sort(new UserCardInfo.SortComparer(m_eCardSortType));
        return list.ConvertAll(card => card.UserCardId).ToArray();
    }

    public string[] GetUserRuneIDs()
    {
        Dictionary<string, UserRuneInfo> runes = new Dictionary<string, UserRuneInfo>();
        foreach (UserCardGroup group in m_listGroups)
        {
            foreach (string id in group.GetUserRuneIDs())
            {
                if (!runes.ContainsKey(id))
                {
                    runes.Add(id, group.GetUserRuneInfo(id));
                }
            }
        }
        List<UserRuneInfo> list = new List<UserRuneInfo>(runes.Values);
        list.Sort(new UserRuneInfo.SortComparer(m_eRuneSortType));
        return list.ConvertAll(rune => rune.UserRuneId).ToArray();
    }

    public void SetCardsSortType(CardSortType type)
    {
        m_eCardSortType = type;
    }

    public void SetRunesSortType(RuneSortType type)
    {
        m_eRuneSortType = type;
    }

    // Each deck keeps its own copy of a card or rune, so a strengthening updates them all.
    public void UpdateCard(string userCardId, int level, int exp)
    {
        foreach (UserCardGroup group in m_listGroups)
        {
            UserCardInfo card = group.GetUserCardInfo(userCardId);
            if (card != null)
            {
                card.Level = level;
                card.Exp = exp;
            }
        }
    }

    public void UpdateRune(string userRuneId, int level, int exp)
    {
        foreach (UserCardGroup group in m_listGroups)
        {
            UserRuneInfo rune = group.GetUserRuneInfo(userRuneId);
            if (rune != null)
            {
                rune.Level = level;
                rune.Exp = exp;
            }
        }
    }
}
