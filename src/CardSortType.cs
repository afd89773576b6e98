namespace CardInfos
{
    /// <summary>
    /// Order of UserData.Cards / CardGroup.GetUserCardIDs: ascending by the key, ties by get time.
    /// The UI walks the list forward or backward for its two directions.
    /// </summary>
    public enum CardSortType
    {
        OrderByGetTime = 0,
        OrderByAttack,
        OrderByHp,
        OrderByCost,
        OrderByLevel,
    }
}
