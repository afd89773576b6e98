using UnityEngine;

/// <summary>
/// Root of the maze floor layer ("Maze/MazeShow"): the maze (map stage id) and floor that its
/// battles are fought on (BattleGround.StartMazeBattle posts both).
/// </summary>
public class MazeShow : MonoBehaviour
{
    public string MapID;
    public int Floor;
    public StringIDLabel m_pobjLabelFloor;

    // The maze of that stage, entered on that floor.
    public void Init(string stageID, int layer)
    {
        MapID = Singleton<MapDataBase>.Instance.GetStageData(stageID).MapID;
        Floor = layer;
        m_pobjLabelFloor.stringID = "curLayer";
        m_pobjLabelFloor.Format(new string[] { layer.ToString() });
    }
}
