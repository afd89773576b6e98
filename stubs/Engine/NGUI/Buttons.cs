// Stand-in for NGUI 2.x buttons (UIButtonColor, UIButton, UIButtonMessage): state and the message a click sends.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;

    // NGUI 2: a button without a tween target tints its own object.
    void Awake()
    {
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
    }
}

public class UIButton : UIButtonColor
{
    // In NGUI 2 this switches the button's collider (no collider, no clicks); here it is a plain flag.
    [SerializeField] bool mIsEnabled = true;

    public bool isEnabled
    {
        get { return mIsEnabled; }
        set { mIsEnabled = value; }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick)
        {
            Send();
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
        {
            Send();
        }
    }

    // As NGUI 2: functionName goes to target (its own object when none), with the button's object as the argument.
    void Send()
    {
        if (string.IsNullOrEmpty(functionName))
        {
            return;
        }
        GameObject to = target != null ? target : gameObject;
        to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
