using UnityEngine;

/// <summary>
/// The in-game web page layer: Enter opens the page's address (no browser here, so the address is
/// shown); the back button closes the layer.
/// </summary>
public class WebViewBar : MonoBehaviour
{
    public UILabel m_labelUrl;

    private string m_strUrl = string.Empty;

    public void Enter(string url)
    {
        m_strUrl = url ?? string.Empty;
        m_labelUrl.text = m_strUrl;
        DebugLog.Log("WebViewBar: open " + m_strUrl);
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
