// Stand-in for Dest.Math's simple shapes: Segment2, Segment3, Triangle3, AAB3 and Box3.
using UnityEngine;

namespace Dest.Math
{
    public struct Segment2
    {
        public Vector2 P0;
        public Vector2 P1;

        public Segment2(Vector2 p0, Vector2 p1)
        {
            P0 = p0;
            P1 = p1;
        }
    }

    public struct Segment3
    {
        public Vector3 P0;
        public Vector3 P1;

        public Segment3(Vector3 p0, Vector3 p1)
        {
            P0 = p0;
            P1 = p1;
        }
    }

    public struct Triangle3
    {
        public Vector3 V0;
        public Vector3 V1;
        public Vector3 V2;

        public Triangle3(Vector3 v0, Vector3 v1, Vector3 v2)
        {
            V0 = v0;
            V1 = v1;
            V2 = v2;
        }

        public float CalcArea()
        {
            return 0.5f * Vec.Cross(V1 - V0, V2 - V0).magnitude;
        }
    }

    /// <summary>
    /// Axis-aligned box between two corners.
    /// </summary>
    public struct AAB3
    {
        public Vector3 Min;
        public Vector3 Max;

        public AAB3(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Oriented box: a centre, three unit axes and the half sizes along them.
    /// </summary>
    public struct Box3
    {
        public Vector3 Center;
        public Vector3 Axis0;
        public Vector3 Axis1;
        public Vector3 Axis2;
        public Vector3 Extents;

        public Box3(AAB3 box)
        {
            Center = (box.Min + box.Max) * 0.5f;
            Axis0 = Vector3.right;
            Axis1 = Vector3.up;
            Axis2 = Vector3.forward;
            Extents = (box.Max - box.Min) * 0.5f;
        }

        /// <summary>
        /// Whether the point lies inside the box or on its surface.
        /// </summary>
        public bool Contains(Vector3 point)
        {
            Vector3 d = point - Center;
            return Mathf.Abs(Vec.Dot(d, Axis0)) <= Extents.x && Mathf.Abs(Vec.Dot(d, Axis1)) <= Extents.y
                && Mathf.Abs(Vec.Dot(d, Axis2)) <= Extents.z;
        }
    }

    static class Vec
    {
        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        internal static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        /// <summary>
        /// The z of the 3D cross product: positive when b turns counter-clockwise from a.
        /// </summary>
        internal static float Perp(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }
    }
}
