// Stand-in for NGUI 2.x input controls (UIInput, UICheckbox, UISlider): state, and the messages they send on a change.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    static UIInput sSelection;
    [SerializeField] string mText = "";
    public string defaultText = "";
    public int maxChars;
    // As NGUI 2: the label showing the typed text, the first one on or under the input when not set (a blank input gets one).
    public UILabel label;

    // Text beyond maxChars (when above 0) is cut off, as typing would have stopped there; the label shows it.
    public string text
    {
        get { return mText; }
        set
        {
            string v = value ?? "";
            mText = (maxChars > 0 && v.Length > maxChars) ? v.Substring(0, maxChars) : v;
            label = label ?? GetComponentInChildren<UILabel>() ?? GetComponent<UILabel>();
            if (label != null)
            {
                label.text = mText;
            }
        }
    }

    // One input at a time has the keyboard focus.
    public bool selected
    {
        get { return sSelection == this; }
        set
        {
            if (value)
            {
                sSelection = this;
            }
            else if (sSelection == this)
            {
                sSelection = null;
            }
        }
    }
}

public class UICheckbox : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;
    bool mChecked = true;
    bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set { Set(value); }
    }

    // As NGUI 2: Start applies startsChecked and reports it once.
    void Start()
    {
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    // As NGUI 2: a tap turns the box over.
    void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
        }
    }

    // Before Start a new state only becomes the starting state; after it, a change is sent with the new state.
    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
        }
        else if (mChecked != state)
        {
            mChecked = state;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    [SerializeField] float rawValue = 1f;

    // A change of value (clamped to 0..1) is sent with the new value; setting the same value sends nothing.
    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v < 0.001f)
            {
                v = 0f;
            }
            if (v == rawValue)
            {
                return;
            }
            rawValue = v;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
