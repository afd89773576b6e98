using System.Collections.Generic;
using LitJson;
using RuneInfos;

/// <summary>
/// One rune the player owns: {UserRuneId, RuneId, Level, Exp}.
/// </summary>
public class UserRuneInfo
{
    public string UserRuneId { get; private set; }
    public string RuneId { get; private set; }
    public int Level { get; set; }
    // Cumulative experience, as RuneInfo.ExpArray counts it.
    public int Exp { get; set; }

    public UserRuneInfo(JsonData data)
    {
        UserRuneId = data["UserRuneId"].ToString();
        RuneId = data["RuneId"].ToString();
        Level = int.Parse(data["Level"].ToString());
        Exp = int.Parse(data["Exp"].ToString());
    }

    /// <summary>
    /// Ascending by star (from the rune catalogue; unknown = 0) or level, then by get time (user
    /// rune ids grow as runes are got).
    /// </summary>
    public class SortComparer : IComparer<UserRuneInfo>
    {
        RuneSortType m_eType;

        public SortComparer(RuneSortType type)
        {
            m_eType = type;
        }

        public int Compare(UserRuneInfo x, UserRuneInfo y)
        {
            int result = Key(x).CompareTo(Key(y));
            return result != 0 ? result : UserCardInfo.SortComparer.CompareGetTime(x.UserRuneId, y.UserRuneId);
        }

        int Key(UserRuneInfo rune)
        {
            switch (m_eType)
            {
                case RuneSortType.OrderByLevel:
                    return rune.Level;
                case RuneSortType.OrderByStar:
                    RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(rune.RuneId);
                    return info == null ? 0 : info.Star;
            }
            return 0;
        }
    }
}
