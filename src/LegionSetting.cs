/// <summary>
/// The legion rules the client knows: what founding a legion costs.
/// </summary>
public class LegionSetting
{
    // Gems a new legion costs; the server takes them, the client mirrors it on success.
    public int Gem_Limit()
    {
        return 100;
    }
}
