using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Plays a battle record on the "Battle/BattleGround" layer, beside BattleGround and Action. Play
/// takes the reply's Data["Battle"]: an array of action objects (Opp, UUID, Value, Target), where
/// nested arrays (one per round) are played in document order. Each action goes to Action.Begin,
/// and the next one starts on the frame after Action reports OnActionFinish. When the last action
/// has finished, BattleGround.OnPlayerFinish is called.
/// </summary>
public class BattleRecordPlayer : MonoBehaviour
{
    /// <summary>
    /// Handed to the guide through BattleGround.Wrapper: while the guide holds it paused, the
    /// current action plays out but the next one does not start.
    /// </summary>
    class RecordPlayerWrapper : IUIWrapper
    {
        public bool m_bPaused = false;
        public void Pause() { m_bPaused = true; }
        public void Resume() { m_bPaused = false; }
        public bool IsPaused() { return m_bPaused; }
        public void Control(string msg) { }
    }

    RecordPlayerWrapper m_pobjWrapper = new RecordPlayerWrapper();
    List<JsonData> m_listActions = new List<JsonData>();
    int m_n32Index = 0;
    bool m_bPlaying = false;
    bool m_bWaitingAction = false;

    public IUIWrapper Wrapper
    {
        get { return m_pobjWrapper; }
    }

    /// <summary>
    /// Starts the record from its first action. Nothing starts inside this call: the first action
    /// begins on the next frame, after the caller has raised its guide event with Wrapper. The
    /// playback speed is the player's TimeSpeed setting; ShowResult puts the time scale back to 1.
    /// </summary>
    public void Play(JsonData record)
    {
        m_listActions.Clear();
        CollectActions(record);
        m_n32Index = 0;
        m_bWaitingAction = false;
        m_bPlaying = true;
        if (UserSettings.TimeSpeed > 0)
        {
            Time.timeScale = UserSettings.TimeSpeed;
        }
    }

    /// <summary>
    /// Action's report that the current action has finished. A report with no action running (one
    /// still in flight when the record was skipped) is ignored.
    /// </summary>
    public void OnActionFinish()
    {
        if (!m_bWaitingAction)
        {
            return;
        }
        m_bWaitingAction = false;
    }

    /// <summary>
    /// Stops playback for good (the battle was skipped): no further action starts and
    /// OnPlayerFinish is not called for this record.
    /// </summary>
    public void Pause()
    {
        m_bPlaying = false;
        m_bWaitingAction = false;
    }

    void CollectActions(JsonData data)
    {
        if (data == null)
        {
            return;
        }
        if (data.IsArray)
        {
            for (int i = 0; i < data.Count; i++)
            {
                CollectActions(data[i]);
            }
        }
        else if (data.IsObject && data.ContainsKey("Opp"))
        {
            m_listActions.Add(data);
        }
        else
        {
            DebugLog.LogWarning("Battle record entry skipped: " + data.ToJson());
        }
    }

    void Update()
    {
        if (!m_bPlaying || m_bWaitingAction || m_pobjWrapper.IsPaused())
        {
            return;
        }
        if (m_n32Index < m_listActions.Count)
        {
            JsonData action = m_listActions[m_n32Index++];
            m_bWaitingAction = true;
            GetComponent<Action>().Begin(action);
        }
        else
        {
            m_bPlaying = false;
            GetComponent<BattleGround>().OnPlayerFinish();
        }
    }

    void OnDestroy()
    {
        Time.timeScale = 1.0f;
    }
}
