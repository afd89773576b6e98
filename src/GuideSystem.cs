/// <summary>
/// The tutorial: the screens report their events here and pass the wrapper a guide step may hold.
/// The steps themselves (dialogs, targets) are not part of the game data here, so no step is ever
/// started: the guide records where the player is and never holds a screen.
/// </summary>
public class GuideSystem : Singleton<GuideSystem>
{
    // InitGuideData has run for the signed-in player (after the main screen's start-up replies).
    private bool m_bDataReady;
    // A guide step is showing; the activity pop-up waits for the guide.
    private bool m_bRunning;
    private bool m_bHasEvent;
    private GuideCondition m_eLastEvent;
    private IUIWrapper m_objWrapper;

    public void InitGuideData()
    {
        m_bDataReady = true;
        m_bRunning = false;
    }

    // The beginner's battles are over (MapUI, GuideFinish): the guide goes on from its new data.
    public void guideDataNew()
    {
        m_bRunning = false;
    }

    public void OnEvent(GuideCondition condition)
    {
        OnEvent(condition, null);
    }

    // Events before the guide data is ready (or after Clear) are ignored.
    public void OnEvent(GuideCondition condition, IUIWrapper wrapper)
    {
        if (!m_bDataReady)
        {
            return;
        }
        m_bHasEvent = true;
        m_eLastEvent = condition;
        m_objWrapper = wrapper;
    }

    public bool IsShowActivityUI()
    {
        return !m_bRunning;
    }

    // Logout or a new login: forget the player's guide state.
    public void Clear()
    {
        m_bDataReady = false;
        m_bRunning = false;
        m_bHasEvent = false;
        m_eLastEvent = default(GuideCondition);
        m_objWrapper = null;
    }
}
