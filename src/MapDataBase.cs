using System.Collections.Generic;
using LitJson;

/// <summary>
/// The map and stage catalogue, kept like the card catalogue (CardDataBase): loaded from the
/// on-device cache on construction and replaced by Refresh from mapstage.php?do=GetMapStageALL,
/// with stageNum = GameClient.m_n32MapStageNum (Data.Maps: maps {MapStageId, Stages}).
/// </summary>
public class MapDataBase : Singleton<MapDataBase>
{
    /// <summary>
    /// One stage: {MapStageDetailId, Levels: [level]}, a level per difficulty (star) in order.
    /// </summary>
    public class StageData
    {
        public class LevelData
        {
            // The goal that earns the level's star, and the hint shown until it is earned.
            public string AchievementText { get { return m_pobjData["AchievementText"].ToString(); } }
            public string Hint { get { return m_pobjData["Hint"].ToString(); } }

            JsonData m_pobjData;

            public LevelData(JsonData data)
            {
                m_pobjData = data;
            }
        }

        public string ID { get { return m_pobjData["MapStageDetailId"].ToString(); } }

        public int LevelCount
        {
            get { return m_listLevels.Count; }
        }

        JsonData m_pobjData;
        List<LevelData> m_listLevels = new List<LevelData>();

        public StageData(JsonData data)
        {
            m_pobjData = data;
            JsonData levels = data["Levels"];
            for (int i = 0; i < levels.Count; i++)
            {
                m_listLevels.Add(new LevelData(levels[i]));
            }
        }

        // index 0 is the first level.
        public LevelData GetLevel(int index)
        {
            return m_listLevels[index];
        }
    }

    const string m_cstrMapDatasKey = "AllMapStages";

    private bool m_bLoaded = false;
    Dictionary<string, StageData> m_dictStages = new Dictionary<string, StageData>();
    HttpClient.OnResponse m_pfunOnUpdated;

    public bool IsLoaded
    {
        get { return m_bLoaded; }
    }

    public MapDataBase()
    {
        if (DataBaseStorage.HasKey(m_cstrMapDatasKey))
        {
            JsonData maps = JsonMapper.ToObject(DataBaseStorage.GetString(m_cstrMapDatasKey));
            if (maps.IsArray && maps.Count > 0)
            {
                InitMapDatas(maps);
                m_bLoaded = true;
            }
        }
    }

    // Null for an unknown id.
    public StageData GetStageData(string stageID)
    {
        StageData stage;
        if (stageID != null && m_dictStages.TryGetValue(stageID, out stage))
        {
            return stage;
        }
        return null;
    }

    // The callbacks gathered until the reply all get it once, on failure too.
    public void Refresh(HttpClient.OnResponse callback)
    {
        m_pfunOnUpdated += callback;
        HttpClient.Instance.Request("mapstage.php?do=GetMapStageALL&stageNum=" + GameClient.Instance.m_n32MapStageNum, null, NetRGetAllMapStage);
    }

    void NetRGetAllMapStage(Response ret)
    {
        if (ret.Success)
        {
            JsonData maps = ret.Data["Maps"];
            InitMapDatas(maps);
            m_bLoaded = true;
            if (maps.IsArray && maps.Count > 0)
            {
                DataBaseStorage.SetString(m_cstrMapDatasKey, maps.ToJson());
            }
        }

        if (m_pfunOnUpdated != null)
        {
            HttpClient.OnResponse callbacks = m_pfunOnUpdated;
            m_pfunOnUpdated = null;
            callbacks(ret);
        }
    }

    void InitMapDatas(JsonData maps)
    {
        m_dictStages.Clear();
        for (int i = 0; i < maps.Count; i++)
        {
            JsonData stages = maps[i]["Stages"];
            for (int j = 0; j < stages.Count; j++)
            {
                StageData stage = new StageData(stages[j]);
                m_dictStages[stage.ID] = stage;
            }
        }
    }
}
