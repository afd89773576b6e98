/// <summary>
/// Request paths kept in one place, relative to the game-server host like the literal paths
/// elsewhere ("xxx.php?do=Yyy").
/// </summary>
public static class Url
{
    // Card locks (form UserCardId).
    public const string CARD_LOCKCARD = "card.php?do=LockCard";
    public const string CARD_UNLOCKCARD = "card.php?do=UnlockCard";

    // Field of honor: replay of a league battle (form BattleId, LeagueId).
    public const string FIELDOFHONOR_SHOWRECORD = "fieldofhonor.php?do=ShowRecord";
    // Field of honor league: overview (no form), past league (LeagueId), deck sign-up (Cards, Runes), bet (Winner,
    // LeaguePoint), pub state and spin (New [, UseCash]), shop list, refreshes (free, by points), buy (GoodsId), buy all.
    public const string FIELDOFHONOR_GETINFO = "fieldofhonor.php?do=GetInfo";
    public const string FIELDOFHONOR_LASTINFO = "fieldofhonor.php?do=LastInfo";
    public const string FIELDOFHONOR_SIGN = "fieldofhonor.php?do=Sign";
    public const string FIELDOFHONOR_GUESS = "fieldofhonor.php?do=Guess";
    public const string FIELDOFHONOR_PUBRESULT = "fieldofhonor.php?do=PubResult";
    public const string FIELDOFHONOR_PUBDO = "fieldofhonor.php?do=PubDo";
    public const string FIELDOFHONOR_SHOPINFO = "fieldofhonor.php?do=ShopInfo";
    public const string FIELDOFHONOR_REFRESHSHOPINFO = "fieldofhonor.php?do=RefreshShopInfo";
    public const string FIELDOFHONOR_REFRESHSHOPBYPOINT = "fieldofhonor.php?do=RefreshShopByPoint";
    public const string FIELDOFHONOR_SHOPBUY = "fieldofhonor.php?do=ShopBuy";
    public const string FIELDOFHONOR_SHOPBUYALL = "fieldofhonor.php?do=ShopBuyAll";

    // World tree battle (form isManual, Uid) and its manual rounds (isManual, battleid, stage).
    public const string WORLDTREE_BATTLE = "worldtree.php?do=Battle";
    public const string WORLDTREE_MANUALLBATTLE = "worldtree.php?do=ManualBattle";

    // Thief boss (hydra) battle (form userHydraId).
    public const string GET_GVE_BOSS_FIGHT = "hydra.php?do=GetBossFight";

    // Sprite war boss battle (form bossNum, isManual, isNew) and its manual rounds.
    public const string SPRITEWAR_BATTLEINFO = "spritewar.php?do=Battle";
    public const string SPRITEWAR_BATTLEMANUAL = "spritewar.php?do=ManualBattle";

    // Sprite war thief (gnome) battle (form gnomeNum, isManual, isNew) and its manual rounds.
    public const string SPRITEWAR_THIEVEBATLEFIGHT = "spritewar.php?do=ThieveBattle";
    public const string SPRITEWAR_THIEVEBATTLE = "spritewar.php?do=ThieveManualBattle";
}
