/// <summary>
/// 扫描户型的墙或门窗。门窗的 Type 为扫描标签（门、窗、飘窗、拐角飘窗）；
/// 飘窗的外凸点为 P3、P4，拐角飘窗经过 CornerPointGUID，外凸点为 P4、P5、P6
/// </summary>
public class ScanningWallDtoV2
{
    public string Type;
    public string BeginPointGUID;
    public string EndPointGUID;
    public string CornerPointGUID;
    public string P3;
    public string P4;
    public string P5;
    public string P6;
}
