// Stand-in for NGUI 2.x tweens (UITweener, TweenAlpha, TweenColor, TweenPosition): linear, played once, in frame time.
using UnityEngine;

// Concrete (NGUI 2's is abstract) so that a blank placeholder can stand for a field typed UITweener; alone it
// animates nothing.
public class UITweener : MonoBehaviour
{
    public delegate void OnFinished(UITweener tween);

    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;
    float mFactor;
    bool mForward = true;

    float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * (mForward ? 1f : -1f); }
    }

    // Plays towards the end value (forward) or back towards the start value, from where the tween stands.
    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    // Back to the start of the current direction.
    public void Reset()
    {
        mFactor = mForward ? 0f : 1f;
        OnUpdate(mFactor, false);
    }

    // Runs while enabled. At the end of the duration it takes the end value, then calls onFinished and sends
    // callWhenFinished (with the tween) to eventReceiver, and stops, as NGUI 2 does.
    void Update()
    {
        mFactor += amountPerDelta * Time.deltaTime;
        if ((mForward && mFactor >= 0.9999f) || (!mForward && mFactor <= 0.0001f))
        {
            mFactor = mForward ? 1f : 0f;
            OnUpdate(mFactor, true);
            if (onFinished != null)
            {
                onFinished(this);
            }
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
            enabled = false;
        }
        else
        {
            OnUpdate(mFactor, false);
        }
    }

    // Applies the tween at factor (0 = from, 1 = to).
    protected virtual void OnUpdate(float factor, bool isFinished)
    {
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    // The alpha of the first widget on this object or below it, as NGUI 2 fades.
    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null)
        {
            w.alpha = from + (to - from) * factor;
        }
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null)
        {
            w.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
                from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}
