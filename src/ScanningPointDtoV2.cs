/// <summary>
/// 扫描户型的点（像素坐标，读入后换算为户型坐标）
/// </summary>
public class ScanningPointDtoV2
{
    public string gUID;
    public double x;
    public double y;
}
