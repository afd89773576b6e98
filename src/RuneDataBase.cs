using System.Collections.Generic;
using LitJson;

/// <summary>
/// The rune catalogue, kept like the card catalogue (CardDataBase): loaded from the on-device
/// cache on construction and replaced by Refresh from rune.php?do=GetAllRune (Data.Runes).
/// </summary>
public class RuneDataBase : CachedDataBase<RuneDataBase>
{
    Dictionary<string, RuneInfo> m_dictRuneInfos = new Dictionary<string, RuneInfo>();

    public RuneDataBase() : base("AllRunes", "Runes")
    {
    }

    // Null for an unknown id.
    public RuneInfo GetRuneForID(string runeID)
    {
        RuneInfo rune;
        if (runeID != null && m_dictRuneInfos.TryGetValue(runeID, out rune))
        {
            return rune;
        }
        return null;
    }

    protected override string RequestPath
    {
        get { return "rune.php?do=GetAllRune"; }
    }

    protected override void Init(JsonData runes)
    {
        m_dictRuneInfos.Clear();
        for (int i = 0; i < runes.Count; i++)
        {
            RuneInfo rune = new RuneInfo(runes[i]);
            m_dictRuneInfos[rune.RuneId] = rune;
        }
    }
}
