// Stand-in for Dest.Math's Polygon2: a closed 2D polygon of vertices, with edges built by UpdateEdges.
using UnityEngine;

namespace Dest.Math
{
    public enum Orientations
    {
        CW,
        CCW,
        None,
    }

    public class Polygon2
    {
        readonly Vector2[] vertices;
        readonly Vector2[] edges;

        /// <summary>
        /// A polygon of vertexCount vertices at the origin, to be set through the indexer.
        /// </summary>
        public Polygon2(int vertexCount)
        {
            vertices = new Vector2[vertexCount];
            edges = new Vector2[vertexCount];
        }

        public Polygon2(Vector2[] vertices)
        {
            this.vertices = (Vector2[])vertices.Clone();
            edges = new Vector2[vertices.Length];
            UpdateEdges();
        }

        public Vector2 this[int vertexIndex]
        {
            get { return vertices[vertexIndex]; }
            set { vertices[vertexIndex] = value; }
        }

        internal int VertexCount
        {
            get { return vertices.Length; }
        }

        /// <summary>
        /// Edge i runs from vertex i to vertex i+1 (the last one back to vertex 0).
        /// </summary>
        internal Vector2 Edge(int i)
        {
            return edges[i];
        }

        public void UpdateEdges()
        {
            int n = vertices.Length;
            for (int i = 0; i < n; i++) edges[i] = vertices[(i + 1) % n] - vertices[i];
        }

        /// <summary>
        /// Twice the signed area: positive when the vertices run counter-clockwise.
        /// </summary>
        internal float DoubleSignedArea()
        {
            float a = 0f;
            int n = vertices.Length;
            for (int i = 0; i < n; i++) a += Vec.Perp(vertices[i], vertices[(i + 1) % n]);
            return a;
        }

        /// <summary>
        /// Whether the point is inside the polygon (which must not cross itself), by counting the edges that a
        /// ray from the point crosses.
        /// </summary>
        public bool ContainsSimple(Vector2 point)
        {
            bool inside = false;
            int n = vertices.Length;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Vector2 a = vertices[i], b = vertices[j];
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Whether every corner turns the same way; turns smaller than threshold (collinear edges) are ignored.
        /// orientation tells the winding: CCW, CW, or None for fewer than three vertices or no area.
        /// </summary>
        public bool IsConvex(out Orientations orientation, float threshold = 1e-5f)
        {
            orientation = Orientations.None;
            int n = vertices.Length;
            if (n < 3) return false;
            float area = DoubleSignedArea();
            if (Mathf.Abs(area) <= threshold) return false;
            orientation = area > 0f ? Orientations.CCW : Orientations.CW;
            for (int i = 0; i < n; i++)
            {
                float turn = Vec.Perp(edges[(i + n - 1) % n], edges[i]);
                if (orientation == Orientations.CCW ? turn < -threshold : turn > threshold) return false;
            }
            return true;
        }
    }
}
