/*
 * Holds the state for drawing a room as a rectangle and splits walls where they cross. point1 is
 * the fixed corner, and SetPointTransform moves the other three corners to follow the dragged
 * opposite corner. IfCreateRoom accepts the shape only when both sides reach MinSide. The start
 * position reuses DrawRoom's snapping. WallToWall takes walls from a queue and splits each at its
 * crossings through Cross, queues the new pieces again, then hands the result to
 * DrawRoom.RemoveBadWalls. Points and Walls are read from AthenaHouseLayoutSolution.current on
 * every access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORBERIX
{
    /// <summary>
    /// 矩形画房间（point1 为按下的角，point4 为对角，point2/point3 为另两角），以及墙与墙的相交处理
    /// </summary>
    public static class DrawRect
    {
        /// <summary>
        /// The anchor corner: while it is null, SetPointTransform does nothing and IfCreateRoom
        /// returns false.
        /// </summary>
        public static AthenaPoint point1;
        public static AthenaPoint point2;
        public static AthenaPoint point3;
        public static AthenaPoint point4;
        /// <summary>
        /// Cleared together with the corner points by SetPointNull.
        /// </summary>
        public static GameObject PointObj2;
        public static GameObject PointObj3;
        public static GameObject PointObj4;

        /// <summary>矩形两边都不短于此值才生成房间</summary>
        const float MinSide = 10f;

        /// <summary>
        /// Each access reads the current solution again, so these lists follow whichever solution
        /// is current at the time of the call.
        /// </summary>
        static List<AthenaPoint> Points { get { return AthenaHouseLayoutSolution.current.Points; } }
        static List<AthenaWall> Walls { get { return AthenaHouseLayoutSolution.current.Walls; } }

        //矩形起点的确认，与画墙取点相同
        public static void ConfirmStartPointPosition(Vector2 position, out Vector2 result)
        {
            DrawRoom.ConfirmPointPosition(position, out result);
        }

        //按对角位置摆放另外三个角
        public static void SetPointTransform(Vector3 position)
        {
            if (point1 == null)
            {
                return;
            }
            if (point2 != null)
            {
                // The 2D position's y is the plan Z; with point1 at (0,0) and position (30,20),
                // point2 becomes (30,0), point3 (0,20) and point4 (30,20).
                point2.SetPointByXY(position.x, point1.Z);
            }
            if (point3 != null)
            {
                point3.SetPointByXY(point1.X, position.y);
            }
            if (point4 != null)
            {
                point4.SetPointByXY(position.x, position.y);
            }
        }

        public static bool IfCreateRoom()
        {
            if (point1 == null || point4 == null)
            {
                return false;
            }
            // Both sides are checked separately: point1 (0,0) and point4 (12,8) gives 12 and 8,
            // and 8 < 10 rejects the room.
            return Mathf.Abs(point4.X - point1.X) >= MinSide && Mathf.Abs(point4.Z - point1.Z) >= MinSide;
        }

        public static void SetPointNull()
        {
            point1 = point2 = point3 = point4 = null;
            PointObj2 = PointObj3 = PointObj4 = null;
        }

        /// <summary>
        /// 退出矩形的选中状态（正方形吸附的角不再记着）；草图中的点不动：扫描的门窗端点之后还要用
        /// </summary>
        public static void ClearOnePoint()
        {
            SetPointNull();
        }

        /// <summary>
        /// 墙与墙相交处理：相交的墙在交点处加点拆开，端点落在别的墙中间时拆开那面墙。
        /// walls 为空时处理全部墙。返回拆出来的新墙。
        /// </summary>
        public static List<AthenaWall> WallToWall(List<AthenaWall> walls = null)
        {
            List<AthenaWall> created = new List<AthenaWall>();
            // A copy is used so the caller's list, or Walls itself, is not consumed while the
            // queue is worked off.
            List<AthenaWall> queue = new List<AthenaWall>(walls ?? Walls);
            MathD math = new MathD();
            // Caps the loop at 1000 walls taken from the queue, so repeated splitting always
            // stops; anything still queued after that is left as it is.
            int guard = 1000;
            while (queue.Count > 0 && guard-- > 0)
            {
                AthenaWall w = queue[0];
                queue.RemoveAt(0);
                // A wall already split or removed by an earlier step is no longer in Walls and is
                // skipped.
                if (!Walls.Contains(w) || w.StartingPointData == null || w.EndingPointData == null)
                {
                    continue;
                }
                // Iterates over a snapshot because Cross inserts and merges walls in Walls.
                foreach (AthenaWall o in new List<AthenaWall>(Walls))
                {
                    if (o.GUID == w.GUID || o.StartingPointData == null || o.EndingPointData == null)
                    {
                        continue;
                    }
                    List<AthenaWall> pieces = Cross(math, w, o);
                    if (pieces.Count > 0)
                    {
                        created.AddRange(pieces);
                        // The pieces are queued, and so is w if it still exists, so that further
                        // crossings are found on the changed walls; the inner loop then stops
                        // because the snapshot is stale.
                        queue.AddRange(pieces);
                        if (Walls.Contains(w))
                        {
                            queue.Add(w);
                        }
                        break;
                    }
                }
            }
            // Drops pieces that a later split replaced, so only walls still in the layout are
            // returned.
            created.RemoveAll(p => !Walls.Contains(p));
            DrawRoom.RemoveBadWalls();
            return created;
        }

        //两面墙的相交：返回拆出的新墙，不相交时为空
        static List<AthenaWall> Cross(MathD math, AthenaWall w, AthenaWall o)
        {
            List<AthenaWall> pieces = new List<AthenaWall>();
            Vector2 a = w.StartingPointData.toVector2(), b = w.EndingPointData.toVector2();
            Vector2 c = o.StartingPointData.toVector2(), d = o.EndingPointData.toVector2();
            Vector2 p;
            // Any result other than 1 from GetIntersections leaves both walls as they are.
            if (math.GetIntersections(a, b, c, d, out p) != 1)
            {
                return pieces;
            }
            //交点处已有的点（两墙共用的端点不算相交）
            AthenaPoint at = null;
            // The first endpoint within 1 unit of the crossing is reused, checked in the order w
            // start, w end, o start, o end.
            foreach (AthenaPoint end in new[] { w.StartingPointData, w.EndingPointData, o.StartingPointData, o.EndingPointData })
            {
                if (Vector2.Distance(end.toVector2(), p) <= 1f)
                {
                    at = end;
                    break;
                }
            }
            // When both walls already end at the crossing point they only meet at a corner, and
            // nothing is split.
            if (at != null && (at.GUID == w.StartingPoint || at.GUID == w.EndingPoint) && (at.GUID == o.StartingPoint || at.GUID == o.EndingPoint))
            {
                return pieces;
            }
            if (at == null)
            {
                // An existing point within 1 unit of the crossing is reused; otherwise a new point
                // is created at height 0 and added to Points.
                at = FromPointToDo.NearestPoint(p, null, 1f) ?? AthenaPoint.CreatePoint(new Vector3(p.x, 0, p.y));
                if (!Points.Contains(at))
                {
                    Points.Add(at);
                }
            }
            foreach (AthenaWall target in new[] { w, o })
            {
                // A wall that already ends at the crossing point is not split.
                if (target.StartingPoint == at.GUID || target.EndingPoint == at.GUID)
                {
                    continue;
                }
                int index = Walls.IndexOf(target);
                // The two halves are read at target's old index and the one after it, so this
                // relies on SplitWallByPoint inserting them there.
                if (target.SplitWallByPoint(at) && index >= 0)
                {
                    pieces.Add(Walls[index]);
                    pieces.Add(Walls[index + 1]);
                }
                else if (Vector2.Distance(at.toVector2(), target.StartingPointData.toVector2()) <= 1f)
                {
                    // When splitting fails but the crossing is within 1 unit of an endpoint, the
                    // two points are merged instead, and the wall is reported as changed.
                    FromPointToDo.MergePoint(at, target.StartingPointData);
                    pieces.Add(target);
                }
                else if (Vector2.Distance(at.toVector2(), target.EndingPointData.toVector2()) <= 1f)
                {
                    FromPointToDo.MergePoint(at, target.EndingPointData);
                    pieces.Add(target);
                }
            }
            return pieces;
        }
    }
}
