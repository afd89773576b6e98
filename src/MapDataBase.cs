using System.Collections.Generic;
using LitJson;

/// <summary>
/// The map and stage catalogue, kept like the card catalogue (CardDataBase): loaded from the
/// on-device cache on construction and replaced by Refresh from mapstage.php?do=GetMapStageALL,
/// with stageNum = GameClient.m_n32MapStageNum (Data.Maps: maps {MapStageId, Name, Reward, Next,
/// Stages}).
/// </summary>
public class MapDataBase : CachedDataBase<MapDataBase>
{
    /// <summary>
    /// One map: its stages, the coins its full stars are worth (Reward) and the map after it (Next).
    /// </summary>
    public class MapData
    {
        public string ID { get { return m_pobjData["MapStageId"].ToString(); } }
        public string Name { get { return m_pobjData["Name"].ToString(); } }
        public int Reward { get { return int.Parse(m_pobjData["Reward"].ToString()); } }
        public string Next { get { return m_pobjData["Next"].ToString(); } }
        // The map's place in the catalogue, which is also its button's index.
        public int Rank { get; private set; }
        // Every level of every stage holds one star.
        public int StarMax { get; private set; }

        JsonData m_pobjData;

        public MapData(JsonData data, int rank, int starMax)
        {
            m_pobjData = data;
            Rank = rank;
            StarMax = starMax;
        }
    }

    /// <summary>
    /// One stage: {MapStageDetailId, Name, Type (0 stage, 1 boss, 2 maze), Next, NextBranch (the
    /// stages its first clear and its full stars open; "0" none), DialoguePrev, DialoguePost (the
    /// lines told before its first fight and after its first clear), Levels: [level]}, a level per
    /// difficulty (star) in order.
    /// </summary>
    public class StageData
    {
        public class LevelData
        {
            // The energy a fight and an explore of this level cost.
            public int Energy { get { return int.Parse(m_pobjData["Energy"].ToString()); } }
            public int EnergyExplore { get { return int.Parse(m_pobjData["EnergyExplore"].ToString()); } }
            // The goal that earns the level's star, and the id of its lost fight's tip ("hint" + id).
            public string AchievementText { get { return m_pobjData["AchievementText"].ToString(); } }
            public string Hint { get { return m_pobjData["Hint"].ToString(); } }

            JsonData m_pobjData;

            public LevelData(JsonData data)
            {
                m_pobjData = data;
            }
        }

        public string ID { get { return m_pobjData["MapStageDetailId"].ToString(); } }
        public string Name { get { return m_pobjData["Name"].ToString(); } }
        public bool isBoss { get { return m_pobjData["Type"].ToString() == "1"; } }
        public bool isMaze { get { return m_pobjData["Type"].ToString() == "2"; } }
        public string Next { get { return m_pobjData["Next"].ToString(); } }
        public string NextBranch { get { return m_pobjData["NextBranch"].ToString(); } }
        public List<string> DialoguePrev { get; private set; }
        public List<string> DialoguePost { get; private set; }
        // The map the stage is on, and its place there.
        public string MapID { get; private set; }
        public int Rank { get; private set; }

        public int LevelCount
        {
            get { return m_listLevels.Count; }
        }

        JsonData m_pobjData;
        List<LevelData> m_listLevels = new List<LevelData>();

        public StageData(JsonData data, string mapId, int rank)
        {
            m_pobjData = data;
            MapID = mapId;
            Rank = rank;
            DialoguePrev = Lines(data["DialoguePrev"]);
            DialoguePost = Lines(data["DialoguePost"]);
            JsonData levels = data["Levels"];
            for (int i = 0; i < levels.Count; i++)
            {
                m_listLevels.Add(new LevelData(levels[i]));
            }
        }

        static List<string> Lines(JsonData lines)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < lines.Count; i++)
            {
                list.Add(lines[i].ToString());
            }
            return list;
        }

        // index 0 is the first level.
        public LevelData GetLevel(int index)
        {
            return m_listLevels[index];
        }
    }

    Dictionary<string, StageData> m_dictStages = new Dictionary<string, StageData>();
    List<MapData> m_listMaps = new List<MapData>();

    public MapDataBase() : base("AllMapStages", "Maps")
    {
    }

    public MapData[] MapArray
    {
        get { return m_listMaps.ToArray(); }
    }

    // Null for an unknown id.
    public MapData GetMapData(string mapID)
    {
        return m_listMaps.Find(map => map.ID == mapID);
    }

    // The map's stages in order.
    public List<StageData> GetMapStages(string mapID)
    {
        List<StageData> stages = new List<StageData>(m_dictStages.Values);
        return stages.FindAll(stage => stage.MapID == mapID);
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

    protected override string RequestPath
    {
        get { return "mapstage.php?do=GetMapStageALL&stageNum=" + GameClient.Instance.m_n32MapStageNum; }
    }

    protected override void Init(JsonData maps)
    {
        m_dictStages.Clear();
        m_listMaps.Clear();
        for (int i = 0; i < maps.Count; i++)
        {
            JsonData stages = maps[i]["Stages"];
            string mapId = maps[i]["MapStageId"].ToString();
            int starMax = 0;
            for (int j = 0; j < stages.Count; j++)
            {
                StageData stage = new StageData(stages[j], mapId, j);
                m_dictStages[stage.ID] = stage;
                starMax += stage.LevelCount;
            }
            m_listMaps.Add(new MapData(maps[i], i, starMax));
        }
    }
}
