using LitJson;

/// <summary>
/// The player's record on one stage: {Star: stars earned, Counter: 1 while a counter-attack is
/// pending}.
/// </summary>
public class UserStage
{
    public int Star { get; set; }
    public bool hasCounter { get; set; }

    // A stage cleared for the first time: its first star.
    public UserStage()
    {
        Star = 1;
    }

    public UserStage(JsonData data)
    {
        Star = int.Parse(data["Star"].ToString());
        hasCounter = int.Parse(data["Counter"].ToString()) != 0;
    }
}
