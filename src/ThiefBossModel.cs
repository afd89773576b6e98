/// <summary>
/// The thief boss (hydra) a player has found: the layer "ThiefBoss/ThiefBossMainView" shows the
/// boss BossId names (UserHydraId).
/// </summary>
public class ThiefBossModel
{
    private static ThiefBossModel s_Instance;

    public static ThiefBossModel Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new ThiefBossModel();
            }
            return s_Instance;
        }
    }

    public int BossId { get; set; }
}
