/*
 * Holds state shared by the event screens: the counts, price and buy flag from the server, the
 * current phase and boss, and references to the open main and map views.
 */
using UnityEngine;

/// <summary>
/// 小妖症模块的数据实体类
/// </summary>
public class SpriteWarModel {

    private static SpriteWarModel s_Instance = null;
    public int SpriteWarTimes;
    public SpriteWarMainView MainView;
    public SpriteWarMapView MapView;
    public int CanBuy;
    public int BuyCrash;
    public int TimeType;
    public int BossId;
    public LitJson.JsonData CurrentData;
    public int CurrentId = 1;
    /// <summary>
    /// The instance is created on first access and then kept for the rest of the run.
    /// </summary>
    public static SpriteWarModel Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new SpriteWarModel();
            }
            return s_Instance;
        }
    }
}
