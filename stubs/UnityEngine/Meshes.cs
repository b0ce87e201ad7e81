// Stand-in for the Unity engine: Mesh (keeps its arrays, computes bounds, normals and tangents), MeshFilter, Renderer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        /// <summary>
        /// Unlike Unity's Mesh, this one has no tangents, uv2 or colors property. These three
        /// arrays are only emptied by Clear and copied by CloneObject, and the tangents are also
        /// filled by RecalculateTangents.
        /// </summary>
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_UV = new Vector2[0];
        private Vector2[] m_UV2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;
        internal Object m_Owner;

        public Mesh() { name = string.Empty; }

        private static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        // All submeshes' triangles one after the other; setting them makes a single submesh.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (int[] t in m_SubMeshes) all.AddRange(t);
                return all.ToArray();
            }
            set { m_SubMeshes = new List<int[]> { Copy(value) }; RecalculateBounds(); }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (value >= 1 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }

        public int[] GetTriangles(int submesh) { return Copy(m_SubMeshes[submesh]); }
        public void SetVertices(List<Vector3> inVertices) { m_Vertices = inVertices.ToArray(); }

        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout is ignored and every array is emptied either way, whereas Unity keeps
        /// the vertex attribute layout when it is true.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex gets the normalised sum of the normals of the triangles that use it.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            int[] tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                Vector3 fn = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]).normalized;
                n[a] += fn; n[b] += fn; n[c] += fn;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        // Tangents follow the direction of increasing u across each triangle; w gives the bitangent's side.
        public void RecalculateTangents()
        {
            int count = m_Vertices.Length;
            if (m_UV.Length != count || m_Normals.Length != count) { m_Tangents = new Vector4[count]; return; }
            Vector3[] tan = new Vector3[count], bit = new Vector3[count];
            int[] tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                Vector3 e1 = m_Vertices[b] - m_Vertices[a], e2 = m_Vertices[c] - m_Vertices[a];
                Vector2 d1 = m_UV[b] - m_UV[a], d2 = m_UV[c] - m_UV[a];
                float det = d1.x * d2.y - d2.x * d1.y;
                if (Mathf.Abs(det) < 1e-12f) continue;
                float r = 1f / det;
                Vector3 s = (e1 * d2.y - e2 * d1.y) * r, t = (e2 * d1.x - e1 * d2.x) * r;
                tan[a] += s; tan[b] += s; tan[c] += s;
                bit[a] += t; bit[b] += t; bit[c] += t;
            }
            m_Tangents = new Vector4[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 n = m_Normals[i];
                Vector3 t = (tan[i] - n * Vector3.Dot(n, tan[i])).normalized;
                float w = Vector3.Dot(Vector3.Cross(n, t), bit[i]) < 0f ? -1f : 1f;
                m_Tangents[i] = new Vector4(t.x, t.y, t.z, w);
            }
        }

        protected internal override Object CloneObject()
        {
            Mesh m = (Mesh)base.CloneObject();
            m.m_Vertices = Copy(m_Vertices); m.m_Normals = Copy(m_Normals); m.m_Tangents = Copy(m_Tangents);
            m.m_UV = Copy(m_UV); m.m_UV2 = Copy(m_UV2); m.m_Colors = Copy(m_Colors);
            m.m_SubMeshes = m_SubMeshes.ConvertAll(Copy);
            m.m_Owner = null;
            return m;
        }

        internal int[][] SubMeshes { get { return m_SubMeshes.ToArray(); } }
        internal Vector3[] RawVertices { get { return m_Vertices; } }
    }

    // Reading mesh gives this filter its own copy of a mesh it shares (as with a mesh of a copied object).
    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh { m_Owner = this };
                else if (m_Mesh.m_Owner != this)
                {
                    Mesh copy = (Mesh)m_Mesh.CloneObject();
                    copy.name = m_Mesh.name + " Instance";
                    copy.m_Owner = this;
                    m_Mesh = copy;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; if (value != null && value.m_Owner == null) value.m_Owner = this; }
        }
    }

    // Reading material or materials gives this renderer its own copies of the materials it shares.
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] a = m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone();
                a[0] = value;
                m_Materials = a;
            }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }

        private Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m == null || m.m_Owner == this) return m;
            Material copy = new Material(m) { name = m.name + " (Instance)", m_Owner = this };
            m_Materials = (Material[])m_Materials.Clone();
            m_Materials[i] = copy;
            return copy;
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null) sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                return Own(0);
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] r = new Material[m_Materials.Length];
                for (int i = 0; i < r.Length; i++) r[i] = Own(i);
                return r;
            }
            set { sharedMaterials = value; }
        }

        // The world-space box around the mesh of this object's MeshFilter.
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = gameObject.FindComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                return StandInPhysics.WorldBounds(transform, mesh.bounds);
            }
        }

    }

    public class MeshRenderer : Renderer { }
}
