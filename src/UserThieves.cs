using System.Collections.Generic;
using LitJson;

/// <summary>
/// The thieves found by the player and the legion (UserData.Thieves), from the Thieves array of
/// arena.php?do=GetThieves.
/// </summary>
public class UserThieves
{
    List<Thief> m_listThieves = new List<Thief>();

    public UserThieves(JsonData thieves)
    {
        for (int i = 0; i < thieves.Count; i++)
        {
            m_listThieves.Add(new Thief(thieves[i]));
        }
    }

    public int Count
    {
        get { return m_listThieves.Count; }
    }

    public Thief Get(int index)
    {
        return m_listThieves[index];
    }
}
