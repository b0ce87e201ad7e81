/*
 * Holds a wall segment between two 2D points under a freshly generated GUID; the constructor
 * copies both points' coordinates.
 */
using UnityEngine;

public class homeTempWall
{
    public homeTempWall(Vector2 p1V2, Vector2 p2V2)
    {
        p1 = new Vector2(p1V2.x, p1V2.y);
        p2 = new Vector2(p2V2.x, p2V2.y);
        GUID = System.Guid.NewGuid().ToString();
    }

    public string GUID
    {
        get;
        set;
    }

    public Vector2 p1
    {
        get;
        set;
    }

    public Vector2 p2
    {
        get;
        set;
    }
}
