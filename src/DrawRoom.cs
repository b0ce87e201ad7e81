/*
 * Draws walls one after another. lastPoint keeps the previous click, and CreateWall adds a wall
 * from it to the new point. CreateWall then fuses overlapping walls and returns every wall that
 * lies on the new segment. ConfirmPointPosition snaps a click to a nearby point, or failing that
 * to a wall. PointToPoint merges points that lie closer together than FuseDistance. RemoveBadWalls
 * removes degenerate and duplicate walls, and DrawRect.WallToWall calls it as well.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORBERIX
{
    /// <summary>
    /// 连续画墙：记录上一个点，从上一个点画墙到新点，点的合并
    /// </summary>
    public static class DrawRoom
    {
        /// <summary>连续画墙时上一个点，为空表示一段墙还没开始</summary>
        public static AthenaPoint lastPoint;

        static List<AthenaPoint> Points { get { return AthenaHouseLayoutSolution.current.Points; } }
        static List<AthenaWall> Walls { get { return AthenaHouseLayoutSolution.current.Walls; } }

        public static void RecordLastPoint(AthenaPoint point)
        {
            lastPoint = point;
        }

        public static void ClearLastPoint()
        {
            lastPoint = null;
        }

        /// <summary>
        /// 点击位置的确认：靠近已有点吸附到点，靠近墙吸附到墙线上，否则不变
        /// </summary>
        public static void ConfirmPointPosition(Vector2 position, out Vector2 result)
        {
            // Snapping to a point takes priority; the wall check runs only when no point lies
            // within FuseDistance.
            AthenaPoint near = FromPointToDo.NearestPoint(position, null, FromPointToDo.FuseDistance);
            if (near != null)
            {
                result = near.toVector2();
                return;
            }
            FromPointToDo.JudgePointToWall(position, null, out result);
        }

        /// <summary>
        /// 从上一个点画墙到 point 并加入户型，与重叠的墙合并；返回新画出的墙。
        /// 两点间已有墙时 isRedrew 为 true，不再画
        /// </summary>
        public static List<AthenaWall> CreateWall(AthenaPoint point, out bool isRedrew)
        {
            isRedrew = false;
            List<AthenaWall> result = new List<AthenaWall>();
            // With no previous point, no new point, or the same point clicked twice, nothing is
            // drawn and the list is empty.
            if (lastPoint == null || point == null || lastPoint.GUID == point.GUID)
            {
                return result;
            }
            // An existing wall between the two points sets isRedrew, so the same wall is never
            // added twice.
            if (AthenaWall.GetWallByPoints(lastPoint.GUID, point.GUID) != null)
            {
                isRedrew = true;
                return result;
            }
            AthenaWall wall = FromPointToDo.addAthenaWalls(lastPoint, point);
            Vector2 a = lastPoint.toVector2(), b = point.toVector2();
            // Fusing can change or replace the wall just added, so the result is gathered
            // afterwards by its position instead of returning wall.
            FromWallAndRoomToDo.TestFuseWalls(wall);
            //合并后仍落在新画线段上的墙
            foreach (AthenaWall w in Walls)
            {
                // A wall counts when both its endpoints are within 1 unit of segment a–b; with a
                // (0,0) and b (100,0), a wall from (20,0.5) to (60,0) is included.
                if (w.StartingPointData != null && w.EndingPointData != null
                    && MathD.SegmentDistance(a, b, w.StartingPointData.toVector2()) <= 1f && MathD.SegmentDistance(a, b, w.EndingPointData.toVector2()) <= 1f)
                {
                    result.Add(w);
                }
            }
            return result;
        }

        /// <summary>
        /// 点与点的合并：距离小于合并距离的点合为一个，去掉零长度与重复的墙
        /// </summary>
        public static void PointToPoint()
        {
            // After each merge the scan starts over, because Points has changed; it ends once a
            // full pass finds no pair to merge.
            bool merged = true;
            while (merged)
            {
                merged = false;
                for (int i = 0; i < Points.Count && !merged; i++)
                {
                    AthenaPoint p = Points[i];
                    AthenaPoint near = FromPointToDo.NearestPoint(p.toVector2(), p.GUID, FromPointToDo.FuseDistance);
                    if (near != null)
                    {
                        //保留连墙多的点
                        if (near.getRelationWalls().Count >= p.getRelationWalls().Count)
                        {
                            FromPointToDo.MergePoint(near, p);
                        }
                        else
                        {
                            FromPointToDo.MergePoint(p, near);
                        }
                        merged = true;
                    }
                }
            }
            RemoveBadWalls();
        }

        /// <summary>
        /// 拖动的点是否落到另一个点上：intersectPoint 为 overlapDifference 内最近的其他点
        /// </summary>
        public static bool JudgePointToPoint(Vector2 position, string pointGUID, out AthenaPoint intersectPoint, float overlapDifference)
        {
            intersectPoint = FromPointToDo.NearestPoint(position, pointGUID, overlapDifference);
            return intersectPoint != null;
        }

        //去掉起点终点相同或端点缺失的墙，以及连接同样两点的重复墙
        internal static void RemoveBadWalls()
        {
            HashSet<string> pairs = new HashSet<string>();
            for (int i = 0; i < Walls.Count; i++)
            {
                AthenaWall w = Walls[i];
                // The two GUIDs are put in ordinal order, so walls A→B and B→A give the same key
                // and only the first one is kept.
                string key = w == null ? null : (string.CompareOrdinal(w.StartingPoint, w.EndingPoint) < 0 ? w.StartingPoint + "|" + w.EndingPoint : w.EndingPoint + "|" + w.StartingPoint);
                if (w == null || w.StartingPoint == w.EndingPoint || w.StartingPointData == null || w.EndingPointData == null || !pairs.Add(key))
                {
                    Walls.RemoveAt(i);
                    // Steps back so the wall that moved into slot i after the removal is checked
                    // too.
                    i--;
                }
            }
        }
    }
}
