using UnityEngine;

/// <summary>
/// Root of the maze floor layer ("Maze/MazeShow"): the maze (map stage id) and floor that its
/// battles are fought on (BattleGround.StartMazeBattle posts both).
/// </summary>
public class MazeShow : MonoBehaviour
{
    public string MapID;
    public int Floor;
}
