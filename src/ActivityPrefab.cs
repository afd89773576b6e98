using UnityEngine;

/// <summary>
/// The activity banner above the recharge packs: shows the downloaded banner image.
/// </summary>
public class ActivityPrefab : MonoBehaviour
{
    public UITexture m_texBanner;

    public void Init(Texture2D banner)
    {
        m_texBanner.mainTexture = banner;
    }
}
