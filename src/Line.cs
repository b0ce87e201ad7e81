/// <summary>
/// 平面图的一条边：两端点在顶点表中的序号
/// </summary>
public class Line
{
    public int startindex;
    public int endindex;
}
