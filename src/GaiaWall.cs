/*
 * A wall joining two room points. It is saved by point GUIDs, while the linked point objects are
 * reached through properties that keep those GUIDs in step. For arc walls, ArcGeometry derives
 * centre, radius, start angle and sweep from the chord and ArcHeight; both unityArcPoints and
 * GetWallRealDistance use it. Neighbouring walls come from the order of Room.Walls, and attachment
 * queries go through Room.Context, so both need Link to have run.
 */
using System;
using System.Collections.Generic;
using GaiaDrawingEnginee.Attachment;
using Newtonsoft.Json;
using UnityEngine;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 房间的一面墙（房间内轮廓线）。弧墙以 ArcHeight（弦中点到弧的距离，左侧为正）描述
    /// </summary>
    public class GaiaWall
    {
        public string GUID;
        public string StartingPointGUID;
        public string EndingPointGUID;
        public bool isArcWall;
        public double ArcHeight;
        /// <summary>用户是否设置过墙长</summary>
        public bool isSetted;
        /// <summary>显示的墙长（厘米）</summary>
        public int displayDistance;

        [JsonIgnore]
        public GaiaRoom Room;

        GaiaPoint startingPoint;
        GaiaPoint endingPoint;

        const int ArcSegments = 16;

        public GaiaWall()
        {
            GUID = Guid.NewGuid().ToString();
        }

        [JsonIgnore]
        public GaiaPoint StartingPoint
        {
            get { return startingPoint; }
            // Setting a point also rewrites its GUID and setting null clears it, so the saved GUID
            // follows the linked object.
            set { startingPoint = value; StartingPointGUID = value == null ? null : value.GUID; }
        }

        [JsonIgnore]
        public GaiaPoint EndingPoint
        {
            get { return endingPoint; }
            set { endingPoint = value; EndingPointGUID = value == null ? null : value.GUID; }
        }

        /// <summary>
        /// 弧墙的离散点（含起点与终点），x/y 为平面坐标；直墙为空
        /// </summary>
        [JsonIgnore]
        public List<Vector3> unityArcPoints
        {
            get
            {
                List<Vector3> result = new List<Vector3>();
                // Straight walls, unlinked walls and arcs with |ArcHeight| below 1e-6 give an
                // empty list.
                if (!isArcWall || StartingPoint == null || EndingPoint == null || Math.Abs(ArcHeight) < 1e-6)
                {
                    return result;
                }
                double cx, cz, r, a0, sweep;
                ArcGeometry(out cx, out cz, out r, out a0, out sweep);
                // Takes ArcSegments+1 = 17 evenly spaced angles from a0 to a0+sweep, so the first
                // and last points are the wall's ends. Plane coordinates go into x and y, with z
                // at 0.
                for (int i = 0; i <= ArcSegments; i++)
                {
                    double a = a0 + sweep * i / ArcSegments;
                    result.Add(new Vector3((float)(cx + r * Math.Cos(a)), (float)(cz + r * Math.Sin(a)), 0));
                }
                return result;
            }
        }

        //墙长：直墙为弦长，弧墙为弧长
        public double GetWallRealDistance()
        {
            if (StartingPoint == null || EndingPoint == null)
            {
                return 0;
            }
            // Casting to double before subtracting keeps the lengths in double precision.
            double dx = (double)EndingPoint.X - StartingPoint.X, dz = (double)EndingPoint.Z - StartingPoint.Z;
            double chord = Math.Sqrt(dx * dx + dz * dz);
            if (!isArcWall || Math.Abs(ArcHeight) < 1e-6)
            {
                return chord;
            }
            double cx, cz, r, a0, sweep;
            ArcGeometry(out cx, out cz, out r, out a0, out sweep);
            // Arc length is |sweep|·r: a chord of 200 with ArcHeight 100 gives r=100 and sweep π,
            // so about 314.16.
            return Math.Abs(sweep) * r;
        }

        //房间中的上一面墙
        public GaiaWall GetLastWall()
        {
            return Neighbour(-1);
        }

        //房间中的下一面墙
        public GaiaWall GetNextWall()
        {
            return Neighbour(1);
        }

        GaiaWall Neighbour(int step)
        {
            if (Room == null)
            {
                return null;
            }
            // Example with 4 walls: index 0 stepping -1 gives j=-1, which wraps to 3 in a closed
            // room and yields null in an open one. A wall not in the list, or a room with fewer
            // than two walls, also gives null.
            int i = Room.Walls.IndexOf(this);
            int n = Room.Walls.Count;
            if (i < 0 || n < 2)
            {
                return null;
            }
            int j = i + step;
            if (j < 0 || j >= n)
            {
                if (!Room.IsClosed)
                {
                    return null;
                }
                j = (j + n) % n;
            }
            return Room.Walls[j];
        }

        //正面或背面在此墙上的双面附着物
        public List<DoubleFaceAttachment> GetDoubleFaceAttachments()
        {
            List<DoubleFaceAttachment> result = new List<DoubleFaceAttachment>();
            if (Room != null && Room.Context != null)
            {
                foreach (DoubleFaceAttachment a in Room.Context.DoubleFaceAttachments)
                {
                    if (a.AttachedWallFaceGUID == GUID || a.AttachedWallBackGUID == GUID)
                    {
                        result.Add(a);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 转角（L 形）窗的 B 段：放在上一面墙末端、折到此墙起点的窗
        /// </summary>
        public DoubleFaceAttachment GetLWinBDoubleFaceAttachments()
        {
            GaiaWall last = GetLastWall();
            if (last == null || Room == null || Room.Context == null)
            {
                return null;
            }
            foreach (DoubleFaceAttachment a in Room.Context.DoubleFaceAttachments)
            {
                // The B part belongs to the previous wall's face attachment whose
                // LWinBSpecification is non-empty; the first such match is returned.
                if (a.AttachedWallFaceGUID == last.GUID && a.LWinBSpecification != null && a.LWinBSpecification.Length > 0)
                {
                    return a;
                }
            }
            return null;
        }

        public List<WallMark> GetRoomWallMarks()
        {
            List<WallMark> result = new List<WallMark>();
            if (Room != null && Room.Context != null)
            {
                foreach (WallMark m in Room.Context.WallMarks)
                {
                    if (m.WallGUID == GUID)
                    {
                        result.Add(m);
                    }
                }
            }
            return result;
        }

        //沿墙从起点走 offset 的点
        internal Vector2 PointAt(double offset)
        {
            // Interpolates along the straight chord even for arc walls. Offset is not clamped, so
            // values beyond the length land past the end, and a zero-length wall returns the start
            // point. Both endpoints must be linked.
            double dx = (double)EndingPoint.X - StartingPoint.X, dz = (double)EndingPoint.Z - StartingPoint.Z;
            double len = Math.Sqrt(dx * dx + dz * dz);
            double k = len < 1e-9 ? 0 : offset / len;
            return new Vector2((float)(StartingPoint.X + dx * k), (float)(StartingPoint.Z + dz * k));
        }

        void ArcGeometry(out double cx, out double cz, out double r, out double a0, out double sweep)
        {
            double dx = (double)EndingPoint.X - StartingPoint.X, dz = (double)EndingPoint.Z - StartingPoint.Z;
            double c = Math.Sqrt(dx * dx + dz * dz);
            double h = ArcHeight;
            // Radius from chord c and sagitta h: r = (c²/4 + h²)/(2|h|), so c=200 and h=100 give
            // r=(10000+10000)/200=100.
            r = (c * c / 4 + h * h) / (2 * Math.Abs(h));
            double mx = ((double)StartingPoint.X + EndingPoint.X) / 2, mz = ((double)StartingPoint.Z + EndingPoint.Z) / 2;
            // (nx, nz) is the unit normal of the chord, turned 90° counterclockwise from the
            // start-to-end direction.
            double nx = -dz / c, nz = dx / c;
            //圆心在弧的另一侧，距弦中点 r - |h|
            double sign = h > 0 ? -1 : 1;
            // Trace S=(0,0), E=(200,0), h=100: n=(0,1), sign -1 and r-|h|=0 put the centre at
            // (100,0). Then a0=π and a1=0, so sweep=-π and the arc passes (100,100) on the n side.
            cx = mx + nx * sign * (r - Math.Abs(h));
            cz = mz + nz * sign * (r - Math.Abs(h));
            a0 = Math.Atan2(StartingPoint.Z - cz, StartingPoint.X - cx);
            double a1 = Math.Atan2(EndingPoint.Z - cz, EndingPoint.X - cx);
            // The raw difference is then wrapped to be non-positive for h>0 and non-negative
            // otherwise, which picks the arc on the side ArcHeight names.
            sweep = a1 - a0;
            //弧经过左侧（h>0）时为顺时针方向扫过
            if (h > 0)
            {
                while (sweep > 0) sweep -= 2 * Math.PI;
            }
            else
            {
                while (sweep < 0) sweep += 2 * Math.PI;
            }
        }
    }
}
