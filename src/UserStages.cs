using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's stage records (UserData.Stages), from the Stages object of
/// mapstage.php?do=GetUserMapStages, keyed by stage id (MapStageDetailId).
/// </summary>
public class UserStages
{
    Dictionary<string, UserStage> m_dictStages = new Dictionary<string, UserStage>();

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
}
