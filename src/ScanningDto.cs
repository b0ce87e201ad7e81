using System.Collections.Generic;

/// <summary>
/// 扫描户型（旧版）：点与墙
/// </summary>
public class ScanningDto
{
    /// <summary>
    /// Kept apart from ScanningDtoV2, which has its own point and wall types.
    /// </summary>
    public List<ScanningPointDto> PointList = new List<ScanningPointDto>();
    public List<ScanningWallDto> WallList = new List<ScanningWallDto>();
}
