/*
 * Works on the walls and rooms of the current layout. It finds the room whose wall list holds two
 * given walls, gathers the far endpoints of wall lists, and fuses walls that lie on one line with
 * a given wall. GetTheRoomFromWall reports its answer through the shared static roomDto, so
 * callers read that field right after the call. TestFuseWalls collects split points, splits
 * collinear walls at them again and again through UnderCollinear, then calls
 * DrawRoom.RemoveBadWalls once at the end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORBERIX
{
    /// <summary>
    /// 以墙与房间为对象的操作：墙所在的房间，墙另一端的点，重叠墙的合并
    /// </summary>
    public static class FromWallAndRoomToDo
    {
        /// <summary>GetTheRoomFromWall 找到的两面墙共同所在的房间</summary>
        public static RoomDto roomDto;

        /// <summary>
        /// Read afresh on each access, so UnderCollinear sees the walls created by every split made
        /// earlier in the same fusing loop.
        /// </summary>
        static List<AthenaWall> Walls { get { return AthenaHouseLayoutSolution.current.Walls; } }

        public static void GetTheRoomFromWall(AthenaWall wall, AthenaWall otherWall)
        {
            // Cleared first so a failed or rejected lookup leaves null rather than the room found
            // by an earlier call.
            roomDto = null;
            if (wall == null || otherWall == null || ShareMethods.currentProgramData == null || ShareMethods.currentProgramData.RoomList == null)
            {
                return;
            }
            foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
            {
                // Rooms with DeleteStatus 1 are skipped; when several rooms list both walls, the
                // first one in RoomList wins.
                if (room != null && room.DeleteStatus != 1 && room.WallGUIDList != null && room.WallGUIDList.Contains(wall.GUID) && room.WallGUIDList.Contains(otherWall.GUID))
                {
                    roomDto = room;
                    return;
                }
            }
        }

        //墙远端的点：startWalls 取终点，endWalls 取起点
        public static void GetWallsOtherPoints(List<AthenaWall> startWalls, List<AthenaWall> endWalls, ref List<AthenaPoint> points)
        {
            // A null list is replaced so the caller's ref receives the points; points already in
            // the list, whether from the caller or from either loop, are not added twice.
            if (points == null)
            {
                points = new List<AthenaPoint>();
            }
            if (startWalls != null)
            {
                foreach (AthenaWall w in startWalls)
                {
                    if (w != null && w.EndingPointData != null && !points.Contains(w.EndingPointData))
                    {
                        points.Add(w.EndingPointData);
                    }
                }
            }
            if (endWalls != null)
            {
                foreach (AthenaWall w in endWalls)
                {
                    if (w != null && w.StartingPointData != null && !points.Contains(w.StartingPointData))
                    {
                        points.Add(w.StartingPointData);
                    }
                }
            }
        }

        /// <summary>
        /// 与 wall 共线重叠的墙合并：互相在对方端点处拆开，重复的段只留一面
        /// </summary>
        public static void TestFuseWalls(AthenaWall wall)
        {
            if (wall == null || wall.StartingPointData == null || wall.EndingPointData == null)
            {
                return;
            }
            MathD math = new MathD();
            Vector2 a = wall.StartingPointData.toVector2(), b = wall.EndingPointData.toVector2();
            List<AthenaPoint> ends = new List<AthenaPoint> { wall.StartingPointData, wall.EndingPointData };
            foreach (AthenaWall o in new List<AthenaWall>(Walls))
            {
                if (o == null || o.GUID == wall.GUID || o.StartingPointData == null || o.EndingPointData == null)
                {
                    continue;
                }
                Vector2 c = o.StartingPointData.toVector2(), d = o.EndingPointData.toVector2();
                Vector2 p;
                // Only walls for which GetIntersections returns 2 against segment ab add both of
                // their endpoints as split points.
                if (math.GetIntersections(a, b, c, d, out p) == 2)
                {
                    ends.Add(o.StartingPointData);
                    ends.Add(o.EndingPointData);
                }
            }
            //所有重叠段的端点都拆进同一直线上、从其中间经过的墙
            bool split = true;
            // A successful split changes the wall list, so the scan of ends restarts from the
            // first point; the loop stops after a full pass that splits nothing. The ends list
            // also holds wall's own endpoints, so other collinear walls get split there too.
            while (split)
            {
                split = false;
                foreach (AthenaPoint p in ends)
                {
                    AthenaWall under = UnderCollinear(math, p, a, b);
                    if (under != null && under.SplitWallByPoint(p))
                    {
                        split = true;
                        break;
                    }
                }
            }
            DrawRoom.RemoveBadWalls();
        }

        //与直线 ab 共线、中间经过点 p 的墙
        static AthenaWall UnderCollinear(MathD math, AthenaPoint p, Vector2 a, Vector2 b)
        {
            foreach (AthenaWall w in Walls)
            {
                // Walls that already start or end at p are skipped, so a wall is not split again
                // at a point where it already ends.
                if (w.StartingPointData == null || w.EndingPointData == null || w.StartingPoint == p.GUID || w.EndingPoint == p.GUID)
                {
                    continue;
                }
                Vector2 s = w.StartingPointData.toVector2(), e = w.EndingPointData.toVector2();
                // Collinear means both ends lie within 1 unit of line ab: with a=(0,0) and
                // b=(100,0), a wall from (10,0.5) to (60,-0.8) qualifies if pointInWall also
                // accepts p.
                if (math.GetPointToLineDistance(a, b, s) <= 1f && math.GetPointToLineDistance(a, b, e) <= 1f && w.pointInWall(p.toVector2()))
                {
                    return w;
                }
            }
            return null;
        }
    }
}
