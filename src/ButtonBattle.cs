using UnityEngine;

/// <summary>
/// One level (difficulty) of the stage panel: its goal, and whether its star is earned, is the next
/// to fight for, or is still locked.
/// </summary>
public class ButtonBattle : MonoBehaviour
{
    public UILabel m_pobjLabelGoal;
    public UISprite m_pobjState;

    private int m_n32Level;

    public void SetLevel(int index)
    {
        m_n32Level = index;
    }

    public void Init(MapDataBase.StageData stageData, int stars)
    {
        if (m_n32Level >= stageData.LevelCount)
        {
            gameObject.SetActive(false);
            return;
        }
        m_pobjLabelGoal.text = stageData.GetLevel(m_n32Level).AchievementText;
        m_pobjState.spriteName = m_n32Level < stars ? "star_done" : (m_n32Level == stars ? "star_next" : "star_lock");
    }
}
