/// <summary>
/// 吊顶分区的轮廓点（平面坐标）
/// </summary>
public class CeilingPartitionPointDto
{
    public string GUID { get; set; }
    /// <summary>
    /// Plan coordinates stored as doubles.
    /// </summary>
    public double x { get; set; }
    public double y { get; set; }
}
