using System.Collections.Generic;

/// <summary>
/// The player's state on one map (UserData.Stages.GetMap), read from the stage records as they are
/// now: the stars of its stages, a pending counter-attack on any of them, and whether it is open
/// (the first map, or the map after one whose boss stage has been cleared).
/// </summary>
public class UserMap
{
    UserStages m_pobjStages;
    string m_strMapID;

    public UserMap(UserStages stages, string mapId)
    {
        m_pobjStages = stages;
        m_strMapID = mapId;
    }

    public bool isActive
    {
        get
        {
            MapDataBase.MapData[] maps = Singleton<MapDataBase>.Instance.MapArray;
            if (Singleton<MapDataBase>.Instance.GetMapData(m_strMapID) == null)
            {
                return false;
            }
            for (int i = 0; i < maps.Length; i++)
            {
                if (maps[i].ID == m_strMapID && i == 0)
                {
                    return true;
                }
                if (maps[i].Next == m_strMapID)
                {
                    foreach (MapDataBase.StageData stage in Singleton<MapDataBase>.Instance.GetMapStages(maps[i].ID))
                    {
                        if (stage.isBoss && m_pobjStages.GetStage(stage.ID) != null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    public int Star
    {
        get
        {
            int star = 0;
            foreach (UserStage stage in Records())
            {
                star += stage.Star;
            }
            return star;
        }
    }

    public bool hasCounter
    {
        get { return Records().Exists(stage => stage.hasCounter); }
    }

    List<UserStage> Records()
    {
        List<UserStage> records = new List<UserStage>();
        foreach (MapDataBase.StageData stage in Singleton<MapDataBase>.Instance.GetMapStages(m_strMapID))
        {
            UserStage record = m_pobjStages.GetStage(stage.ID);
            if (record != null)
            {
                records.Add(record);
            }
        }
        return records;
    }
}
