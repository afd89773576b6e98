using System.Collections.Generic;
using CardInfos;
using LitJson;

/// <summary>
/// The cards the player owns (UserData.Cards), from the Cards array of card.php?do=GetUserCards.
/// </summary>
public class UserCards
{
    Dictionary<string, UserCardInfo> m_dictCards = new Dictionary<string, UserCardInfo>();
    CardSortType m_eSortType = CardSortType.OrderByGetTime;

    // The highest star of the cards owned; raised as better cards come in.
    public int MaxStar { get; set; }

    public void Load(JsonData cards)
    {
        m_dictCards.Clear();
        for (int i = 0; i < cards.Count; i++)
        {
            UserCardInfo card = new UserCardInfo(cards[i]);
            m_dictCards[card.UserCardId] = card;
        }
        MaxStar = UserCardGroup.MaxStarOf(m_dictCards.Values);
    }

    public UserCardInfo GetUserCardInfo(string userCardId)
    {
        UserCardInfo card;
        if (userCardId != null && m_dictCards.TryGetValue(userCardId, out card))
        {
            return card;
        }
        return null;
    }

    public string[] GetUserCardIDs()
    {
        List<UserCardInfo> cards = new List<UserCardInfo>(m_dictCards.Values);
        cards.Sort(new UserCardInfo.SortComparer(m_eSortType));
        return cards.ConvertAll(card => card.UserCardId).ToArray();
    }

    public void SetCardsSortType(CardSortType type)
    {
        m_eSortType = type;
    }
}
