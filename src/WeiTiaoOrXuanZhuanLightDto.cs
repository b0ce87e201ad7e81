/// <summary>
/// A nudge (type 1) or rotation (type 2) of a light by num along the axis zhouXiang ("x", "y" or
/// "z"); action is "add" or "sub".
/// </summary>
public class WeiTiaoOrXuanZhuanLightDto
{
    public WeiTiaoOrXuanZhuanLightDto()
    {
    }

    public string GUID { get; set; }
    public int type { get; set; }
    public string action { get; set; }
    public string zhouXiang { get; set; }
    public int num { get; set; }

    public WeiTiaoOrXuanZhuanLightDto Clone()
    {
        return (WeiTiaoOrXuanZhuanLightDto)this.MemberwiseClone();
    }
}
