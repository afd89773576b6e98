/// <summary>
/// One player's row of a ranking (RankingElement shows it).
/// </summary>
public class RankUser
{
    public string Avatar;
    public string Sex;
    public int Level;
    public int Honor;
    public string Name;
    public int Rank;
}
