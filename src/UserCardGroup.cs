/*
 * Builds one deck from its JSON object, keeping cards and runes in reply order, and answers id
 * lookups and the deck's highest catalogue star; UserCards.Load reuses MaxStarOf for all owned
 * cards.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One of the player's decks: {GroupId, Cards: [user card], Runes: [user rune]}, in deck order.
/// </summary>
public class UserCardGroup
{
    public string GroupId { get; private set; }

    List<UserCardInfo> m_listCards = new List<UserCardInfo>();
    List<UserRuneInfo> m_listRunes = new List<UserRuneInfo>();

    public UserCardGroup(JsonData group)
    {
        // All three keys are read without a check, so the reply must carry them.
        GroupId = group["GroupId"].ToString();
        JsonData cards = group["Cards"];
        for (int i = 0; i < cards.Count; i++)
        {
            m_listCards.Add(new UserCardInfo(cards[i]));
        }
        JsonData runes = group["Runes"];
        for (int i = 0; i < runes.Count; i++)
        {
            m_listRunes.Add(new UserRuneInfo(runes[i]));
        }
    }

    // The highest star of the deck's cards.
    public int MaxStar
    {
        get { return MaxStarOf(m_listCards); }
    }

    /// <summary>
    /// Cards missing from CardDataBase are skipped, and an empty list gives 0; stars 3 and 5 plus
    /// an unknown card give 5.
    /// </summary>
    public static int MaxStarOf(IEnumerable<UserCardInfo> cards)
    {
        int star = 0;
        foreach (UserCardInfo card in cards)
        {
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId);
            if (info != null && info.Star > star)
            {
                star = info.Star;
            }
        }
        return star;
    }

    /// <summary>
    /// Keeps deck order and any repeated id.
    /// </summary>
    public string[] GetUserCardIDs()
    {
        return m_listCards.ConvertAll(card => card.UserCardId).ToArray();
    }

    public string[] GetUserRuneIDs()
    {
        return m_listRunes.ConvertAll(rune => rune.UserRuneId).ToArray();
    }

    /// <summary>
    /// Null when the deck has no such card; the first match wins.
    /// </summary>
    public UserCardInfo GetUserCardInfo(string userCardId)
    {
        return m_listCards.Find(card => card.UserCardId == userCardId);
    }

    public UserRuneInfo GetUserRuneInfo(string userRuneId)
    {
        return m_listRunes.Find(rune => rune.UserRuneId == userRuneId);
    }
}
