using UnityEngine;
using LitJson;

/// <summary>
/// One row of an event ranking (ActionRankView): rank, name and score; the player's own row (Belong 1) is marked.
/// </summary>
public class ActionRankItemView : MonoBehaviour
{
    public UILabel m_labelRank;
    public UILabel m_labelName;
    public UILabel m_labelValue;
    public UISprite m_spriteMine;

    public void Init(JsonData row)
    {
        m_labelRank.text = row["Rank"].ToString();
        m_labelName.text = row["Name"].ToString();
        m_labelValue.text = row["Value"].ToString();
        m_spriteMine.gameObject.SetActive(row["Belong"].ToString() == "1");
    }
}
