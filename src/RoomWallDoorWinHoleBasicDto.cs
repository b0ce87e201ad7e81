/*
 * Fields shared by wall openings such as doors: the host wall GUID and the offset from the wall
 * start, an optional back wall and its offset, size and flip strings, the floor margin, a product
 * ID and flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomWallDoorWinHoleBasicDto
{
    public RoomWallDoorWinHoleBasicDto()
    {

    }
    public string id
    {
        get;
        set;
    }
    public string gUID
    {
        get;
        set;
    }
    public string wallGUID
    {
        get;
        set;
    }
    public string name
    {
        get;
        set;
    }

    public double distanceFromStart
    {
        get;
        set;
    }
    public bool isGaiaDefault
    {
        get;
        set;
    }

    public string backWallGUID
    {
        get;
        set;
    }
    public double backWallDistanceFromStart
    {
        get;
        set;
    }

    public string originalSize
    {
        get;
        set;
    }
    public string realSize
    {
        get;
        set;
    }
    public string FlipStatus
    {
        get;
        set;
    }
    public double marginFloor
    {
        get;
        set;
    }
    public string doorProductID
    {
        get;
        set;
    }
    public int isMaterial
    {
        get;
        set;
    }
    public int DeleteStatus
    {
        get;
        set;
    }
    public bool isMiniVersion
    {
        get;
        set;
    }
    public bool RenderCanPassLight
    {
        get;
        set;
    }//是否能透光

    /// <summary>
    /// Created empty per instance. MemberwiseClone in subclasses shares this list rather than
    /// copying it.
    /// </summary>
    public List<RoomProductMiniModelChangeMat> miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
}
