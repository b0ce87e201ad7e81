using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 简单多边形：顶点环，LinkNeighbors 后每个顶点记录前后相邻顶点，供扫描线求交使用
/// </summary>
public class SimplePolygon
{
    public List<Vector2> points = new List<Vector2>();
    /// <summary>
    /// Empty until LinkNeighbors. Points added afterwards leave these arrays short, and
    /// SweepLineAlg then uses ring order.
    /// </summary>
    public int[] prev = new int[0];
    public int[] next = new int[0];

    public void AddPoint(Vector2 point)
    {
        points.Add(point);
    }

    //按逆时针顺序排列顶点
    public SimplePolygon MakeCounterClockwise()
    {
        // Only a negative signed area reverses the points. Returns this so calls can be chained.
        if (MathD.SignedArea(points) < 0)
        {
            points.Reverse();
        }
        return this;
    }

    public void LinkNeighbors()
    {
        int n = points.Count;
        prev = new int[n];
        next = new int[n];
        for (int i = 0; i < n; i++)
        {
            // Adding n keeps the index non-negative: i 0 with n 4 gives prev 3 and next 1.
            prev[i] = (i - 1 + n) % n;
            next[i] = (i + 1) % n;
        }
    }
}
