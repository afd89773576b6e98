using UnityEngine;
using LitJson;

/// <summary>
/// One strategy record of a stage ("GUI/MapStage/Prefabs/ButtonStageRecord"): who won the level
/// (NickName, Level) and the record's replay (Url); a tap replays it on the battle layer.
/// </summary>
public class ButtonStageRecord : MonoBehaviour
{
    public UILabel m_pobjLabelName;
    public UILabel m_pobjLabelLevel;
    public UILabel m_pobjLabelStar;

    private string m_strUrl;

    public void Init(JsonData record, int star)
    {
        m_pobjLabelName.text = record["NickName"].ToString();
        m_pobjLabelLevel.text = "LV." + record["Level"].ToString();
        m_pobjLabelStar.text = star.ToString();
        m_strUrl = record["Url"].ToString();
    }

    void OnClick()
    {
        UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer)
        {
            layer.GetComponent<BattleGround>().StartStageRecord(m_strUrl, null);
        });
    }
}
