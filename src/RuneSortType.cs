namespace RuneInfos
{
    /// <summary>
    /// Order of UserData.Runes / CardGroup.GetUserRuneIDs: ascending by the key, ties by get time.
    /// </summary>
    public enum RuneSortType
    {
        OrderByGetTime = 0,
        OrderByStar,
        OrderByLevel,
    }
}
