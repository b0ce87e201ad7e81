/*
 * Builds a planar graph of points and undirected edges; embedding finds its closed faces and
 * groups them by connected component. embedding works on a copy of the adjacency lists. It peels
 * off dangling edges, sorts each vertex's neighbours by angle, labels components, and then walks
 * every directed half-edge once to trace faces. It keeps only the faces whose MathD.SignedArea is
 * above 1e-6.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 平面图：顶点与边（墙），embedding 求出每个连通分量中封闭的面（房间）
/// </summary>
public class PlannarGraph
{
    public List<SubPlannarGraph> subGraphSet = new List<SubPlannarGraph>();

    List<Vector2> vertexs = new List<Vector2>();
    List<List<int>> adjacency = new List<List<int>>();

    public int addVertex(float x, float y)
    {
        vertexs.Add(new Vector2(x, y));
        adjacency.Add(new List<int>());
        return vertexs.Count - 1;
    }

    public void addEdge(int start, int end)
    {
        // Self loops, unknown vertices and repeated edges add nothing to the faces.
        if (start == end || start < 0 || end < 0 || start >= vertexs.Count || end >= vertexs.Count || adjacency[start].Contains(end))
        {
            return;
        }
        // Both directions are stored, so checking only start's list also catches an edge that was
        // first added from end to start.
        adjacency[start].Add(end);
        adjacency[end].Add(start);
    }

    /// <summary>
    /// 按角度排序每个顶点的邻边，沿“左手边为面内”走遍所有半边得到面；去掉悬挂边，
    /// 每个分量只保留面积为正（逆时针）的有界面，外轮廓（顺时针）舍去
    /// </summary>
    public void embedding()
    {
        subGraphSet = new List<SubPlannarGraph>();
        int n = vertexs.Count;
        List<List<int>> adj = new List<List<int>>();
        for (int i = 0; i < n; i++)
        {
            // Working on a copy keeps the stored graph whole, so embedding can run again after
            // more edges are added.
            adj.Add(new List<int>(adjacency[i]));
        }
        //去掉悬挂边（度为 1 的顶点逐层剥离）
        Queue<int> leaves = new Queue<int>();
        for (int i = 0; i < n; i++)
        {
            if (adj[i].Count == 1)
            {
                leaves.Enqueue(i);
            }
        }
        while (leaves.Count > 0)
        {
            int v = leaves.Dequeue();
            // A queued vertex may have dropped to degree 0 in the meantime: both ends of a lone
            // segment are queued, and removing the first one empties the second.
            if (adj[v].Count != 1)
            {
                continue;
            }
            int w = adj[v][0];
            adj[v].Clear();
            adj[w].Remove(v);
            if (adj[w].Count == 1)
            {
                leaves.Enqueue(w);
            }
        }
        for (int i = 0; i < n; i++)
        {
            Vector2 c = vertexs[i];
            adj[i].Sort((a, b) => Math.Atan2((double)vertexs[a].y - c.y, (double)vertexs[a].x - c.x)
                .CompareTo(Math.Atan2((double)vertexs[b].y - c.y, (double)vertexs[b].x - c.x)));
        }
        //连通分量
        int[] comp = new int[n];
        for (int i = 0; i < n; i++)
        {
            comp[i] = -1;
        }
        for (int i = 0; i < n; i++)
        {
            if (comp[i] >= 0 || adj[i].Count == 0)
            {
                continue;
            }
            SubPlannarGraph sub = new SubPlannarGraph();
            Stack<int> stack = new Stack<int>();
            stack.Push(i);
            // The component index is the position the new SubPlannarGraph will take in
            // subGraphSet, which the face loop uses to file each face.
            comp[i] = subGraphSet.Count;
            while (stack.Count > 0)
            {
                int v = stack.Pop();
                foreach (int w in adj[v])
                {
                    if (comp[w] < 0)
                    {
                        comp[w] = subGraphSet.Count;
                        stack.Push(w);
                    }
                }
            }
            subGraphSet.Add(sub);
        }
        //遍历半边求面
        HashSet<long> used = new HashSet<long>();
        for (int u = 0; u < n; u++)
        {
            foreach (int v0 in adj[u])
            {
                // The half-edge from a to b is keyed as a*n+b in a long, which is unique because b
                // < n.
                if (used.Contains((long)u * n + v0))
                {
                    continue;
                }
                List<int> face = new List<int>();
                int a = u, b = v0;
                while (!used.Contains((long)a * n + b))
                {
                    used.Add((long)a * n + b);
                    face.Add(a);
                    List<int> around = adj[b];
                    int idx = around.IndexOf(a);
                    // The next edge leaves b toward the neighbour just before a in angle order.
                    // For the square 0(0,0),1(1,0),2(1,1),3(0,1), starting from 0 to 1 gives 1 to
                    // 2, 2 to 3 and 3 to 0, a counterclockwise walk, while starting from 0 to 3
                    // walks the outer side clockwise.
                    int next = around[(idx - 1 + around.Count) % around.Count];
                    a = b;
                    b = next;
                }
                List<Vector2> poly = new List<Vector2>();
                foreach (int f in face)
                {
                    poly.Add(vertexs[f]);
                }
                // Walks with fewer than 3 vertices or with area at or below 1e-6 are dropped,
                // which removes the square's clockwise outer walk.
                if (face.Count >= 3 && MathD.SignedArea(poly) > 1e-6)
                {
                    subGraphSet[comp[u]].faces.Add(face);
                }
            }
        }
    }
}
