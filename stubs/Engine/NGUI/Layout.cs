// Stand-in for NGUI 2.x layout and scrolling (UIGrid, UITable, UIPanel, UIDraggablePanel, SpringPanel, UICenterOnChild,
// UIAnchor): positions are set plainly through localPosition, nothing is drawn or clipped.
using System;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    // NGUI 2 defaults this to false; here the children are ordered by name unless it is turned off (the game's
    // grids are sorted: it names their items with zero-padded numbers).
    public bool sorted = true;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Lays the active children out in a row (wrapping every maxPerLine into rows below), keeping each one's z.
    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in NGUITools.ActiveChildren(transform, sorted))
        {
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public Vector2 padding;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Stacks the active children downwards in name order, padding around each; a child's height is its localScale.y
    // (the NGUI 2 widget size), there being no rendered bounds to measure.
    public void Reposition()
    {
        float offset = 0f;
        foreach (Transform t in NGUITools.ActiveChildren(transform, true))
        {
            t.localPosition = new Vector3(padding.x, -(offset + padding.y), t.localPosition.z);
            offset += Math.Abs(t.localScale.y) + padding.y * 2f;
        }
    }
}

public class UIPanel : MonoBehaviour
{
    // Centre x, centre y, width, height of the clipped area.
    [SerializeField] Vector4 mClipRange;

    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    // There are no content bounds without rendering, so nothing is ever out of bounds: nothing moves.
    public bool RestrictWithinBounds(bool instant)
    {
        return false;
    }

    // As NGUI 2: moves the content and shifts the panel's clip range back, so the view stays where it is.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= relative.x;
            cr.y -= relative.y;
            panel.clipRange = cr;
        }
    }

    // Would scroll the content back to its top-left by its bounds; with no bounds the position is left as it is.
    public void ResetPosition()
    {
    }
}

// Only the nested delegate is used (the game's CardLoop reports the end of a drag through it).
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
}

public class UICenterOnChild : MonoBehaviour
{
    // The active child nearest the panel's centre (this object's parent space origin): the one NGUI would have
    // sprung to the centre.
    public GameObject centeredObject
    {
        get
        {
            GameObject nearest = null;
            float best = float.MaxValue;
            foreach (Transform t in NGUITools.ActiveChildren(transform, false))
            {
                Vector3 p = transform.localPosition + t.localPosition;
                float d = p.x * p.x + p.y * p.y;
                if (d < best)
                {
                    best = d;
                    nearest = t.gameObject;
                }
            }
            return nearest;
        }
    }
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset;
}
