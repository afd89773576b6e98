using UnityEngine;

/// <summary>
/// Base of the message boxes: the owner's callback gets the button's value when the box closes
/// (1 agree or OK, 0 cancel, unless a box says otherwise).
/// </summary>
public class MessageBox : MonoBehaviour
{
    public delegate void MessageBoxCallback(int ret);

    // The values TiptopCardDetails reports: a tap on the screen, the left or right button, a cancel.
    public enum CALLBACK_TYPE
    {
        SCREEN = 0,
        LEFT = 1,
        RIGHT = 2,
        TOGGLE_CANCEL = 3,
    }

    protected MessageBoxCallback m_pfunCallback;

    public void SetCallback(MessageBoxCallback cb)
    {
        m_pfunCallback = cb;
    }

    // Closes the box (when bDestroy) and reports a cancel once.
    public virtual void Cancel(bool bDestroy)
    {
        if (bDestroy)
        {
            UISystem.Instance.DestroyMessageBox(gameObject);
        }
        MessageBoxCallback cb = m_pfunCallback;
        m_pfunCallback = null;
        if (cb != null)
        {
            cb(0);
        }
    }

    // Destroys the box before the callback runs, as the boxes in src do.
    protected void CloseWithResult(int ret)
    {
        UISystem.Instance.DestroyMessageBox(gameObject);
        MessageBoxCallback cb = m_pfunCallback;
        m_pfunCallback = null;
        if (cb != null)
        {
            cb(ret);
        }
    }
}
