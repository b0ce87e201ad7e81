/// <summary>
/// 扫描户型（旧版）的点；deleteStatus 为 1 表示已合并删除
/// </summary>
public class ScanningPointDto
{
    public string gUID;
    public float x;
    public float y;
    public int deleteStatus;
}
