/*
 * Points of the sketch plan live in AthenaHouseLayoutSolution.current, and every static lookup and
 * delete here is a linear scan of that shared list. Connectivity is not read from the point's own
 * caches: getRelationWalls rescans current.Walls on each call, and getRelationPoints,
 * getOtherRelationWall and the split-point merge build on it. Equality and hashing use only GUID,
 * so a Clone, or a point rebuilt from its DTO, counts as the same point in Contains and Remove.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 草图引擎的点。X/Z 为平面坐标（对应 RoomPointDto 的 x/y），GUID 与 RoomPointDto 相同；
/// 两个点 GUID 相同即视为同一点。
/// </summary>
public class AthenaPoint
{
    public string GUID;
    public float X;
    public float Z;
    public ChangeWallLockType changePointLock = ChangeWallLockType.Normal;

    /// <summary>以此点为起点的墙（setStartPointWall 时刷新）</summary>
    [JsonIgnore]
    public List<AthenaWall> startPointWall = new List<AthenaWall>();
    /// <summary>以此点为终点的墙（setEndPointWall 时刷新）</summary>
    [JsonIgnore]
    public List<AthenaWall> endPointWall = new List<AthenaWall>();

    /// <summary>
    /// Each new point gets a fresh GUID; CreatePoint and Clone both start from this constructor,
    /// and Clone then overwrites the GUID.
    /// </summary>
    public AthenaPoint()
    {
        GUID = Guid.NewGuid().ToString();
    }

    public AthenaPoint(RoomPointDto point)
    {
        GUID = point.gUID;
        X = (float)point.x;
        Z = (float)point.y;
    }

    public static AthenaPoint CreatePoint(Vector3 position)
    {
        AthenaPoint point = new AthenaPoint();
        point.X = position.x;
        point.Z = position.z;
        return point;
    }

    public static AthenaPoint getAthenaPointByGUID(string guid)
    {
        if (string.IsNullOrEmpty(guid))
        {
            return null;
        }
        // Returns the first match, so a duplicate GUID further down the list is never reached.
        foreach (AthenaPoint p in AthenaHouseLayoutSolution.current.Points)
        {
            if (p != null && p.GUID == guid)
            {
                return p;
            }
        }
        return null;
    }

    //删除点及仍连在点上的墙
    public static void deleteAthenaPointByGUID(string guid)
    {
        AthenaPoint point = getAthenaPointByGUID(guid);
        if (point == null)
        {
            return;
        }
        // Walls go first, while the point is still listed; getRelationWalls returns a new list, so
        // removing from current.Walls inside this loop does not disturb the iteration.
        foreach (AthenaWall w in point.getRelationWalls())
        {
            AthenaHouseLayoutSolution.current.Walls.Remove(w);
        }
        AthenaHouseLayoutSolution.current.Points.Remove(point);
    }

    public void SetPointByXY(float x, float y)
    {
        X = x;
        Z = y;
    }

    public Vector2 toVector2()
    {
        return new Vector2(X, Z);
    }

    public Vector3 toVector3()
    {
        return new Vector3(X, 0, Z);
    }

    public void setStartPointWall(List<AthenaWall> walls)
    {
        // A new list replaces the old one, so a caller still holding the previous list keeps its
        // stale contents; getRelationWalls never reads these caches.
        startPointWall = new List<AthenaWall>();
        foreach (AthenaWall w in walls)
        {
            if (w != null && w.StartingPoint == GUID)
            {
                startPointWall.Add(w);
            }
        }
    }

    public void setEndPointWall(List<AthenaWall> walls)
    {
        endPointWall = new List<AthenaWall>();
        foreach (AthenaWall w in walls)
        {
            if (w != null && w.EndingPoint == GUID)
            {
                endPointWall.Add(w);
            }
        }
    }

    public void clearPointWall()
    {
        startPointWall.Clear();
        endPointWall.Clear();
    }

    //户型中连到此点的所有墙
    public List<AthenaWall> getRelationWalls()
    {
        List<AthenaWall> result = new List<AthenaWall>();
        foreach (AthenaWall w in AthenaHouseLayoutSolution.current.Walls)
        {
            if (w != null && (w.StartingPoint == GUID || w.EndingPoint == GUID))
            {
                result.Add(w);
            }
        }
        return result;
    }

    //通过墙与此点相连的点
    public List<AthenaPoint> getRelationPoints()
    {
        List<AthenaPoint> result = new List<AthenaPoint>();
        foreach (AthenaWall w in getRelationWalls())
        {
            // Takes the end that is not this point; Contains compares by GUID, so two walls to the
            // same neighbour add it only once.
            AthenaPoint other = w.StartingPoint == GUID ? w.EndingPointData : w.StartingPointData;
            if (other != null && !result.Contains(other))
            {
                result.Add(other);
            }
        }
        return result;
    }

    //连在此点上、除 wall 以外的一面墙
    public AthenaWall getOtherRelationWall(AthenaWall wall)
    {
        foreach (AthenaWall w in getRelationWalls())
        {
            // With wall null this returns the first connected wall; otherwise it returns the first
            // one whose GUID differs.
            if (wall == null || w.GUID != wall.GUID)
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>
    /// 是否为墙中间的拆分点：恰好连两面墙且两墙共线
    /// </summary>
    public bool canDeleteCenterPoint()
    {
        List<AthenaPoint> others = getRelationPoints();
        // Two walls joining the same pair of points give only one neighbour and are rejected here.
        if (getRelationWalls().Count != 2 || others.Count != 2)
        {
            return false;
        }
        // The order neighbour, this point, neighbour is what MathD.ThreePointInLine is asked to
        // confirm, as for (0,0), (5,0), (10,0).
        return new MathD().ThreePointInLine(others[0].toVector2(), toVector2(), others[1].toVector2());
    }

    /// <summary>
    /// 删除拆分点：两面墙合并为一面。related 为删掉的两面墙与新墙的 GUID
    /// </summary>
    public bool deleteCenterPoint(out List<string> related)
    {
        related = new List<string>();
        if (!canDeleteCenterPoint())
        {
            return false;
        }
        List<AthenaWall> walls = getRelationWalls();
        AthenaWall first = walls[0], second = walls[1];
        // a and b are the far ends of the first and second wall, seen from this point.
        AthenaPoint a = first.StartingPoint == GUID ? first.EndingPointData : first.StartingPointData;
        AthenaPoint b = second.StartingPoint == GUID ? second.EndingPointData : second.StartingPointData;
        // The merged wall keeps the first wall's direction.
        AthenaPoint start = first.EndingPoint == GUID ? a : b;
        AthenaPoint end = first.EndingPoint == GUID ? b : a;
        // Worked case: if first runs A→P and second P→B, then start is A and end is B. If first
        // runs P→A, the merged wall runs B→A. The new wall gets a fresh GUID and the first wall's
        // lock.
        AthenaWall merged = AthenaWall.CreateWall(start, end, null, first);
        AthenaHouseLayoutSolution.current.Walls.Remove(first);
        AthenaHouseLayoutSolution.current.Walls.Remove(second);
        AthenaHouseLayoutSolution.current.Walls.Add(merged);
        // The point itself leaves current.Points; related lists the two removed GUIDs first and
        // the added one last.
        AthenaHouseLayoutSolution.current.Points.Remove(this);
        related.Add(first.GUID);
        related.Add(second.GUID);
        related.Add(merged.GUID);
        return true;
    }

    public AthenaPoint Clone()
    {
        AthenaPoint p = new AthenaPoint();
        // The clone keeps the GUID, so it equals the original, but its wall caches start empty.
        p.GUID = GUID;
        p.X = X;
        p.Z = Z;
        p.changePointLock = changePointLock;
        return p;
    }

    public override bool Equals(object obj)
    {
        AthenaPoint other = obj as AthenaPoint;
        return other != null && other.GUID == GUID;
    }

    public override int GetHashCode()
    {
        // The hash follows GUID like Equals, so a point whose GUID changes after it goes into a
        // hash set or dictionary key is no longer found there.
        return GUID == null ? 0 : GUID.GetHashCode();
    }
}
