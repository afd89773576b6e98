/// <summary>
/// Request paths kept in one place, relative to the game-server host like the literal paths
/// elsewhere ("xxx.php?do=Yyy").
/// </summary>
public static class Url
{
    // Card locks (form UserCardId).
    public const string CARD_LOCKCARD = "card.php?do=LockCard";
    public const string CARD_UNLOCKCARD = "card.php?do=UnlockCard";

    // Deck slots: make a deck the default (form GroupId), buy one more slot (no form).
    public const string SET_DEFAULTGROUP_URL = "card.php?do=SetDefalutGroup";
    public const string NEWCARDGROUP_BUYNEWCARD = "card.php?do=BuyCardGroup";

    // Field of honor: replay of a league battle (form BattleId, LeagueId).
    public const string FIELDOFHONOR_SHOWRECORD = "fieldofhonor.php?do=ShowRecord";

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
