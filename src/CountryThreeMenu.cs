using UnityEngine;
using LitJson;

/// <summary>
/// The menu of a force's point next to the player's side, or of the player's own point, opened by a tap on the point (WarPoint).
/// </summary>
public class CountryThreeMenu : MonoBehaviour
{
    public UILabel m_pobjName;

    public void initInfo(JsonData mapObj, int mapId)
    {
        m_pobjName.text = mapObj["point_name"].ToString();
    }
}
