/*
 * Keeps the player's runes keyed by user rune id and hands out their ids in the chosen sort order.
 * Load replaces the whole set, and SetRunesSortType only changes the order of later GetUserRuneIDs
 * calls.
 */
using System.Collections.Generic;
using LitJson;
using RuneInfos;

/// <summary>
/// The runes the player owns (UserData.Runes), from the Runes array of card.php?do=GetUserRunes.
/// </summary>
public class UserRunes
{
    Dictionary<string, UserRuneInfo> m_dictRunes = new Dictionary<string, UserRuneInfo>();
    RuneSortType m_eSortType = RuneSortType.OrderByGetTime;

    public void Load(JsonData runes)
    {
        m_dictRunes.Clear();
        for (int i = 0; i < runes.Count; i++)
        {
            UserRuneInfo rune = new UserRuneInfo(runes[i]);
            // A repeated user rune id keeps the later entry.
            m_dictRunes[rune.UserRuneId] = rune;
        }
    }

    public UserRuneInfo GetUserRuneInfo(string userRuneId)
    {
        UserRuneInfo rune;
        // A null id gives null instead of throwing.
        if (userRuneId != null && m_dictRunes.TryGetValue(userRuneId, out rune))
        {
            return rune;
        }
        return null;
    }

    public string[] GetUserRuneIDs()
    {
        List<UserRuneInfo> runes = new List<UserRuneInfo>(m_dictRunes.Values);
        // Under the default OrderByGetTime every key is 0, so the order is by get time alone.
        runes.Sort(new UserRuneInfo.SortComparer(m_eSortType));
        return runes.ConvertAll(rune => rune.UserRuneId).ToArray();
    }

    public void SetRunesSortType(RuneSortType type)
    {
        m_eSortType = type;
    }
}
