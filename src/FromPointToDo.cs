/*
 * Static helpers that edit the current AthenaHouseLayoutSolution's point and wall lists during
 * drawing: picking or creating points, joining them with walls, snapping, and merging. Points and
 * Walls read the current solution on every access, so each call works on whatever plan is current
 * at that moment. All proximity tests share FuseDistance. Points within that distance are reused
 * or merged, and a point on a wall's interior farther than that from both ends splits the wall. 2D
 * positions map x,y to point X,Z.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORBERIX
{
    /// <summary>
    /// 以点为对象的操作：加点、连墙、点的吸附与合并
    /// </summary>
    public static class FromPointToDo
    {
        /// <summary>两点合并、点吸附到墙的距离</summary>
        internal const float FuseDistance = 10f;

        /// <summary>TestFusePoint(Vector3) 找到的吸附位置</summary>
        public static Vector3 AdsorbPoint;

        static List<AthenaPoint> Points { get { return AthenaHouseLayoutSolution.current.Points; } }
        static List<AthenaWall> Walls { get { return AthenaHouseLayoutSolution.current.Walls; } }

        //位置附近是否有已存在的点，有则 AdsorbPoint 为该点位置（z 不变）
        public static bool TestFusePoint(Vector3 position)
        {
            // AdsorbPoint is reset to the input first, so on false it holds the unsnapped position
            // rather than an earlier snap.
            AdsorbPoint = position;
            AthenaPoint near = NearestPoint(new Vector2(position.x, position.y), null, FuseDistance);
            if (near == null)
            {
                return false;
            }
            // For example, a point at X=100, Z=50 and a position of (104, 52, -5) are about 4.5
            // apart, which is within 10, so AdsorbPoint becomes (100, 50, -5).
            AdsorbPoint = new Vector3(near.X, near.Z, position.z);
            return true;
        }

        //点是否需要合并：附近有别的点，或落在别的墙中间
        public static bool TestFusePoint(AthenaPoint point)
        {
            if (point == null)
            {
                return false;
            }
            // The point's own GUID is excluded so it never matches itself. Lying on a wall counts
            // only under WallUnderPoint's stricter 1-unit test.
            return NearestPoint(point.toVector2(), point.GUID, FuseDistance) != null || WallUnderPoint(point) != null;
        }

        //把点并入附近的点，或在所落的墙上拆墙
        public static void fusePoint(AthenaPoint point)
        {
            if (point == null)
            {
                return;
            }
            // A nearby point takes priority over a wall: once a merge happens, the wall test is
            // skipped.
            AthenaPoint near = NearestPoint(point.toVector2(), point.GUID, FuseDistance);
            if (near != null)
            {
                MergePoint(near, point);
                return;
            }
            AthenaWall wall = WallUnderPoint(point);
            if (wall != null)
            {
                // The point is moved onto the wall before splitting, so the split happens exactly
                // on the wall rather than up to 1 unit beside it.
                Vector2 onWall = ProjectOnWall(wall, point.toVector2());
                point.SetPointByXY(onWall.x, onWall.y);
                wall.SplitWallByPoint(point);
            }
        }

        /// <summary>
        /// 在 (x, y) 取点：附近已有点则返回该点（isNewPoint 为 false），否则新建点加入户型。
        /// 落在墙中间的新点由之后的 WallToWall / fusePoint 把墙拆开
        /// </summary>
        public static AthenaPoint addAthenaPoints(float x, float y, out bool isNewPoint)
        {
            // A null exceptGUID makes every existing point eligible, so a click 6 units from a
            // point returns that point instead of creating a new one.
            AthenaPoint near = NearestPoint(new Vector2(x, y), null, FuseDistance);
            if (near != null)
            {
                isNewPoint = false;
                return near;
            }
            isNewPoint = true;
            AthenaPoint point = AthenaPoint.CreatePoint(new Vector3(x, 0, y));
            Points.Add(point);
            return point;
        }

        //连接两点的墙：已有则返回已有的墙，否则新建并加入户型
        public static AthenaWall addAthenaWalls(AthenaPoint start, AthenaPoint end)
        {
            // Identical GUIDs at both ends would give a zero-length wall, so no wall is made.
            if (start == null || end == null || start.GUID == end.GUID)
            {
                return null;
            }
            // Returning the existing wall keeps a second copy of it out of Walls.
            AthenaWall wall = AthenaWall.GetWallByPoints(start.GUID, end.GUID);
            if (wall != null)
            {
                return wall;
            }
            // Points that are not in the plan yet, such as ones not created by addAthenaPoints,
            // are added so the new wall never refers to a point missing from the list.
            if (!Points.Contains(start))
            {
                Points.Add(start);
            }
            if (!Points.Contains(end))
            {
                Points.Add(end);
            }
            wall = AthenaWall.CreateWall(start, end, null, null);
            Walls.Add(wall);
            return wall;
        }

        //保持墙的方向与长度，起点移到 newStart 时的终点
        public static void getNewEndPoint(out Vector2 newEnd, AthenaWall wall, Vector2 newStart)
        {
            newEnd = newStart;
            if (wall != null && wall.StartingPointData != null && wall.EndingPointData != null)
            {
                // For example, a wall from (0,0) to (30,40) with newStart (10,10) gives newEnd
                // (40,50), which keeps the offset and the length of 50.
                newEnd = newStart + (wall.EndingPointData.toVector2() - wall.StartingPointData.toVector2());
            }
        }

        public static void getNewStartPoint(out Vector2 newStart, AthenaWall wall, Vector2 newEnd)
        {
            // This mirrors getNewEndPoint. If the wall or either end is missing, the result is
            // just the input point.
            newStart = newEnd;
            if (wall != null && wall.StartingPointData != null && wall.EndingPointData != null)
            {
                newStart = newEnd - (wall.EndingPointData.toVector2() - wall.StartingPointData.toVector2());
            }
        }

        //点上除 exceptWall 以外以它为起点、终点的墙
        public static void GetWallsByPoint(AthenaPoint point, AthenaWall exceptWall, out List<AthenaWall> startWalls, out List<AthenaWall> endWalls)
        {
            startWalls = new List<AthenaWall>();
            endWalls = new List<AthenaWall>();
            if (point == null)
            {
                return;
            }
            foreach (AthenaWall w in Walls)
            {
                if (w == null || (exceptWall != null && w.GUID == exceptWall.GUID))
                {
                    continue;
                }
                // Because of the else-if, a wall that starts and ends on the same point goes only
                // into startWalls.
                if (w.StartingPoint == point.GUID)
                {
                    startWalls.Add(w);
                }
                else if (w.EndingPoint == point.GUID)
                {
                    endWalls.Add(w);
                }
            }
        }

        /// <summary>
        /// 位置是否靠近一面不连着 pointGUID 的墙；是则 intersect 为墙上的垂足，否则为原位置
        /// </summary>
        public static bool JudgePointToWall(Vector2 position, string pointGUID, out Vector2 intersect)
        {
            intersect = position;
            AthenaWall best = null;
            // Starting at FuseDistance caps the search. Because the test uses <=, a later wall at
            // an equal distance replaces an earlier one.
            float bestDis = FuseDistance;
            foreach (AthenaWall w in Walls)
            {
                // Walls attached to pointGUID are skipped, so a moving point is never snapped onto
                // its own walls.
                if (w == null || w.StartingPoint == pointGUID || w.EndingPoint == pointGUID || w.StartingPointData == null || w.EndingPointData == null)
                {
                    continue;
                }
                float d = (float)MathD.SegmentDistance(w.StartingPointData.toVector2(), w.EndingPointData.toVector2(), position);
                if (d <= bestDis)
                {
                    bestDis = d;
                    best = w;
                }
            }
            if (best == null)
            {
                return false;
            }
            intersect = ProjectOnWall(best, position);
            return true;
        }

        internal static AthenaPoint NearestPoint(Vector2 position, string exceptGUID, float distance)
        {
            AthenaPoint best = null;
            // As in JudgePointToWall, a later point at an equal distance replaces an earlier one.
            float bestDis = distance;
            foreach (AthenaPoint p in Points)
            {
                if (p == null || p.GUID == exceptGUID)
                {
                    continue;
                }
                float d = Vector2.Distance(p.toVector2(), position);
                if (d <= bestDis)
                {
                    bestDis = d;
                    best = p;
                }
            }
            return best;
        }

        //点落在其中间（不在端点）的墙
        internal static AthenaWall WallUnderPoint(AthenaPoint point)
        {
            foreach (AthenaWall w in Walls)
            {
                if (w == null || w.StartingPoint == point.GUID || w.EndingPoint == point.GUID || w.StartingPointData == null || w.EndingPointData == null)
                {
                    continue;
                }
                Vector2 p = point.toVector2();
                // Two tolerances apply: within 1 unit of the segment and more than FuseDistance
                // from both ends. With a wall from (0,0) to (100,0), (50,0.5) qualifies, but (5,0)
                // does not and is left to point merging.
                if (MathD.SegmentDistance(w.StartingPointData.toVector2(), w.EndingPointData.toVector2(), p) <= 1f
                    && Vector2.Distance(p, w.StartingPointData.toVector2()) > FuseDistance && Vector2.Distance(p, w.EndingPointData.toVector2()) > FuseDistance)
                {
                    return w;
                }
            }
            return null;
        }

        internal static Vector2 ProjectOnWall(AthenaWall wall, Vector2 position)
        {
            bool onSegment;
            Vector2 foot = new MathD().GetVerticalIntersectionPoint(wall.StartingPointData.toVector2(), wall.EndingPointData.toVector2(), position, out onSegment);
            // When onSegment is false, the nearer endpoint is returned. For example, with a wall
            // from (0,0) to (100,0), the position (120,5) maps to (100,0).
            return onSegment ? foot : (Vector2.Distance(position, wall.StartingPointData.toVector2()) < Vector2.Distance(position, wall.EndingPointData.toVector2()) ? wall.StartingPointData.toVector2() : wall.EndingPointData.toVector2());
        }

        /// <summary>
        /// drop 并入 keep：墙改连 keep，去掉变成零长度或重复的墙，drop 从户型删除
        /// </summary>
        internal static void MergePoint(AthenaPoint keep, AthenaPoint drop)
        {
            if (keep == null || drop == null || keep.GUID == drop.GUID)
            {
                return;
            }
            // keep is added if it is missing, so walls are never repointed to a point outside the
            // list.
            if (!Points.Contains(keep))
            {
                Points.Add(keep);
            }
            for (int i = Walls.Count - 1; i >= 0; i--)
            {
                AthenaWall w = Walls[i];
                // Each end is checked separately, so a wall from drop to keep ends up with keep at
                // both ends.
                if (w.StartingPoint == drop.GUID)
                {
                    w.StartingPointData = keep;
                }
                if (w.EndingPoint == drop.GUID)
                {
                    w.EndingPointData = keep;
                }
            }
            Points.Remove(drop);
            // lastPoint is redirected so that continued drawing attaches to keep rather than to
            // the removed point.
            if (DrawRoom.lastPoint != null && DrawRoom.lastPoint.GUID == drop.GUID)
            {
                DrawRoom.lastPoint = keep;
            }
            // This runs only after every wall has been repointed and drop has been removed, so it
            // sees the final connections.
            DrawRoom.RemoveBadWalls();
        }
    }
}
