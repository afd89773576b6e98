using UnityEngine;
using LitJson;

/// <summary>
/// The menu of a neutral point (force 5) next to the player's side, opened by a tap on the point (WarPoint).
/// </summary>
public class CountryFourMenu : MonoBehaviour
{
    public UILabel m_pobjName;

    public void initInfo(JsonData mapObj, int mapId)
    {
        m_pobjName.text = mapObj["point_name"].ToString();
    }
}
