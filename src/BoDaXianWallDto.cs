/// <summary>
/// 波打线的一段：两端为 BoDaXianPointDto 的 GUID，ParentGUID 为所属波打线
/// </summary>
public class BoDaXianWallDto
{
    public string GUID { get; set; }
    public string ParentGUID { get; set; }
    public string BeginPointGUID { get; set; }
    public string EndPointGUID { get; set; }
    public int DeleteStatus { get; set; }
}
