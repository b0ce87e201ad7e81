// Stand-in for Dest.Math's Intersection tests and their results: convex polygon against convex polygon,
// segment against convex polygon (2D) and segment against triangle (3D).
using UnityEngine;

namespace Dest.Math
{
    public enum IntersectionTypes
    {
        Empty,
        Point,
        Segment,
    }

    public struct Segment2ConvexPolygon2Intr
    {
        public IntersectionTypes IntersectionType;
        public Vector2 Point0;
        public Vector2 Point1;
    }

    public struct Segment3Triangle3Intr
    {
        public IntersectionTypes IntersectionType;
        public Vector3 Point;
    }

    public static class Intersection
    {
        const float Epsilon = 1e-5f;

        /// <summary>
        /// Whether two convex polygons overlap or touch: no edge normal of either separates them.
        /// </summary>
        public static bool TestConvexPolygon2ConvexPolygon2(Polygon2 polygon0, Polygon2 polygon1)
        {
            return !HasSeparatingEdge(polygon0, polygon1) && !HasSeparatingEdge(polygon1, polygon0);
        }

        static bool HasSeparatingEdge(Polygon2 a, Polygon2 b)
        {
            for (int i = 0; i < a.VertexCount; i++)
            {
                Vector2 e = a.Edge(i);
                Vector2 normal = new Vector2(e.y, -e.x);
                if (normal.x == 0f && normal.y == 0f) continue;
                float minA, maxA, minB, maxB;
                Project(a, normal, out minA, out maxA);
                Project(b, normal, out minB, out maxB);
                if (maxA < minB || maxB < minA) return true;
            }
            return false;
        }

        static void Project(Polygon2 p, Vector2 axis, out float min, out float max)
        {
            min = float.PositiveInfinity;
            max = float.NegativeInfinity;
            for (int i = 0; i < p.VertexCount; i++)
            {
                float d = Vec.Dot(p[i], axis);
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }

        /// <summary>
        /// Clips the segment by the convex polygon (either winding). The part inside is a Segment, a Point when
        /// it has no length, or Empty.
        /// </summary>
        public static bool FindSegment2ConvexPolygon2(ref Segment2 segment, Polygon2 convexPolygon, out Segment2ConvexPolygon2Intr info)
        {
            info = new Segment2ConvexPolygon2Intr();
            int n = convexPolygon.VertexCount;
            if (n < 3) return false;
            float sign = convexPolygon.DoubleSignedArea() >= 0f ? 1f : -1f;
            Vector2 d = segment.P1 - segment.P0;
            float t0 = 0f, t1 = 1f;
            for (int i = 0; i < n; i++)
            {
                Vector2 e = convexPolygon.Edge(i);
                // Positive inside this edge's half-plane.
                float start = sign * Vec.Perp(e, segment.P0 - convexPolygon[i]);
                float rate = sign * Vec.Perp(e, d);
                if (Mathf.Abs(rate) < Epsilon)
                {
                    if (start < -Epsilon) return false;
                    continue;
                }
                float t = -start / rate;
                if (rate > 0f) t0 = Mathf.Max(t0, t);
                else t1 = Mathf.Min(t1, t);
                if (t0 > t1 + Epsilon) return false;
            }
            info.Point0 = segment.P0 + d * t0;
            info.Point1 = segment.P0 + d * t1;
            info.IntersectionType = (info.Point1 - info.Point0).magnitude > Epsilon ? IntersectionTypes.Segment : IntersectionTypes.Point;
            return true;
        }

        /// <summary>
        /// Where the segment meets the triangle v0 v1 v2: a Point where it crosses the triangle's plane inside
        /// the triangle, a Segment (Point is its start) when it lies in that plane across the triangle, or Empty.
        /// </summary>
        public static bool FindSegment3Triangle3(ref Segment3 segment, Vector3 v0, Vector3 v1, Vector3 v2, ref Segment3Triangle3Intr info)
        {
            info = new Segment3Triangle3Intr();
            Vector3 e1 = v1 - v0, e2 = v2 - v0;
            Vector3 normal = Vec.Cross(e1, e2);
            float len = normal.magnitude;
            if (len < Epsilon) return false;
            Vector3 d = segment.P1 - segment.P0;
            float dn = Vec.Dot(d, normal);
            float scale = len * Mathf.Max(d.magnitude, Epsilon);
            if (Mathf.Abs(dn) > Epsilon * scale)
            {
                float t = Vec.Dot(v0 - segment.P0, normal) / dn;
                if (t < -Epsilon || t > 1f + Epsilon) return false;
                Vector3 p = segment.P0 + d * t;
                if (!InTriangle(p, v0, v1, v2, normal)) return false;
                info.IntersectionType = IntersectionTypes.Point;
                info.Point = p;
                return true;
            }
            // Parallel: only a segment lying in the plane can meet the triangle.
            if (Mathf.Abs(Vec.Dot(segment.P0 - v0, normal)) > Epsilon * len) return false;
            float t0 = 0f, t1 = 1f;
            Vector3[] v = { v0, v1, v2 };
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = v[i], b = v[(i + 1) % 3];
                Vector3 inward = Vec.Cross(normal, b - a);
                float start = Vec.Dot(segment.P0 - a, inward);
                float rate = Vec.Dot(d, inward);
                if (Mathf.Abs(rate) < Epsilon)
                {
                    if (start < 0f) return false;
                    continue;
                }
                float t = -start / rate;
                if (rate > 0f) t0 = Mathf.Max(t0, t);
                else t1 = Mathf.Min(t1, t);
                if (t0 > t1 + Epsilon) return false;
            }
            info.Point = segment.P0 + d * t0;
            info.IntersectionType = (t1 - t0) * d.magnitude > Epsilon ? IntersectionTypes.Segment : IntersectionTypes.Point;
            return true;
        }

        static bool InTriangle(Vector3 p, Vector3 v0, Vector3 v1, Vector3 v2, Vector3 normal)
        {
            float tol = -Epsilon * normal.magnitude;
            return Vec.Dot(Vec.Cross(v1 - v0, p - v0), normal) >= tol * (v1 - v0).magnitude
                && Vec.Dot(Vec.Cross(v2 - v1, p - v1), normal) >= tol * (v2 - v1).magnitude
                && Vec.Dot(Vec.Cross(v0 - v2, p - v2), normal) >= tol * (v0 - v2).magnitude;
        }
    }
}
