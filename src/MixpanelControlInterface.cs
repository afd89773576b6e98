/*
 * Keeps one persistent MonoBehaviour, reached through Instance, that builds LitJson JsonData
 * objects from the current player's profile in UserData.Instance.Info and the game version in
 * GameClient. Each builder does nothing while Info is null. SendEvent defers to SendUserData,
 * which also skips low-level players. The card and map maxima read there are public fields that
 * other code sets on the shared instance.
 */
using UnityEngine;
using LitJson;

public class MixpanelControlInterface : MonoBehaviour
{
  public int fiveCardMaxNum;
  public int cardMaxNum;
  public string mapMaxID;
    public string Token_BB = "MIXPANEL_TOKEN_BB";
    public string Token_WP8 = "MIXPANEL_TOKEN_WP8";
    public string Token_Android = "MIXPANEL_TOKEN_ANDROID";
    public string DistinctID = "asdfdd";

    static MixpanelControlInterface _instance = null;

    /// <summary>
    /// Lazily resolves the singleton by reusing a component already in the scene or adding one to a
    /// new GameObject, then renames that object and keeps it across scene loads; the lookup reruns
    /// only while _instance is null.
    /// </summary>
    public static MixpanelControlInterface Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MixpanelControlInterface)) as MixpanelControlInterface;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<MixpanelControlInterface>();
                }
                _instance.gameObject.name = "MixpanelControl";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    void Awake() {}

    /// <summary>
    /// Whatever name is passed, the result is the same profile snapshot built by SendUserData.
    /// </summary>
    public void SendEvent(string name)
    {
        string temp=name;
        SendUserData();
    }
    public void SendUserCreatData()
    {
        if (UserData.Instance.Info!=null)
        {
            JsonData data1 = new JsonData();
            
            data1["UserId"] = UserData.Instance.Info.UID;
            data1["$name"] = UserData.Instance.Info.NickName;
            data1["$Version"] = GameClient.Instance.m_strGameVersion;
            // Local time on a 24-hour clock with a literal T separator and no zone offset.
            data1 ["$created"] = System.DateTime.Now.ToString ("yyyy-MM-ddTHH:mm:ss");
        }
    }

    /// <summary>
    /// The amount is nested one level, so 50 yields {"$add":{"Coins Gathered":50}}; the cash and
    /// ticket builders below follow the same shape.
    /// </summary>
    public void SendCostCoinsData(int num)
    {
        if (UserData.Instance.Info!=null)
        {
            JsonData data1 = new JsonData();
            data1["Coins Gathered"]=num;
            JsonData data2 = new JsonData();
            data2["$add"] = data1;
        }
    }
    public void SendCostCashData(int num)
    {
        if (UserData.Instance.Info!=null)
        {
            
            JsonData data1 = new JsonData();
            data1["Cash Gathered"]=num;
            JsonData data2 = new JsonData();
            data2["$add"] = data1;
        }
    }
    public void SendCostTicketData(int num)
    {
        if (UserData.Instance.Info!=null)
        {
            
            JsonData data1 = new JsonData();
            data1["Ticket Gathered"]=num;
            JsonData data2 = new JsonData();
            data2["$add"] = data1;
        }
    }
    public void SendUserData()
    {
        if (UserData.Instance.Info!=null)
        {
						// Level 7 returns here, while level 8 goes on to build the snapshot.
						if (UserData.Instance.Info.Level<=7) {
							return;

						}
            JsonData data1 = new JsonData();
            data1["UserId"]=UserData.Instance.Info.UID;
            
            data1["Level"]=UserData.Instance.Info.Level;
            data1["Coins"]=UserData.Instance.Info.Coins;
            // Cash is stored under the key Gems, and Ticket under Ticks.
            data1["Gems"]=UserData.Instance.Info.Cash;
            data1["Ticks"]=UserData.Instance.Info.Ticket;
            data1["$name"] = UserData.Instance.Info.NickName;
            data1["$Version"] = GameClient.Instance.m_strGameVersion;
            data1["Energy"]=UserData.Instance.Info.Energy;
      // These read through Instance, so they take whatever values were last assigned on the shared
      // singleton.
      data1["fiveCardMaxNum"] = Instance.fiveCardMaxNum;
      data1["cardMaxNum"] = Instance.cardMaxNum;
      data1["mapMaxID"] = Instance.mapMaxID;
        }
    }
}
