using System.Collections.Generic;

/// <summary>
/// 平面图的一个连通分量；faces 为其有界面（房间），每个面是逆时针的顶点序号环
/// </summary>
public class SubPlannarGraph
{
    public List<List<int>> faces = new List<List<int>>();
}
