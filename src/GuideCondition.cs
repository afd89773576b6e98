/// <summary>
/// The tutorial events the screens report to GuideSystem.OnEvent (spellings as the callers write them).
/// </summary>
public enum GuideCondition
{
    EnterMainUI,
    EnterBattleUI,
    ClickButtonManualBattle,
    ClickButtonAutoBattle,
    AttackerCardHPLost,
    DenfenderHPLost,
    EnterRankBattleInterface,
    EnterStrengthCard,
    EnterSelectInterface,
    ClickTipTopDetail,
    EnterSetRune,
}
