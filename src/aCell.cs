/*
 * Holds one grid cell's state: X and Y (default -1), four flags, a world position and four wall
 * flags. reset clears everything except the coordinates.
 */
using UnityEngine;

public class aCell : MonoBehaviour
{

    private int x = -1;
    private int y = -1;
    public int X
    {
        get{ return x; }
        set{ x = value; }
    }
    public int Y
    {
        get{ return y; }
        set{ y = value; }
    }

    public bool isVisited;
    public bool isRightWay;
    public bool hasPowerUp;
    public bool hasEnemy;
    public Vector3 realWorldPosition;
    /// <summary>
    /// Four entries, indexed 0 to 3.
    /// </summary>
    public bool[] walls = new bool[4];

    public void reset()
    {
        isVisited = false;
        isRightWay = false;
        hasPowerUp = false;
        hasEnemy = false;
        realWorldPosition = Vector3.zero;
        walls[0] = false;
        walls[1] = false;
        walls[2] = false;
        walls[3] = false;
    }
}
