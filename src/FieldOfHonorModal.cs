/*
 * Holds Field of Honor state that is shared across screens, in one lazily created instance: the
 * open main view, league ids and data, bet logs, and the ShowMovePic flag that blocks tab switches
 * and buttons.
 */
using UnityEngine;
using LitJson;

public class FieldOfHonorModal
{
	public FieldOfHonorMainView mainView;

    public string LeagueNextCondition;
    public string LeagueNextId;

    public string LeagueCurrentId;
    public JsonData LeagueCurrendData;

    public JsonData LeagueNextData;

    public JsonData[] BetLogs;

    public JsonData[] BetOldLogs;
    public JsonData CurrentBetLogs;
    public JsonData CurrentBetHistoryLogs;

    public bool ShowMovePic;

    static FieldOfHonorModal s_Instance = null;
    public static FieldOfHonorModal Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new FieldOfHonorModal();
            }
            return s_Instance;
        }
    }

   
}
