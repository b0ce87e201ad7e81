/// <summary>
/// 扫描户型（旧版）的墙：两端点 GUID
/// </summary>
public class ScanningWallDto
{
    public string BeginPointGUID;
    public string EndPointGUID;
}
