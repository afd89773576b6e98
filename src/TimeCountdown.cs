using UnityEngine;

/// <summary>
/// A countdown label: setTime starts it at that many seconds, it counts down in frame time and shows
/// the time left (hh:mm:ss); NowTime is the whole seconds left.
/// </summary>
public class TimeCountdown : MonoBehaviour
{
    public UILabel m_labelTimeTxt;

    private float m_fTimeLeft;

    public int NowTime
    {
        get { return Mathf.CeilToInt(m_fTimeLeft); }
    }

    public void setTime(int seconds)
    {
        m_fTimeLeft = Mathf.Max(0, seconds);
        Show();
    }

    void Update()
    {
        if (m_fTimeLeft <= 0f)
        {
            return;
        }
        int before = NowTime;
        m_fTimeLeft = Mathf.Max(0f, m_fTimeLeft - Time.deltaTime);
        if (NowTime != before)
        {
            Show();
        }
    }

    void Show()
    {
        m_labelTimeTxt.text = Common.SecondToStrTime(NowTime);
    }
}
