/*
 * Offsets closed polygons in the XZ plane by a fixed distance: each edge is shifted along its
 * outward normal, and each pair of neighbouring shifted edges is intersected to give a new vertex.
 * KuozhanDuoBianXing works on one given outline. When given null, it runs itself on each stored
 * room's points and returns all of their results in a single list. OffsetLine builds each shifted
 * edge from the stored distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 绘图辅助：多边形在 XZ 平面上按距离外扩（距离为负时内缩）
    /// </summary>
    public class CadDrawHelp
    {
        /// <summary>
        /// rooms is used only when KuozhanDuoBianXing is given null; a positive distance grows a
        /// polygon and a negative one shrinks it.
        /// </summary>
        List<GaiaRoom> rooms;
        double distance;

        public CadDrawHelp(List<GaiaRoom> rooms, double distance)
        {
            this.rooms = rooms ?? new List<GaiaRoom>();
            this.distance = distance;
        }

        /// <summary>
        /// 扩展多边形：每条边沿外法线平移 distance，相邻边的交点为新顶点（y 取原顶点的值）。
        /// points 为空时扩展构造时给出的各房间的轮廓
        /// </summary>
        public List<Vector3> KuozhanDuoBianXing(List<Vector3> points)
        {
            List<Vector3> result = new List<Vector3>();
            if (points == null)
            {
                // Each room's offset outline is appended after the previous one, so the result is
                // every room's ring back to back in room order.
                foreach (GaiaRoom r in rooms)
                {
                    List<Vector3> outline = new List<Vector3>();
                    foreach (GaiaPoint p in r.Points)
                    {
                        outline.Add(p.ToVector3());
                    }
                    result.AddRange(KuozhanDuoBianXing(outline));
                }
                return result;
            }
            //去掉重复的相邻点
            List<Vector3> pts = new List<Vector3>();
            foreach (Vector3 p in points)
            {
                // A point within 1e-4 of the previous one in both x and z is merged into it; y
                // plays no part in the comparison.
                if (pts.Count == 0 || Math.Abs(pts[pts.Count - 1].x - p.x) > 1e-4 || Math.Abs(pts[pts.Count - 1].z - p.z) > 1e-4)
                {
                    pts.Add(p);
                }
            }
            // A closing point equal to the first one is dropped, so the ring does not get a
            // zero-length last edge.
            if (pts.Count > 1 && Math.Abs(pts[0].x - pts[pts.Count - 1].x) <= 1e-4 && Math.Abs(pts[0].z - pts[pts.Count - 1].z) <= 1e-4)
            {
                pts.RemoveAt(pts.Count - 1);
            }
            int n = pts.Count;
            // With fewer than three distinct points there is no polygon, so the points come back
            // as a copy without any offset.
            if (n < 3)
            {
                return new List<Vector3>(pts);
            }
            // Shoelace sum (twice the signed area) over x and z. Its sign sets side so that the
            // normal points outward for either winding. Example: the square
            // (0,0),(1,0),(1,1),(0,1) sums to 2, so side is 1, and the bottom edge's normal is
            // (0,-1).
            double area = 0;
            for (int i = 0; i < n; i++)
            {
                area += (double)pts[i].x * pts[(i + 1) % n].z - (double)pts[(i + 1) % n].x * pts[i].z;
            }
            //逆时针时外法线在边方向的右侧
            double side = area > 0 ? 1 : -1;
            for (int i = 0; i < n; i++)
            {
                Vector3 prev = pts[(i - 1 + n) % n], cur = pts[i], next = pts[(i + 1) % n];
                double[] l1 = OffsetLine(prev, cur, side), l2 = OffsetLine(cur, next, side);
                // den is the cross product of the two edge directions. Near zero means the edges
                // are parallel, so the vertex takes the start of the shifted next edge.
                double den = l1[2] * l2[3] - l1[3] * l2[2];
                double x, z;
                if (Math.Abs(den) < 1e-9)
                {
                    x = l2[0];
                    z = l2[1];
                }
                else
                {
                    // Solves where the two shifted lines meet. Example with the unit square and
                    // distance 1 at vertex (1,0): l1 starts at (0,-1) with direction (1,0), l2
                    // starts at (2,0) with direction (0,1), den is 1, t is 2, and the new vertex
                    // is (2,-1).
                    double t = ((l2[0] - l1[0]) * l2[3] - (l2[1] - l1[1]) * l2[2]) / den;
                    x = l1[0] + l1[2] * t;
                    z = l1[1] + l1[3] * t;
                }
                result.Add(new Vector3((float)x, cur.y, (float)z));
            }
            return result;
        }

        //平移后的边：起点 x、z 与方向 dx、dz
        double[] OffsetLine(Vector3 a, Vector3 b, double side)
        {
            // Neighbouring points differ by more than 1e-4 after deduplication, so len is never
            // zero here.
            double dx = (double)b.x - a.x, dz = (double)b.z - a.z;
            double len = Math.Sqrt(dx * dx + dz * dz);
            double nx = dz / len * side * distance, nz = -dx / len * side * distance;
            // Returns the start of the shifted edge and the edge's unnormalised direction; the
            // intersection above only needs the direction, not its length.
            return new double[] { a.x + nx, a.z + nz, dx, dz };
        }
    }
}
