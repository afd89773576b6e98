using UnityEngine;

/// <summary>
/// One map's button in the map screen's selector. A locked button does nothing; an open one shows
/// its map when tapped (MapUI.LoadMap), and the shown map's button is highlighted.
/// </summary>
public class ButtonMap : MonoBehaviour
{
    public UISprite m_pobjBackground;
    public GameObject m_pobjLock;

    private MapUI m_pobjMapUI;

    public string ID { get; set; }

    public void SetUnLock(MapUI mapUI)
    {
        m_pobjMapUI = mapUI;
        m_pobjLock.SetActive(false);
    }

    // The map opened by a first boss clear: the same as an open button.
    public void UnLock(MapUI mapUI)
    {
        SetUnLock(mapUI);
    }

    public void OnSelected(bool selected)
    {
        m_pobjBackground.spriteName = selected ? "map_button_selected" : "map_button";
    }

    void OnClick()
    {
        if (m_pobjMapUI != null)
        {
            m_pobjMapUI.LoadMap(ID);
        }
    }
}
