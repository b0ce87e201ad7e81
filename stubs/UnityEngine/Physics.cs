// Stand-in for the Unity engine: colliders and ray casts (Collider, BoxCollider, MeshCollider, Physics, RaycastHit, LayerMask).
// A ray hits the enabled colliders of active objects: a box as its oriented box, a mesh triangle by triangle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public int triangleIndex;
        public Vector3 barycentricCoordinate;
        public Vector2 textureCoord;
        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// Always the collider's own transform in this stub; Unity gives the transform of the
        /// collider's attached Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }


    }

    public class Collider : Component
    {
        private bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }


        /// <summary>
        /// A collider type that does not override this is never hit by a ray in this stub, whereas
        /// Unity ray casts hit every kind of collider.
        /// </summary>
        internal virtual bool Hit(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }

        internal RaycastHit MakeHit(Ray ray, Vector3 point, Vector3 normal)
        {
            return new RaycastHit { m_Collider = this, point = point, normal = normal.normalized, distance = Vector3.Distance(ray.origin, point) };
        }
    }

    // Fitted to the mesh of its object when first used, as when it is added to an object with a mesh.
    public class BoxCollider : Collider
    {
        private Vector3 m_Center, m_Size = Vector3.one;
        private bool m_Fitted;

        private void Fit()
        {
            if (m_Fitted) return;
            m_Fitted = true;
            MeshFilter mf = gameObject.FindComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null && mf.sharedMesh.vertexCount > 0)
            {
                m_Center = mf.sharedMesh.bounds.center;
                m_Size = mf.sharedMesh.bounds.size;
            }
        }

        public Vector3 center { get { Fit(); return m_Center; } set { Fit(); m_Center = value; } }
        public Vector3 size { get { Fit(); return m_Size; } set { Fit(); m_Size = value; } }

        public override Bounds bounds { get { StandInUI.DriveCanvases(transform); return StandInPhysics.WorldBounds(transform, new Bounds(center, size)); } }

        // The ray is taken into the box's own space, where the box is axis-aligned; a ray that starts inside misses.
        internal override bool Hit(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i];
                if (Mathf.Abs(di) < 1e-12f)
                {
                    if (oi < min[i] || oi > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - oi) / di, t2 = (max[i] - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            Vector3 local = o + d * tmin;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            Vector3 point = transform.localToWorldMatrix.MultiplyPoint3x4(local);
            if (Vector3.Distance(ray.origin, point) > maxDistance) return false;
            hit = MakeHit(ray, point, toLocal.transpose.MultiplyVector(n));
            return true;
        }
    }

    // Without a mesh of its own it uses its object's mesh, as when it is added to an object with a mesh.
    public class MeshCollider : Collider
    {
        private Mesh m_Mesh;
        public bool convex;
        public bool inflateMesh;
        public float skinWidth = 0.01f;

        public Mesh sharedMesh
        {
            get
            {
                if (m_Mesh != null) return m_Mesh;
                MeshFilter mf = gameObject.FindComponent<MeshFilter>();
                return mf != null ? mf.sharedMesh : null;
            }
            set { m_Mesh = value; }
        }

        public override Bounds bounds
        {
            get { Mesh m = sharedMesh; return m != null ? StandInPhysics.WorldBounds(transform, m.bounds) : base.bounds; }
        }

        // Front faces only, as in a concave mesh collider; a convex one is hit from either side.
        internal override bool Hit(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Mesh mesh = sharedMesh;
            if (mesh == null) return false;
            Vector3[] lv = mesh.RawVertices;
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3[] wv = new Vector3[lv.Length];
            for (int i = 0; i < lv.Length; i++) wv[i] = m.MultiplyPoint3x4(lv[i]);
            // A mirrored object (negative scale) turns its faces the other way.
            float facing = m.determinant < 0f ? -1f : 1f;
            bool found = false;
            float best = maxDistance;
            int triBase = 0;
            foreach (int[] tris in mesh.SubMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    if (tris[i] >= wv.Length || tris[i + 1] >= wv.Length || tris[i + 2] >= wv.Length) continue;
                    Vector3 a = wv[tris[i]], b = wv[tris[i + 1]], c = wv[tris[i + 2]];
                    Vector3 e1 = b - a, e2 = c - a;
                    Vector3 n = Vector3.Cross(e1, e2) * facing;
                    // A convex collider is still tested against the mesh's own triangles, from
                    // either side, so a ray that starts inside it hits the far side; Unity tests a
                    // convex collider's hull and misses a ray that starts inside.
                    if (!convex && Vector3.Dot(n, ray.direction) >= 0f) continue;
                    Vector3 p = Vector3.Cross(ray.direction, e2);
                    float det = Vector3.Dot(e1, p);
                    if (Mathf.Abs(det) < 1e-12f) continue;
                    float inv = 1f / det;
                    Vector3 s = ray.origin - a;
                    float u = Vector3.Dot(s, p) * inv;
                    if (u < 0f || u > 1f) continue;
                    Vector3 q = Vector3.Cross(s, e1);
                    float v = Vector3.Dot(ray.direction, q) * inv;
                    if (v < 0f || u + v > 1f) continue;
                    float t = Vector3.Dot(e2, q) * inv;
                    if (t < 0f || t > best) continue;
                    best = t;
                    found = true;
                    hit = MakeHit(ray, ray.origin + ray.direction * t, Vector3.Dot(n, ray.direction) > 0f ? -n : n);
                    hit.distance = t;
                    hit.triangleIndex = (triBase + i) / 3;
                    hit.barycentricCoordinate = new Vector3(1f - u - v, u, v);
                    Vector2[] uv = mesh.uv;
                    if (uv.Length == lv.Length)
                        hit.textureCoord = uv[tris[i]] * (1f - u - v) + uv[tris[i + 1]] * u + uv[tris[i + 2]] * v;
                }
                triBase += tris.Length;
            }
            return found;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(new Ray(origin, direction), float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }

        // One hit a collider, nearest first, over the enabled colliders of active objects in the mask's layers.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (c.isTrigger && !queriesHitTriggers) || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                RaycastHit h;
                if (c.transform is RectTransform) StandInUI.DriveCanvases(c.transform); // a canvas is placed before it is hit
                if (c.Hit(ray, maxDistance, out h)) hits.Add(h);
            }
            // The sort is this stub's own; Unity returns RaycastAll hits in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    internal static class StandInPhysics
    {
        // The world-space box around a box given in the transform's local space.
        public static Bounds WorldBounds(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 c = local.center, e = local.extents;
            Bounds b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }
}
