/*
 * Plain data holder; the outline list starts empty rather than null, and productGUID refers to the
 * product used.
 */
using System.Collections.Generic;

/// <summary>
/// 吊顶分区：轮廓点与所用商品
/// </summary>
public class CeilingPartitionDto
{
    public string GUID { get; set; }
    public string productGUID { get; set; }
    public List<CeilingPartitionPointDto> CeilingPartitionPointList = new List<CeilingPartitionPointDto>();
}
