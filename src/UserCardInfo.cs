using System.Collections.Generic;
using CardInfos;
using LitJson;

/// <summary>
/// One card the player owns: {UserCardId, CardId, Level, Exp} and optionally Evolution, SkillNew
/// and WashTime (missing or null counts as 0).
/// </summary>
public class UserCardInfo
{
    public string UserCardId { get; private set; }
    public string CardId { get; private set; }
    public int Level { get; set; }
    // Cumulative experience, as CardInfo.ExpArray counts it.
    public int Exp { get; set; }
    public int Evolution { get; private set; }
    public int SkillNew { get; private set; }
    public int WashTime { get; private set; }

    public UserCardInfo(JsonData data)
    {
        UserCardId = data["UserCardId"].ToString();
        CardId = data["CardId"].ToString();
        Level = int.Parse(data["Level"].ToString());
        Exp = int.Parse(data["Exp"].ToString());
        Evolution = OptionalInt(data, "Evolution");
        SkillNew = OptionalInt(data, "SkillNew");
        WashTime = OptionalInt(data, "WashTime");
    }

    static int OptionalInt(JsonData data, string key)
    {
        if (!data.Contains(key) || data[key] == null)
        {
            return 0;
        }
        return int.Parse(data[key].ToString());
    }

    /// <summary>
    /// Ascending by the sort key read from the card catalogue at the card's level, then by get
    /// time (user card ids grow as cards are got). A card missing from the catalogue counts as 0.
    /// </summary>
    public class SortComparer : IComparer<UserCardInfo>
    {
        CardSortType m_eType;

        public SortComparer(CardSortType type)
        {
            m_eType = type;
        }

        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            int result = Key(x).CompareTo(Key(y));
            return result != 0 ? result : CompareGetTime(x.UserCardId, y.UserCardId);
        }

        // By get time: user ids grow as things are got (numerically; ordinally for ids that are not numbers).
        internal static int CompareGetTime(string x, string y)
        {
            long a, b;
            if (long.TryParse(x, out a) && long.TryParse(y, out b))
            {
                return a.CompareTo(b);
            }
            return string.CompareOrdinal(x, y);
        }

        int Key(UserCardInfo card)
        {
            if (m_eType == CardSortType.OrderByGetTime)
            {
                return 0;
            }
            if (m_eType == CardSortType.OrderByLevel)
            {
                return card.Level;
            }
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId);
            if (info == null)
            {
                return 0;
            }
            switch (m_eType)
            {
                case CardSortType.OrderByAttack:
                    return AtLevel(info.AttackArray, card.Level, info.Attack);
                case CardSortType.OrderByHp:
                    return AtLevel(info.HpArray, card.Level, 0);
                case CardSortType.OrderByCost:
                    return info.Cost;
            }
            return 0;
        }

        static int AtLevel(int[] values, int level, int fallback)
        {
            if (values == null || values.Length == 0)
            {
                return fallback;
            }
            if (level < 0)
            {
                level = 0;
            }
            return values[level < values.Length ? level : values.Length - 1];
        }
    }
}
