/*
 * Represents a room corner point with double x/y coordinates and a soft-delete flag, and finds its
 * neighbours by scanning the program's wall list for walls that start or end at it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoomPointDto
{
    public RoomPointDto()
    {

    }
    /// <summary>
    /// DeleteStatus 1 marks a soft-deleted point, the same test used by RoomDto.getRoomPointV2s.
    /// </summary>
    public bool IsNullOrDeleted()
    {
        if (this == null || this.DeleteStatus == 1)
        {
            return true;
        }
        return false;
    }

    public RoomPointDto Clone()
    {
        return (RoomPointDto)this.MemberwiseClone();
    }
    /// <summary>
    /// Returns the GUID at the other end of each non-deleted wall in
    /// ShareMethods.currentProgramData.WallList that touches this point, without duplicates and in
    /// wall order. Example: walls A-B, C-A and a second A-B give [B, C] for point A.
    /// </summary>
    public List<string> GetAllRelationPointGUIDs()
    {
        List<string> re = new List<string>();

        foreach(RoomWallDto wall in ShareMethods.currentProgramData.WallList)
        {
            if (wall == null || wall.DeleteStatus == 1)
            {
                continue;
            }
            if (wall.BeginPointGUID == gUID && !re.Contains(wall.EndPointGUID))
            {
                re.Add(wall.EndPointGUID);
            }else if(wall.EndPointGUID == gUID && !re.Contains(wall.BeginPointGUID))
            {
                re.Add(wall.BeginPointGUID);
            }
        }

        return re;
    }

    /// <summary>
    /// Copies x, y and gUID from the scanned point and marks it not deleted; id and RoomDtoGuid
    /// stay null.
    /// </summary>
    public static RoomPointDto CreatePointByScaningPoint(ScanningPointDtoV2 v2)
    {
        RoomPointDto tempPointDto = new RoomPointDto()
        {
            x = v2.x ,
            y = v2.y,
            gUID = v2.gUID,
            DeleteStatus = 0
        };
        return tempPointDto;
    }

    public Vector2 MyV2()
    {
        // Narrows x and y from double to float.
        return new Vector2((float)this.x, (float)this.y);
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
    public double x
    {
        get;
        set;
    }
    public double y
    {
        get;
        set;
    }
    public string RoomDtoGuid
    {
        get;
        set;
    }
    public int DeleteStatus
    {
        get;
        set;
    }
    public bool changeXnum
    {
        get;
        set;
    }
    public bool changeYnum
    {
        get;
        set;
    }
}
