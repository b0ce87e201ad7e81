/*
 * Walls of the sketch plan hold endpoint GUIDs and resolve them lazily to AthenaPoint objects in
 * AthenaHouseLayoutSolution.current. Splitting replaces a wall in current.Walls with two new walls
 * at the same list position; merging is done by AthenaPoint.deleteCenterPoint. Both carry the old
 * wall's lock state to the new walls. Lookups by GUID or by endpoint pair are linear scans, and
 * equality uses GUID only.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 草图引擎的墙（中线）。StartingPoint/EndingPoint 为端点 GUID，StartingPointData/EndingPointData
/// 为端点对象（未设置时按 GUID 在当前户型中查找）。GUID 与 RoomWallDto 相同；GUID 相同即同一面墙。
/// </summary>
public class AthenaWall
{
    public string GUID;
    public string StartingPoint;
    public string EndingPoint;
    public ChangeWallLockType changeWallLock = ChangeWallLockType.Normal;
    [JsonIgnore]
    public Vector2 centerPoint;
    [JsonIgnore]
    public float otherWallAngle;

    /// <summary>
    /// Cached endpoint objects behind StartingPointData and EndingPointData.
    /// </summary>
    AthenaPoint startingPointData;
    AthenaPoint endingPointData;

    /// <summary>
    /// Distance in plan units within which a point counts as on the wall, and the minimum gap a
    /// split point must keep from either end.
    /// </summary>
    const float OnWallTolerance = 1f;

    public AthenaWall()
    {
        GUID = Guid.NewGuid().ToString();
    }

    public AthenaWall(RoomWallDto wall)
    {
        GUID = wall.gUID;
        StartingPoint = wall.BeginPointGUID;
        EndingPoint = wall.EndPointGUID;
    }

    [JsonIgnore]
    public AthenaPoint StartingPointData
    {
        get
        {
            // The cache is refreshed when empty or when StartingPoint was changed directly, so
            // writing the GUID string alone moves the wall's start. A GUID not in current gives
            // null and is looked up again on every read.
            if (startingPointData == null || startingPointData.GUID != StartingPoint)
            {
                startingPointData = AthenaPoint.getAthenaPointByGUID(StartingPoint);
            }
            return startingPointData;
        }
        set
        {
            startingPointData = value;
            // Setting the object also sets the GUID, which keeps the two in step.
            StartingPoint = value == null ? null : value.GUID;
        }
    }

    [JsonIgnore]
    public AthenaPoint EndingPointData
    {
        get
        {
            if (endingPointData == null || endingPointData.GUID != EndingPoint)
            {
                endingPointData = AthenaPoint.getAthenaPointByGUID(EndingPoint);
            }
            return endingPointData;
        }
        set
        {
            endingPointData = value;
            EndingPoint = value == null ? null : value.GUID;
        }
    }

    /// <summary>
    /// 新建墙（不加入户型）；guid 为空时生成新 GUID，template 不为空时沿用其锁定状态
    /// </summary>
    public static AthenaWall CreateWall(AthenaPoint start, AthenaPoint end, string guid = null, AthenaWall template = null)
    {
        // The wall is not added to current.Walls; callers do that.
        AthenaWall wall = new AthenaWall();
        if (!string.IsNullOrEmpty(guid))
        {
            wall.GUID = guid;
        }
        wall.StartingPointData = start;
        wall.EndingPointData = end;
        if (template != null)
        {
            wall.changeWallLock = template.changeWallLock;
        }
        return wall;
    }

    //连接两点的墙（不分方向）
    public static AthenaWall GetWallByPoints(string pointGUID1, string pointGUID2)
    {
        foreach (AthenaWall w in AthenaHouseLayoutSolution.current.Walls)
        {
            // Matches either direction and returns the first such wall.
            if (w != null && ((w.StartingPoint == pointGUID1 && w.EndingPoint == pointGUID2) || (w.StartingPoint == pointGUID2 && w.EndingPoint == pointGUID1)))
            {
                return w;
            }
        }
        return null;
    }

    public static AthenaWall GetAthenaWallByGUID(string guid)
    {
        if (string.IsNullOrEmpty(guid))
        {
            return null;
        }
        foreach (AthenaWall w in AthenaHouseLayoutSolution.current.Walls)
        {
            if (w != null && w.GUID == guid)
            {
                return w;
            }
        }
        return null;
    }

    public static void deleteAthenaWallByGUID(string guid)
    {
        AthenaWall wall = GetAthenaWallByGUID(guid);
        if (wall != null)
        {
            AthenaHouseLayoutSolution.current.Walls.Remove(wall);
        }
    }

    public double GetWallDis()
    {
        if (StartingPointData == null || EndingPointData == null)
        {
            return 0;
        }
        // Computed in double from the float coordinates; a wall with an unresolved endpoint has
        // length 0.
        double dx = (double)EndingPointData.X - StartingPointData.X, dz = (double)EndingPointData.Z - StartingPointData.Z;
        return Math.Sqrt(dx * dx + dz * dz);
    }

    //点是否在墙线上（含端点）
    public bool pointInWall(Vector2 point)
    {
        if (StartingPointData == null || EndingPointData == null)
        {
            return false;
        }
        // A point within OnWallTolerance of the segment counts as on it, endpoints included.
        return MathD.SegmentDistance(StartingPointData.toVector2(), EndingPointData.toVector2(), point) <= OnWallTolerance;
    }

    public void setStartAndEndPoint(AthenaPoint start, AthenaPoint end)
    {
        StartingPointData = start;
        EndingPointData = end;
    }

    /// <summary>
    /// 在 point 处把墙拆成两面（户型中以两面新墙替换此墙）；point 不在墙内部时不拆
    /// </summary>
    public bool SplitWallByPoint(AthenaPoint point)
    {
        // Unlike SplitWall, this does not add point to current.Points, and the part walls are only
        // reflected in the returned outcome.
        List<AthenaWall> parts;
        return SplitAt(point, out parts);
    }

    /// <summary>
    /// 在墙的中点加点，把墙拆成两面。newWalls 为原墙与两面新墙的 GUID，point 为新加的点
    /// </summary>
    public bool SplitWall(out List<string> newWalls, out AthenaPoint point)
    {
        newWalls = new List<string>();
        point = null;
        // Walls of length 2 or less are refused because their midpoint would be rejected by
        // SplitAt; for example, length 2 puts the midpoint exactly 1 from each end.
        if (StartingPointData == null || EndingPointData == null || GetWallDis() <= 2 * OnWallTolerance)
        {
            return false;
        }
        AthenaPoint center = AthenaPoint.CreatePoint(new Vector3((StartingPointData.X + EndingPointData.X) / 2, 0, (StartingPointData.Z + EndingPointData.Z) / 2));
        List<AthenaWall> parts;
        if (!SplitAt(center, out parts))
        {
            return false;
        }
        // The midpoint joins current.Points only after the split succeeded, so a failed split
        // leaves the plan untouched.
        AthenaHouseLayoutSolution.current.Points.Add(center);
        // newWalls lists the removed wall's GUID first, then the start-side part, then the
        // end-side part.
        newWalls.Add(GUID);
        foreach (AthenaWall w in parts)
        {
            newWalls.Add(w.GUID);
        }
        point = center;
        return true;
    }

    bool SplitAt(AthenaPoint point, out List<AthenaWall> parts)
    {
        parts = new List<AthenaWall>();
        AthenaPoint start = StartingPointData, end = EndingPointData;
        // Rejected cases: a missing point or endpoint, a point that is one of the ends, a point
        // off the wall, or one within OnWallTolerance of either end.
        if (point == null || start == null || end == null || point.GUID == start.GUID || point.GUID == end.GUID || !pointInWall(point.toVector2())
            || Vector2.Distance(point.toVector2(), start.toVector2()) <= OnWallTolerance || Vector2.Distance(point.toVector2(), end.toVector2()) <= OnWallTolerance)
        {
            return false;
        }
        List<AthenaWall> walls = AthenaHouseLayoutSolution.current.Walls;
        // Replacing at the same index keeps the wall order in current.Walls; a wall not in the
        // list just has its parts appended.
        int index = walls.IndexOf(this);
        // Both parts get new GUIDs and this wall's lock, while this wall object keeps its own
        // endpoints.
        parts.Add(CreateWall(start, point, null, this));
        parts.Add(CreateWall(point, end, null, this));
        if (index >= 0)
        {
            walls.RemoveAt(index);
            walls.InsertRange(index, parts);
        }
        else
        {
            walls.AddRange(parts);
        }
        return true;
    }

    public AthenaWall Clone()
    {
        AthenaWall w = new AthenaWall();
        w.GUID = GUID;
        // The clone shares the same endpoint objects rather than copying them and keeps the GUID,
        // so it equals the original.
        w.StartingPointData = StartingPointData;
        w.EndingPointData = EndingPointData;
        w.StartingPoint = StartingPoint;
        w.EndingPoint = EndingPoint;
        w.changeWallLock = changeWallLock;
        w.centerPoint = centerPoint;
        w.otherWallAngle = otherWallAngle;
        return w;
    }

    public override bool Equals(object obj)
    {
        AthenaWall other = obj as AthenaWall;
        return other != null && other.GUID == GUID;
    }

    public override int GetHashCode()
    {
        return GUID == null ? 0 : GUID.GetHashCode();
    }
}
