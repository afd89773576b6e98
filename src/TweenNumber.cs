using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The number on an HP or ATK label. StepTo counts the shown value to a target over the given
/// time (frame time) and then calls back; a step started while another runs takes over its
/// target, and every callback waiting on either is called when the value arrives.
/// </summary>
public class TweenNumber : MonoBehaviour
{
    const string m_cstrUnknown = "???";

    UILabel m_pobjLabel;
    int m_n32Max = 0;
    int m_n32Current = 0;
    int m_n32From = 0;
    int m_n32Target = 0;
    bool m_bUnknown = false;
    bool m_bStepping = false;
    float m_fElapsed = 0f;
    float m_fDuration = 0f;
    List<Callback> m_listDone = new List<Callback>();

    UILabel Label
    {
        get
        {
            if (m_pobjLabel == null)
            {
                m_pobjLabel = GetComponent<UILabel>();
            }
            return m_pobjLabel;
        }
    }

    public void SetMax(int max)
    {
        m_n32Max = max;
    }

    /// <summary>
    /// Shows the value at once; a running step ends on it instead of its old target.
    /// </summary>
    public void SetCurrent(int value)
    {
        m_n32Current = value;
        m_n32From = value;
        m_n32Target = value;
        m_bUnknown = false;
        Show();
    }

    /// <summary>
    /// Hides the number (the defender's HP in boss and thief battles); later steps keep counting
    /// the value without showing it.
    /// </summary>
    public void SetUnknown()
    {
        m_bUnknown = true;
        Show();
    }

    public void StepTo(int target, float seconds, Callback done)
    {
        m_n32From = m_n32Current;
        m_n32Target = target;
        m_fElapsed = 0f;
        m_fDuration = seconds;
        m_bStepping = true;
        if (done != null)
        {
            m_listDone.Add(done);
        }
    }

    void Show()
    {
        if (Label != null)
        {
            Label.text = m_bUnknown ? m_cstrUnknown : m_n32Current.ToString();
        }
    }

    void Update()
    {
        if (!m_bStepping)
        {
            return;
        }
        m_fElapsed += Time.deltaTime;
        if (m_fElapsed < m_fDuration)
        {
            m_n32Current = Mathf.RoundToInt(Mathf.Lerp(m_n32From, m_n32Target, m_fElapsed / m_fDuration));
            Show();
            return;
        }
        m_n32Current = m_n32Target;
        m_bStepping = false;
        Show();
        List<Callback> done = new List<Callback>(m_listDone);
        m_listDone.Clear();
        foreach (Callback cb in done)
        {
            cb();
        }
    }
}
