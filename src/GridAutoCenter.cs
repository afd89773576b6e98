using UnityEngine;

/// <summary>
/// Lays its children out in a row, m_fSpacing apart, centred on its own position.
/// </summary>
public class GridAutoCenter : MonoBehaviour
{
    public float m_fSpacing = 40f;

    public void RefreshPosition()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform child = transform.GetChild(i);
            child.localPosition = new Vector3((i - (count - 1) / 2f) * m_fSpacing, 0, child.localPosition.z);
        }
    }
}
