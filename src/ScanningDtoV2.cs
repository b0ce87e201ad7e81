using System.Collections.Generic;

/// <summary>
/// 扫描户型：点、墙、门窗（飘窗、拐角飘窗带出的墙与点），rulerperPixel 为每像素的长度
/// </summary>
public class ScanningDtoV2
{
    public List<ScanningPointDtoV2> PointList = new List<ScanningPointDtoV2>();
    public List<ScanningWallDtoV2> WallList = new List<ScanningWallDtoV2>();
    public List<ScanningWallDtoV2> DoorWindowList = new List<ScanningWallDtoV2>();
    /// <summary>
    /// A pixel length times this gives a real length; it stays 0 until set.
    /// </summary>
    public float rulerperPixel;
}
