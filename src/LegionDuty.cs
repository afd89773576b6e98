/// <summary>
/// A member's rank in the legion, as UserLegion.Duty holds it (1 = the leader).
/// </summary>
public enum LegionDuty
{
    LEADER = 1,
}
