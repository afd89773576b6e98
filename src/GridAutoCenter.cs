using UnityEngine;

/// <summary>
/// Lays its active children out in one row centred on its own origin (the stars of a card in a reward box or on a
/// stage), each keeping its z.
/// </summary>
public class GridAutoCenter : MonoBehaviour
{
    public float cellWidth = 40f;

    public void RefreshPosition()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            count += transform.GetChild(i).gameObject.activeSelf ? 1 : 0;
        }
        float x = -cellWidth * (count - 1) / 2f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(x, 0f, child.localPosition.z);
                x += cellWidth;
            }
        }
    }
}
