using System.Collections.Generic;

/// <summary>
/// 草图引擎（中线画墙）的户型数据：点与墙。current 为正在编辑的户型，
/// AthenaPoint/AthenaWall 的按 GUID 查找、删除都在其中进行。
/// </summary>
public class AthenaHouseLayoutSolution
{
    public static AthenaHouseLayoutSolution current = new AthenaHouseLayoutSolution();

    public List<AthenaPoint> Points = new List<AthenaPoint>();
    public List<AthenaWall> Walls = new List<AthenaWall>();
}
