/*
 * Plane geometry helpers for the floor plan: angles, distances, feet of perpendiculars,
 * point-in-polygon and on-line tests, segment and line intersection, polygon area and ear-clipping
 * triangulation. Float Unity vectors are widened to double for the arithmetic and rounded back
 * only in the returned values. The private helpers Foot, LineCross, Dist and SegmentDistance
 * supply the shared steps, so the same tolerances hold throughout: Eps for degenerate lengths and
 * parameters, OnLineTolerance for on-line tests and 1e-3 for edge hits in point-in-polygon tests.
 * twolineAngle and twoPointDis are 0 until startMathD sets them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 平面几何计算（双精度计算，返回 Unity 向量）。平面坐标 x/y，单位厘米。
/// </summary>
public class MathD
{
    /// <summary>两线近似共线的角度阈值（度）</summary>
    public float twolineAngle;
    /// <summary>两点视为重合的距离阈值</summary>
    public float twoPointDis;
    /// <summary>3D 模型文件加解密的密钥</summary>
    public string key_3D = "HouseLayout3DModelKey";

    /// <summary>
    /// A length, squared length or parameter gap below this counts as zero.
    /// </summary>
    const double Eps = 1e-9;
    /// <summary>
    /// Distance in plan units within which CheckPointInSegment, ThreePointInLine and
    /// isPointOnSegmentOrLine treat a point as on the line.
    /// </summary>
    const double OnLineTolerance = 0.5;

    public void startMathD()
    {
        twolineAngle = 10f;
        twoPointDis = 20f;
    }

    public float StringToFloat(string str)
    {
        double d;
        // Invariant culture with Float style accepts "1.5" or "-2e3" but rejects "1,5". Empty,
        // null and unparsable text give 0 instead of throwing.
        if (string.IsNullOrEmpty(str) || !double.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return 0f;
        }
        return (float)d;
    }

    //线段方向角 0~360
    public float anglefromLine(Vector2 begin, Vector2 end)
    {
        // Atan2 yields -180..180. Negatives get 360 added; for example, direction (0,-1) gives -90
        // and then 270.
        double a = Math.Atan2((double)end.y - begin.y, (double)end.x - begin.x) * 180.0 / Math.PI;
        if (a < 0)
        {
            a += 360.0;
        }
        // A tiny negative angle plus 360 can round to exactly 360; this keeps the range 0 up to
        // but not including 360.
        if (a >= 360.0)
        {
            a -= 360.0;
        }
        return (float)a;
    }

    public Vector2 GetCenterPoint(Vector2 a, Vector2 b)
    {
        return new Vector2((float)(((double)a.x + b.x) / 2), (float)(((double)a.y + b.y) / 2));
    }

    public Vector3 getCenterPointOnLine(Vector3 a, Vector3 b)
    {
        return new Vector3((float)(((double)a.x + b.x) / 2), (float)(((double)a.y + b.y) / 2), (float)(((double)a.z + b.z) / 2));
    }

    /// <summary>
    /// 线段向两侧各偏移 width 得到的四边形：0 起点左侧，1 终点左侧，2 终点右侧，3 起点右侧
    /// </summary>
    public Vector2[] getp(Vector2 begin, Vector2 end, float width)
    {
        // The normal (-dy, dx) points left of begin→end with y up. Example: begin (0,0), end
        // (10,0) and width 5 give normal (0,5) and corners (0,5), (10,5), (10,-5), (0,-5).
        double dx = (double)end.x - begin.x, dy = (double)end.y - begin.y;
        double len = Math.Sqrt(dx * dx + dy * dy);
        double nx = 0, ny = 0;
        // A zero-length segment gets no offset, so all four corners fall on the input points.
        if (len > Eps)
        {
            nx = -dy / len * width;
            ny = dx / len * width;
        }
        return new Vector2[]
        {
            new Vector2((float)(begin.x + nx), (float)(begin.y + ny)),
            new Vector2((float)(end.x + nx), (float)(end.y + ny)),
            new Vector2((float)(end.x - nx), (float)(end.y - ny)),
            new Vector2((float)(begin.x - nx), (float)(begin.y - ny))
        };
    }

    //从起点沿线段方向走 margin 的点
    public Vector3 GetPointByMarginSegmentBeginPoint(Vector3 begin, Vector3 end, float margin)
    {
        double dx = (double)end.x - begin.x, dy = (double)end.y - begin.y, dz = (double)end.z - begin.z;
        double len = Math.Sqrt(dx * dx + dy * dy + dz * dz);
        if (len < Eps)
        {
            return begin;
        }
        // k is the fraction of the segment to cover. A margin longer than the segment goes past
        // end; a negative one goes behind begin.
        double k = margin / len;
        return new Vector3((float)(begin.x + dx * k), (float)(begin.y + dy * k), (float)(begin.z + dz * k));
    }

    public Vector2 GetPointByMarginSegmentBeginPointTo2D(Vector2 begin, Vector2 end, float margin)
    {
        double dx = (double)end.x - begin.x, dy = (double)end.y - begin.y;
        double len = Math.Sqrt(dx * dx + dy * dy);
        // Zero-length input returns begin, since there is no direction.
        if (len < Eps)
        {
            return begin;
        }
        return new Vector2((float)(begin.x + dx * margin / len), (float)(begin.y + dy * margin / len));
    }

    //点到直线的垂足，isOnSegment 表示垂足是否落在线段上
    public Vector2 GetVerticalIntersectionPoint(Vector2 begin, Vector2 end, Vector2 point, out bool isOnSegment)
    {
        double t;
        // t places the foot along begin→end: 0 at begin, 1 at end, outside 0..1 beyond the ends.
        Vector2 foot = Foot(begin, end, point, out t);
        isOnSegment = t >= -Eps && t <= 1 + Eps;
        return foot;
    }

    public Vector2 GetVerticalIntersectionPointExtensionCord(Vector2 begin, Vector2 end, Vector2 point, out bool isOnSegment)
    {
        double t;
        Vector2 foot = Foot(begin, end, point, out t);
        isOnSegment = t >= -Eps && t <= 1 + Eps;
        return foot;
    }

    //点到线段的最近点（垂足落在线段外时取端点）
    public Vector2 GetVerticalIntersectionPoints(Vector2 point, Vector2 begin, Vector2 end)
    {
        double t;
        Foot(begin, end, point, out t);
        // Clamping t picks the nearer end when the foot misses the segment. Example: begin (0,0),
        // end (10,0) and point (15,3) give t 1.5, clamped to 1, so the result is (10,0).
        t = Math.Max(0, Math.Min(1, t));
        return new Vector2((float)(begin.x + (end.x - (double)begin.x) * t), (float)(begin.y + (end.y - (double)begin.y) * t));
    }

    /// <summary>
    /// Projects p onto the infinite line ab with t = (p-a)·(b-a)/|b-a|². When |b-a|² is below Eps
    /// it returns a with t 0, so callers then see the foot as on the segment.
    /// </summary>
    Vector2 Foot(Vector2 a, Vector2 b, Vector2 p, out double t)
    {
        double dx = (double)b.x - a.x, dy = (double)b.y - a.y;
        double l2 = dx * dx + dy * dy;
        if (l2 < Eps)
        {
            t = 0;
            return a;
        }
        t = (((double)p.x - a.x) * dx + ((double)p.y - a.y) * dy) / l2;
        return new Vector2((float)(a.x + dx * t), (float)(a.y + dy * t));
    }

    //以 center 为顶点，center->a 与 center->b 的夹角（0~180 度）
    public float Angle(Vector2 center, Vector2 a, Vector2 b)
    {
        double ax = (double)a.x - center.x, ay = (double)a.y - center.y;
        double bx = (double)b.x - center.x, by = (double)b.y - center.y;
        double cos = (ax * bx + ay * by) / (Math.Sqrt(ax * ax + ay * ay) * Math.Sqrt(bx * bx + by * by));
        // Clamping stops rounding from pushing cos just past ±1, where Acos would return NaN.
        if (cos > 1) cos = 1;
        if (cos < -1) cos = -1;
        return (float)(Math.Acos(cos) * 180.0 / Math.PI);
    }

    //以 p0 为顶点，p0->p1 与 p0->p2 的夹角（0~180 度），退化时为 0
    public float GetThreePointAngel(Vector2 p0, Vector2 p1, Vector2 p2)
    {
        double ax = (double)p1.x - p0.x, ay = (double)p1.y - p0.y;
        double bx = (double)p2.x - p0.x, by = (double)p2.y - p0.y;
        if ((ax == 0 && ay == 0) || (bx == 0 && by == 0))
        {
            return 0f;
        }
        // Atan2 of cross and dot stays precise near 0 and 180 degrees, and Abs drops the turn
        // direction. Example: p1 (1,0) and p2 (0,1) give atan2(1,0) = 90.
        return (float)(Math.Abs(Math.Atan2(ax * by - ay * bx, ax * bx + ay * by)) * 180.0 / Math.PI);
    }

    //点是否在线段上
    public bool CheckPointInSegment(Vector2 begin, Vector2 end, Vector2 point)
    {
        // Measured to the closed segment, not the line, so points just past an end within the
        // tolerance also count.
        return SegmentDistance(begin, end, point) <= OnLineTolerance;
    }

    //三点是否共线
    public bool ThreePointInLine(Vector2 a, Vector2 b, Vector2 c)
    {
        // cross is twice the triangle's area, and dividing it by the longest side gives the height
        // over that side. Example: a (0,0), b (10,0), c (5,0.4) give cross 4, l 10 and height 0.4,
        // which is within 0.5, so the points count as collinear.
        double cross = Math.Abs(((double)b.x - a.x) * ((double)c.y - a.y) - ((double)b.y - a.y) * ((double)c.x - a.x));
        double l = Math.Max(Dist(a, b), Math.Max(Dist(b, c), Dist(a, c)));
        // All three points coincide and count as collinear.
        if (l < Eps)
        {
            return true;
        }
        return cross / l <= OnLineTolerance;
    }

    //p 是否在从 a 出发经过 b 的射线上（线段或其延长线）
    public bool isPointOnSegmentOrLine(Vector2 a, Vector2 b, Vector2 p)
    {
        double t;
        Vector2 foot = Foot(a, b, p, out t);
        // t ≥ 0 accepts points beyond b but rejects points behind a.
        return t >= -Eps && Dist(foot, p) <= OnLineTolerance;
    }

    /// <summary>
    /// 射线法单边判断：2 点在边上；0 从点向 +x 的射线穿过此边；1 不穿过
    /// </summary>
    public int IsPointInLine(float px, float py, float x1, float y1, float x2, float y2)
    {
        // An edge hit is reported before the crossing test, so a boundary point is never also
        // counted as a crossing.
        if (SegmentDistance(new Vector2(x1, y1), new Vector2(x2, y2), new Vector2(px, py)) <= 1e-3)
        {
            return 2;
        }
        // The strict > on both ends counts a vertex shared by two edges once. It also skips
        // horizontal edges, whose equal y values would make the division below zero.
        if ((y1 > py) != (y2 > py))
        {
            // x is where the edge meets the horizontal line y = py.
            double x = x1 + ((double)py - y1) * ((double)x2 - x1) / ((double)y2 - y1);
            if (x > px)
            {
                return 0;
            }
        }
        return 1;
    }

    //绕 center 逆时针旋转 angle 度
    public Vector2 GetPointByAngle(Vector2 center, Vector2 point, float angle)
    {
        // Standard rotation matrix; for example, (10,0) around the origin by 90 degrees gives
        // (0,10).
        double r = angle * Math.PI / 180.0;
        double dx = (double)point.x - center.x, dy = (double)point.y - center.y;
        return new Vector2((float)(center.x + dx * Math.Cos(r) - dy * Math.Sin(r)), (float)(center.y + dx * Math.Sin(r) + dy * Math.Cos(r)));
    }

    public float DistanceLine(Vector2 a, Vector2 b)
    {
        return (float)Dist(a, b);
    }

    public double GetLineDistanceByDoubleNum(double x1, double y1, double x2, double y2)
    {
        return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }

    //点到直线的距离
    public float GetPointToLineDistance(Vector2 begin, Vector2 end, Vector2 point)
    {
        double t;
        // Uses the infinite line, so a point beyond an end measures to the extension.
        // GetMinDistance measures to the segment instead.
        return (float)Dist(Foot(begin, end, point, out t), point);
    }

    //点到线段的最短距离
    public float GetMinDistance(Vector2 begin, Vector2 end, Vector2 point)
    {
        return (float)SegmentDistance(begin, end, point);
    }

    /// <summary>
    /// 点是否吸附到线段：newPoint 为垂足，isInLine 为垂足在线段上且距离不超过 overNum
    /// </summary>
    public void GetPointIsAdsorbsSegment(Vector2 begin, Vector2 end, Vector2 point, float overNum, out Vector2 newPoint, out bool isInLine)
    {
        double t;
        newPoint = Foot(begin, end, point, out t);
        // The foot must land on the segment, with Eps slack, and be within overNum. A point near
        // the extension past an end is not snapped.
        isInLine = t >= -Eps && t <= 1 + Eps && Dist(newPoint, point) <= overNum;
    }

    /// <summary>
    /// 两点连线是否接近水平/竖直（tolerance 为角度，isDistance 为 true 时按坐标差判断）
    /// </summary>
    public void CheckPointHorizontalAndVertical(Vector2 point, Vector2 other, ref bool isHorizontal, ref bool isVertical, int tolerance, bool isDistance)
    {
        // With isDistance, the coordinate gaps are compared with tolerance in units. Otherwise the
        // angle of the absolute gaps (0..90 degrees) is compared with tolerance in degrees.
        double dx = Math.Abs((double)other.x - point.x), dy = Math.Abs((double)other.y - point.y);
        if (isDistance)
        {
            isHorizontal = dy <= tolerance;
            isVertical = dx <= tolerance;
            return;
        }
        // Coincident points count as both horizontal and vertical.
        if (dx < Eps && dy < Eps)
        {
            isHorizontal = true;
            isVertical = true;
            return;
        }
        // Example: dx 100 and dy 5 give about 2.9 degrees, horizontal with tolerance 5. 90 minus
        // that is 87.1, so the pair is not vertical.
        double a = Math.Atan2(dy, dx) * 180.0 / Math.PI;
        isHorizontal = a <= tolerance;
        isVertical = 90.0 - a <= tolerance;
    }

    //以 center 为中心，宽 width 高 height 的矩形旋转 radian 弧度后的四个顶点
    public List<Vector2> RotateAngleSolveFourVertex(float width, float height, Vector2 center, float radian)
    {
        // The unrotated corners are left-top, right-top, right-bottom, left-bottom around the
        // origin. Each is rotated and moved to center. radian is in radians, unlike the degrees of
        // GetPointByAngle.
        double hw = width / 2.0, hh = height / 2.0;
        double c = Math.Cos(radian), s = Math.Sin(radian);
        double[,] corners = { { -hw, hh }, { hw, hh }, { hw, -hh }, { -hw, -hh } };
        List<Vector2> result = new List<Vector2>();
        for (int i = 0; i < 4; i++)
        {
            double x = corners[i, 0], y = corners[i, 1];
            result.Add(new Vector2((float)(center.x + x * c - y * s), (float)(center.y + x * s + y * c)));
        }
        return result;
    }

    //以 center 为中心，半宽 halfX 半高 halfY 的矩形顶点：左上、右上、右下、左下
    public List<Vector2> getPointsByLengthAndWidth(Vector2 center, float halfX, float halfY)
    {
        // Same corner order as RotateAngleSolveFourVertex with radian 0.
        return new List<Vector2>
        {
            new Vector2(center.x - halfX, center.y + halfY),
            new Vector2(center.x + halfX, center.y + halfY),
            new Vector2(center.x + halfX, center.y - halfY),
            new Vector2(center.x - halfX, center.y - halfY)
        };
    }

    /// <summary>
    /// 线段两端各延长 extend 并向两侧偏移 extend 的矩形：0 起点左，1 终点左，2 起点右，3 终点右
    /// </summary>
    public Vector2[] GetLineExtendPoint(Vector2 begin, Vector2 end, float extend)
    {
        double dx = (double)end.x - begin.x, dy = (double)end.y - begin.y;
        double len = Math.Sqrt(dx * dx + dy * dy);
        // A zero-length segment falls back to the +x direction, so the result is still a square of
        // side 2·extend around the point.
        double ux = len > Eps ? dx / len : 1, uy = len > Eps ? dy / len : 0;
        double ex = ux * extend, ey = uy * extend, nx = -uy * extend, ny = ux * extend;
        // Unlike getp, walking indices 0, 1, 3, 2 traces the outline.
        return new Vector2[]
        {
            new Vector2((float)(begin.x - ex + nx), (float)(begin.y - ey + ny)),
            new Vector2((float)(end.x + ex + nx), (float)(end.y + ey + ny)),
            new Vector2((float)(begin.x - ex - nx), (float)(begin.y - ey - ny)),
            new Vector2((float)(end.x + ex - nx), (float)(end.y + ey - ny))
        };
    }

    //多边形面积（绝对值）
    public float PolygonArea(Vector2[] points)
    {
        // Taking the absolute value makes the result independent of winding.
        return (float)Math.Abs(SignedArea(points));
    }

    public float PolygonAreas(Vector2[] points)
    {
        return (float)Math.Abs(SignedArea(points));
    }

    /// <summary>
    /// Shoelace formula, positive for counterclockwise order with y up; fewer than three points
    /// give 0. Example: square (0,0), (1,0), (1,1), (0,1) gives terms 0, 1, 1, 0, a sum of 2 and an
    /// area of 1.
    /// </summary>
    internal static double SignedArea(IList<Vector2> points)
    {
        if (points == null || points.Count < 3)
        {
            return 0;
        }
        double s = 0;
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 a = points[i], b = points[(i + 1) % points.Count];
            s += (double)a.x * b.y - (double)b.x * a.y;
        }
        return s / 2;
    }

    //是否顺时针（y 轴向上）
    public bool JudgeClockwise(List<Vector2> points)
    {
        // A zero area, from degenerate input or fewer than three points, counts as not clockwise.
        return SignedArea(points) < 0;
    }

    //点是否在多边形外（在边上算在内）
    public bool TriangleInPolygonOuterOther(List<Vector2> polygon, Vector2 point)
    {
        // Boundary points are passed as inside, so this returns false for them.
        return !PointInPolygon(polygon, point, true);
    }

    internal static bool PointInPolygon(IList<Vector2> polygon, Vector2 p, bool boundaryInside)
    {
        if (polygon == null || polygon.Count < 3)
        {
            return false;
        }
        bool inside = false;
        // Even-odd rule: each edge crossed by the ray from p toward +x toggles inside.
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            Vector2 a = polygon[j], b = polygon[i];
            // The edge check runs before the parity toggle, so on the boundary the caller's
            // boundaryInside decides the answer.
            if (SegmentDistance(a, b, p) <= 1e-3)
            {
                return boundaryInside;
            }
            if ((a.y > p.y) != (b.y > p.y))
            {
                double x = a.x + ((double)p.y - a.y) * ((double)b.x - a.x) / ((double)b.y - a.y);
                if (p.x < x)
                {
                    inside = !inside;
                }
            }
        }
        return inside;
    }

    /// <summary>
    /// 耳切法三角化简单多边形，返回的三角形为顺时针（Unity 正面）
    /// </summary>
    public int[] TriangulatePolygon(Vector2[] points)
    {
        List<int> indices = new List<int>();
        int n = points == null ? 0 : points.Length;
        if (n < 3)
        {
            return indices.ToArray();
        }
        List<int> v = new List<int>();
        // The vertex list is made counterclockwise: as given when the area is positive, reversed
        // otherwise. IsEar can then require a positive cross at a convex corner.
        bool ccw = SignedArea(points) > 0;
        for (int i = 0; i < n; i++)
        {
            v.Add(ccw ? i : n - 1 - i);
        }
        // guard bounds the search for an ear. It resets after each clipped ear and runs out after
        // two laps without one.
        int guard = 2 * n;
        int k = 0;
        while (v.Count > 2 && guard > 0)
        {
            int cnt = v.Count;
            // ia, ib and ic are the previous, current and next remaining vertices around position
            // k.
            int ia = v[(k + cnt - 1) % cnt], ib = v[k % cnt], ic = v[(k + 1) % cnt];
            if (IsEar(points, v, ia, ib, ic))
            {
                // Emitted as c, b, a, which turns the counterclockwise ear into the clockwise
                // order of the summary.
                indices.Add(ic);
                indices.Add(ib);
                indices.Add(ia);
                // After the removal, k already points at the next vertex, so it is not advanced.
                v.RemoveAt(k % cnt);
                guard = 2 * v.Count;
                continue;
            }
            k = (k + 1) % cnt;
            guard--;
        }
        if (v.Count > 2)
        {
            //剩余部分（自交或退化）按扇形补齐
            for (int i = 1; i < v.Count - 1; i++)
            {
                // The fan keeps the same reversed c, b, a order as the clipped ears.
                indices.Add(v[i + 1]);
                indices.Add(v[i]);
                indices.Add(v[0]);
            }
        }
        return indices.ToArray();
    }

    bool IsEar(Vector2[] p, List<int> v, int ia, int ib, int ic)
    {
        Vector2 a = p[ia], b = p[ib], c = p[ic];
        double cross = ((double)b.x - a.x) * ((double)c.y - a.y) - ((double)b.y - a.y) * ((double)c.x - a.x);
        // A cross at or below Eps marks a reflex or flat corner in counterclockwise order; it is
        // not clipped.
        if (cross <= Eps)
        {
            return false;
        }
        // Any remaining vertex inside the candidate triangle would be cut off by clipping it, so
        // the ear is refused.
        foreach (int i in v)
        {
            if (i == ia || i == ib || i == ic)
            {
                continue;
            }
            if (InTriangle(a, b, c, p[i]))
            {
                return false;
            }
        }
        return true;
    }

    static bool InTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
    {
        double c1 = ((double)b.x - a.x) * ((double)p.y - a.y) - ((double)b.y - a.y) * ((double)p.x - a.x);
        double c2 = ((double)c.x - b.x) * ((double)p.y - b.y) - ((double)c.y - b.y) * ((double)p.x - b.x);
        double c3 = ((double)a.x - c.x) * ((double)p.y - c.y) - ((double)a.y - c.y) * ((double)p.x - c.x);
        // All three crosses non-negative means p is inside, or on an edge of, the counterclockwise
        // triangle a, b, c. Points on an edge also block an ear.
        return c1 >= 0 && c2 >= 0 && c3 >= 0;
    }

    //两条直线的交点，平行时为 NaN
    public Vector2 GetSegmentIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        double t, u;
        // Parallel or degenerate lines give NaN in both coordinates. t is not bounded, so the
        // point can lie beyond either segment.
        if (!LineCross(a, b, c, d, out t, out u))
        {
            return new Vector2(float.NaN, float.NaN);
        }
        return new Vector2((float)(a.x + ((double)b.x - a.x) * t), (float)(a.y + ((double)b.y - a.y) * t));
    }

    //直线 ab 与线段 cd 的交点
    public bool GetCrossPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 cross)
    {
        double t, u;
        cross = Vector2.zero;
        // Only u is bounded, so ab acts as an infinite line while the crossing must fall on cd.
        if (!LineCross(a, b, c, d, out t, out u) || u < -Eps || u > 1 + Eps)
        {
            return false;
        }
        cross = new Vector2((float)(c.x + ((double)d.x - c.x) * u), (float)(c.y + ((double)d.y - c.y) * u));
        return true;
    }

    //线段 ab 与线段 cd 是否相交
    public bool CheckLineIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        Vector2 p;
        return GetIntersections(a, b, c, d, out p) != 0;
    }

    public bool GetTwoLineIntersectionPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 point)
    {
        return GetIntersections(a, b, c, d, out point) != 0;
    }

    /// <summary>
    /// 线段求交：0 不相交；1 交于一点 intersection；2 共线重叠（intersection 为重叠段起点）
    /// </summary>
    public int GetIntersections(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 intersection)
    {
        intersection = Vector2.zero;
        double t, u;
        if (LineCross(a, b, c, d, out t, out u))
        {
            // The Eps slack lets segments that only touch at an endpoint count as crossing.
            if (t < -Eps || t > 1 + Eps || u < -Eps || u > 1 + Eps)
            {
                return 0;
            }
            intersection = new Vector2((float)(a.x + ((double)b.x - a.x) * t), (float)(a.y + ((double)b.y - a.y) * t));
            return 1;
        }
        //平行：判断是否共线重叠
        double dx = (double)b.x - a.x, dy = (double)b.y - a.y;
        double l2 = dx * dx + dy * dy;
        // ab is a single point; it meets cd only if it lies on cd.
        if (l2 < Eps)
        {
            if (SegmentDistance(c, d, a) <= Eps)
            {
                intersection = a;
                return 1;
            }
            return 0;
        }
        double cross = dx * ((double)c.y - a.y) - dy * ((double)c.x - a.x);
        // The perpendicular distance of c from line ab; over 1e-6 means parallel but apart.
        if (Math.Abs(cross) / Math.Sqrt(l2) > 1e-6)
        {
            return 0;
        }
        // tc and td place c and d along ab in units of its length, and the overlap is their range
        // clipped to 0..1. Example: a (0,0), b (10,0), c (5,0), d (20,0) give tc 0.5, td 2, lo 0.5
        // and hi 1, so the intersection is (5,0) and the result is 2.
        double tc = (((double)c.x - a.x) * dx + ((double)c.y - a.y) * dy) / l2;
        double td = (((double)d.x - a.x) * dx + ((double)d.y - a.y) * dy) / l2;
        double lo = Math.Max(0, Math.Min(tc, td)), hi = Math.Min(1, Math.Max(tc, td));
        if (lo > hi + Eps)
        {
            return 0;
        }
        intersection = new Vector2((float)(a.x + dx * lo), (float)(a.y + dy * lo));
        // An overlap of a single point, such as segments meeting end to end, returns 1.
        return hi - lo <= Eps ? 1 : 2;
    }

    //直线与三点确定的平面的交点
    public Vector3 getLinePlanePoint(Vector3 l1, Vector3 l2, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        double ax = (double)v2.x - v1.x, ay = (double)v2.y - v1.y, az = (double)v2.z - v1.z;
        double bx = (double)v3.x - v1.x, by = (double)v3.y - v1.y, bz = (double)v3.z - v1.z;
        // n is the plane normal, the cross product of two edge vectors from v1.
        double nx = ay * bz - az * by, ny = az * bx - ax * bz, nz = ax * by - ay * bx;
        double dx = (double)l2.x - l1.x, dy = (double)l2.y - l1.y, dz = (double)l2.z - l1.z;
        double den = nx * dx + ny * dy + nz * dz;
        // A line parallel to the plane, or a degenerate plane, returns l1 unchanged.
        if (Math.Abs(den) < Eps)
        {
            return l1;
        }
        // t solves n·(l1 + t·d − v1) = 0. It is not limited to 0..1, so the point can lie beyond
        // l1 or l2.
        double t = (nx * ((double)v1.x - l1.x) + ny * ((double)v1.y - l1.y) + nz * ((double)v1.z - l1.z)) / den;
        return new Vector3((float)(l1.x + dx * t), (float)(l1.y + dy * t), (float)(l1.z + dz * t));
    }

    static bool LineCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out double t, out double u)
    {
        // Solves a + t·r = c + u·s using 2D cross products.
        double rx = (double)b.x - a.x, ry = (double)b.y - a.y;
        double sx = (double)d.x - c.x, sy = (double)d.y - c.y;
        double den = rx * sy - ry * sx;
        t = u = 0;
        // The parallel test is relative: den is compared with 1e-12 times the product of both
        // lengths (at least 1), so it tracks the angle between the lines rather than their size.
        if (Math.Abs(den) < 1e-12 * Math.Max(1, Math.Sqrt((rx * rx + ry * ry) * (sx * sx + sy * sy))))
        {
            return false;
        }
        double qx = (double)c.x - a.x, qy = (double)c.y - a.y;
        // t is the position on ab and u the position on cd; each is within 0..1 when the point
        // lies inside that segment.
        t = (qx * sy - qy * sx) / den;
        u = (qx * ry - qy * rx) / den;
        return true;
    }

    static double Dist(Vector2 a, Vector2 b)
    {
        double dx = (double)a.x - b.x, dy = (double)a.y - b.y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    internal static double SegmentDistance(Vector2 a, Vector2 b, Vector2 p)
    {
        double dx = (double)b.x - a.x, dy = (double)b.y - a.y;
        double l2 = dx * dx + dy * dy;
        // A degenerate ab gives t 0, the distance to a. Otherwise t is clamped so the nearest
        // point stays on the segment.
        double t = l2 < Eps ? 0 : Math.Max(0, Math.Min(1, (((double)p.x - a.x) * dx + ((double)p.y - a.y) * dy) / l2));
        double fx = a.x + dx * t - p.x, fy = a.y + dy * t - p.y;
        return Math.Sqrt(fx * fx + fy * fy);
    }
}
