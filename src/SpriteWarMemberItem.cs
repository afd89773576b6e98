/*
 * Fills one ranking row from a JSON entry with the name, rank, level and count. The icon sprite
 * depends on showItem, and the head picture loads asynchronously from headId and sex.
 */
using UnityEngine;

public class SpriteWarMemberItem : MonoBehaviour {
    public UILabel m_LabelRank;
    public UILabel m_UserName;
    public UILabel m_UserLevel;
    public UITexture m_Icon;
    public UILabel m_Times;
    public UISprite m_type;
    void Start () {
	
	}
	
	void Update () {
	
	}

    public void Init(LitJson.JsonData data, bool showItem)
    {
        m_UserName.text = data["name"].ToString();
        m_LabelRank.text = data["rank"].ToString();
        m_UserLevel.text = "Level." + data["level"].ToString();
        m_Times.text = data["num"].ToString();
        // True marks the play-count ranking, false the damage ranking.
        if (showItem)
        {
            m_type.spriteName = "SpriteWar_AddTimes";
			
        }
        else
        {
            m_type.spriteName = "SpriteWar_Hurt";
        }
		ResourceSystem.Load(Common.GetCardHeadPath(data["headId"].ToString(), data["sex"].ToString()), item =>
        {
            m_Icon.mainTexture = item as Texture;
        });
    }
}
