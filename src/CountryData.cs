using UnityEngine;
using LitJson;

// The player's country-war state. Info stays null until the country-war data has been received; the chat uses
// it for the force channel ("Country_<force_id>"). Its requests report to the open country-war map
// (CountryWarInterface) by broadcast, as UserData's do.
public class CountryData
{
    public class CountryInfo
    {
        public int force_id;    // the player's own force, 1..4
        public int surplustime; // seconds the war has left, < 0 = no end
        public JsonData resource;   // "1".."4": each force's resources
        public JsonData wealth;     // the player's gift points
        public int cd_time;     // seconds of cooldown left
        public JsonData my_buff_info;   // seconds left of each buff slot (4)
        public int battle_win;
        public int battle_dead;
        public int medal;
        public int fight_status;    // 0 none, 1 defending or entering, 2 attacking
        public int current_id;  // the point the player is at
        public JsonData map;    // point id → {point_name, force_id, around, link, value, ishome}
        public int left_life;   // 0..3
        public JsonData buff_info;  // buff id "1".."4" → the buff (CountryWarBufferVo's fields)
        public CountryWarBufferVo[] m_buffVoArray;  // the buffs by slot

        // The map's buff slots hold the buffs of these ids (OnBuffCDUpdateByChat maps them the same way).
        static readonly string[] s_slotBuffIds = { "2", "1", "4", "3" };

        public CountryInfo(JsonData data)
        {
            force_id = Int(data["force_id"]);
            surplustime = Int(data["surplustime"]);
            resource = data["resource"];
            wealth = data["wealth"];
            cd_time = Int(data["cd_time"]);
            my_buff_info = data["my_buff_info"];
            battle_win = Int(data["battle_win"]);
            battle_dead = Int(data["battle_dead"]);
            medal = Int(data["medal"]);
            fight_status = Int(data["fight_status"]);
            current_id = Int(data["current_id"]);
            map = data["map"];
            left_life = Int(data["left_life"]);
            buff_info = data["buff_info"];
            m_buffVoArray = new CountryWarBufferVo[s_slotBuffIds.Length];
            for (int i = 0; i < s_slotBuffIds.Length; i++)
            {
                m_buffVoArray[i] = JsonMapper.ToObject<CountryWarBufferVo>(buff_info[s_slotBuffIds[i]].ToJson());
            }
        }

        static int Int(JsonData value)
        {
            return int.Parse(value.ToString());
        }
    }

    private static CountryData s_instance;

    public static CountryData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new CountryData();
            }
            return s_instance;
        }
    }

    public CountryInfo Info;
    // The player has just entered a point and is settling there (the map's tip says so).
    public bool is_going;
    // An attack is under way; a full map refresh lifts it.
    public bool atk_lock;
    // Set to 1 by the arena's entry to the war; every map reply refreshes the whole map, so nothing reads it here.
    public int _mapAct;

    // The war's state for the map; a failed reply takes the player off the map.
    public void RequestGoCountryWar()
    {
        HttpClient.Instance.Request(Url.FORCEFIGHT_GOCOUNTRYWAR, null, delegate(Response res)
        {
            if (res.NetError || !res.Success)
            {
                UISystem.Instance.BroadcastMessage("FaileBack");
                return;
            }
            Info = new CountryInfo(res.Data);
            UISystem.Instance.BroadcastMessage("countryWarMapUpdate", 0);
        });
    }

    // Ends the cooldown for gems.
    public void RequestBuyCDTime()
    {
        HttpClient.Instance.Request(Url.FORCEFIGHT_BUYCDTIME, null, delegate(Response res)
        {
            if (res.Success)
            {
                UISystem.Instance.BroadcastMessage("OnBuyCDsOk");
            }
        });
    }

    // Buys a buff, paid in gems (currency 1) or gift points (2).
    public void RequestAddBuff(int currency, int buffId, int cost, Callback onOk)
    {
        WWWForm form = new WWWForm();
        form.AddField("Currency", currency);
        form.AddField("BuffId", buffId);
        form.AddField("Cost", cost);
        HttpClient.Instance.Request(Url.FORCEFIGHT_ADDBUFF, form, delegate(Response res)
        {
            if (res.Success)
            {
                onOk();
            }
        });
    }
}
