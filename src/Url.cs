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

    // Card-pack shop (form version=new): the goods list, a purchase and a free pull (GoodsId), and
    // the same in the guide.
    public const string SHOP_NEW_GETGOODS = "shop.php?do=NewGetGoods";
    public const string SHOP_NEW_BUYGOODS = "shop.php?do=NewBuyGoods";
    public const string SHOP_NEW_FREEBUY = "shop.php?do=NewFreeBuy";
    public const string SHOP_GUIDE_GETGOODS = "shop.php?do=GuideGetGoods";
    public const string SHOP_GUIDE_BUYGOOD = "shop.php?do=GuideBuyGood";

    // Card-creation currency exchange (form Type, Num).
    public const string CREATECARD_EXCHANGE = "card.php?do=CreateCardExchange";

    // The VIP one-click clear of a maze tower (form MapStageId).
    public const string VIP_WHOLETOWER = "maze.php?do=WholeTower";

    // Event rankings: every tab's list (no form), and the top of one tab (form Type = the tab's key in the lists).
    public const string Get_ActionRankView_Data = "rank.php?do=GetActionRank";
    public const string ACTION_RANK_TOP = "rank.php?do=GetActionRankTop";

    // Sprite war event (form isNew=1): home, region map, boss (bossNum), extra attempts, hunter ranking, gnome list.
    public const string SPRITEWAR_GETINFO = "spritewar.php?do=GetInfo";
    public const string SPRITEWAR_GETMAPINFO = "spritewar.php?do=GetMapInfo";
    public const string SPRITEWAR_GETBOSSINFO = "spritewar.php?do=GetBossInfo";
    public const string SPRITEWAR_BUYNUM = "spritewar.php?do=BuyNum";
    public const string SPRITEWAR_MEMBER = "spritewar.php?do=Member";
    public const string SPRITEWAR_THIEVELIST = "spritewar.php?do=ThieveList";

    // Legion rename (form Name).
    public const string LEGION_CHANGENAME = "legion.php?do=ChangeName";

    // Country war (CountryData): the map's state, the cooldown bought off, a buff bought (form Currency, BuffId, Cost).
    public const string FORCEFIGHT_GOCOUNTRYWAR = "forcefight.php?do=GoCountryWar";
    public const string FORCEFIGHT_BUYCDTIME = "forcefight.php?do=BuyCDTime";
    public const string FORCEFIGHT_ADDBUFF = "forcefight.php?do=AddBuff";
}
