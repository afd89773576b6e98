using UnityEngine;

/// <summary>
/// The hub's activeness panel (its child "Activeness"): Init opens it, the close button hides it
/// again for the next time.
/// </summary>
public class Activeness : MonoBehaviour
{
    public void Init()
    {
        gameObject.SetActive(true);
    }

    void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
