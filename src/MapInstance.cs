using UnityEngine;

/// <summary>
/// The shown map's stages, one button "Stage_&lt;id&gt;" each with the stage's name and stars. A
/// stage is open when it has a record, is the first stage of its map, or is opened by a cleared
/// stage (its Next on the first clear, its NextBranch at full stars); a tap on an open stage opens it
/// (MapUI.LoadStage).
/// </summary>
public class MapInstance : MonoBehaviour
{
    private MapUI m_pobjMapUI;

    public void Init(MapUI mapUI)
    {
        m_pobjMapUI = mapUI;
        foreach (MapDataBase.StageData stage in Singleton<MapDataBase>.Instance.GetMapStages(mapUI.SelectMapID))
        {
            Transform button = transform.FindChild("Stage_" + stage.ID);
            UIButtonMessage message = button.GetComponent<UIButtonMessage>();
            message.target = gameObject;
            message.functionName = "OnClickStage";
            UILabel label = button.GetComponent<UILabel>();
            UserStage record = UserData.Instance.Stages.GetStage(stage.ID);
            if (!IsOpen(stage))
            {
                label.text = stage.Name + " (locked)";
            }
            else
            {
                label.text = stage.Name + " " + (record == null ? 0 : record.Star) + "/" + stage.LevelCount + (record != null && record.hasCounter ? " !" : "");
            }
        }
    }

    void OnClickStage(GameObject button)
    {
        string stageID = button.name.Substring("Stage_".Length);
        MapDataBase.StageData stage = Singleton<MapDataBase>.Instance.GetStageData(stageID);
        if (stage != null && IsOpen(stage))
        {
            m_pobjMapUI.LoadStage(stageID);
        }
    }

    bool IsOpen(MapDataBase.StageData stage)
    {
        UserStages stages = UserData.Instance.Stages;
        if (stages.GetStage(stage.ID) != null || stage.Rank == 0)
        {
            return true;
        }
        foreach (MapDataBase.StageData other in Singleton<MapDataBase>.Instance.GetMapStages(stage.MapID))
        {
            UserStage record = stages.GetStage(other.ID);
            if (record != null && (other.Next == stage.ID || (other.NextBranch == stage.ID && record.Star >= other.LevelCount)))
            {
                return true;
            }
        }
        return false;
    }
}
