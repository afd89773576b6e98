using UnityEngine;

/// <summary>
/// A row of star marks: setStarNum shows the first n and hides the rest.
/// </summary>
public class StarNumManager : MonoBehaviour
{
    public GameObject[] m_szobjStars;

    public void setStarNum(int num)
    {
        if (m_szobjStars == null)
        {
            return;
        }
        for (int i = 0; i < m_szobjStars.Length; i++)
        {
            if (m_szobjStars[i] != null)
            {
                m_szobjStars[i].SetActive(i < num);
            }
        }
    }
}
