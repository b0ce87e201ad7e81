/*
 * Decides whether two simple polygons overlap in their interiors. CrossWith gathers both outlines'
 * edges sorted by left x and sweeps through them, keeping the earlier edges whose x range still
 * reaches the current one. It reports true on any proper crossing between edges of different
 * polygons. With no crossing, one polygon may still lie inside the other, so HasPointInside tests
 * samples of each polygon against the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 扫描线判断两个简单多边形是否重叠（内部相交）；只共边或共点不算重叠
/// </summary>
public class SweepLineAlg
{
    class Edge
    {
        public Vector2 a, b;
        public int owner;
        public double minX, maxX;
    }

    public bool CrossWith(SimplePolygon first, SimplePolygon second)
    {
        // Fewer than three vertices enclose no area, so there is nothing to overlap.
        if (first == null || second == null || first.points.Count < 3 || second.points.Count < 3)
        {
            return false;
        }
        List<Edge> edges = new List<Edge>();
        AddEdges(first, 0, edges);
        AddEdges(second, 1, edges);
        edges.Sort((x, y) => x.minX.CompareTo(y.minX));
        //按 x 扫描，只与仍在扫描线范围内的另一多边形的边求交
        List<Edge> active = new List<Edge>();
        foreach (Edge e in edges)
        {
            // Because edges are sorted by minX, an edge ending before the current one starts can
            // overlap no later edge; the 1e-9 slack keeps edges that touch exactly.
            active.RemoveAll(o => o.maxX < e.minX - 1e-9);
            foreach (Edge o in active)
            {
                if (o.owner != e.owner && ProperCross(o.a, o.b, e.a, e.b))
                {
                    return true;
                }
            }
            active.Add(e);
        }
        //无交叉时：一方的顶点、边中点或内点落在另一方内部即为重叠
        return HasPointInside(first, second) || HasPointInside(second, first);
    }

    void AddEdges(SimplePolygon polygon, int owner, List<Edge> edges)
    {
        int n = polygon.points.Count;
        for (int i = 0; i < n; i++)
        {
            // Uses next when LinkNeighbors matches the current point count, and index wrap
            // otherwise; both give the same successor.
            int j = polygon.next.Length == n ? polygon.next[i] : (i + 1) % n;
            Edge e = new Edge { a = polygon.points[i], b = polygon.points[j], owner = owner };
            e.minX = Math.Min(e.a.x, e.b.x);
            e.maxX = Math.Max(e.a.x, e.b.x);
            edges.Add(e);
        }
    }

    bool HasPointInside(SimplePolygon from, SimplePolygon into)
    {
        // The samples are the vertices, the edge midpoints and the triangle centroids, read from
        // TriangulatePolygon's result as index triples.
        List<Vector2> samples = new List<Vector2>(from.points);
        int n = from.points.Count;
        for (int i = 0; i < n; i++)
        {
            samples.Add((from.points[i] + from.points[(i + 1) % n]) / 2f);
        }
        Vector2[] arr = from.points.ToArray();
        int[] tris = new MathD().TriangulatePolygon(arr);
        for (int i = 0; i + 2 < tris.Length; i += 3)
        {
            samples.Add((arr[tris[i]] + arr[tris[i + 1]] + arr[tris[i + 2]]) / 3f);
        }
        foreach (Vector2 p in samples)
        {
            if (MathD.PointInPolygon(into.points, p, false))
            {
                return true;
            }
        }
        return false;
    }

    static bool ProperCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        double d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
        const double eps = 1e-6;
        // Each segment's end points must lie strictly on opposite sides of the other segment,
        // beyond eps. For example, (0,0)-(2,2) against (0,2)-(2,0) gives -4 and 4 both ways, which
        // is true, while touching or collinear segments give false.
        return ((d1 > eps && d2 < -eps) || (d1 < -eps && d2 > eps)) && ((d3 > eps && d4 < -eps) || (d3 < -eps && d4 > eps));
    }

    static double Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return ((double)a.x - o.x) * ((double)b.y - o.y) - ((double)a.y - o.y) * ((double)b.x - o.x);
    }
}
