using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's stage records (UserData.Stages), from the Stages object of
/// mapstage.php?do=GetUserMapStages, keyed by stage id (MapStageDetailId).
/// </summary>
public class UserStages
{
    Dictionary<string, UserStage> m_dictStages = new Dictionary<string, UserStage>();

    // 1 when the ten-times explore is open to the player (ExploreOneKey of the reply).
    public int ExploreOneKey { get; set; }

    public UserStages(JsonData stages)
    {
        foreach (string stageId in stages.Keys)
        {
            m_dictStages[stageId] = new UserStage(stages[stageId]);
        }
    }

    // Null for a stage the player has no record on.
    public UserStage GetStage(string stageId)
    {
        UserStage stage;
        if (stageId != null && m_dictStages.TryGetValue(stageId, out stage))
        {
            return stage;
        }
        return null;
    }

    // The record of a stage cleared for the first time.
    public UserStage CreateStage(string stageId)
    {
        UserStage stage = new UserStage();
        m_dictStages[stageId] = stage;
        return stage;
    }

    // Never null: a map the catalogue doesn't know is a locked map without stars.
    public UserMap GetMap(string mapId)
    {
        return new UserMap(this, mapId);
    }
}
