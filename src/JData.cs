using System.Collections.Generic;
using LitJson;

/// <summary>
/// Orders the AI material candidates ({BaseExp, UserCardId|UserRuneId}) by BaseExp, largest
/// first, as SelectInterface's greedy fill expects.
/// </summary>
public class JData : IComparer<JsonData>
{
    public int Compare(JsonData x, JsonData y)
    {
        return int.Parse(y["BaseExp"].ToString()).CompareTo(int.Parse(x["BaseExp"].ToString()));
    }
}
