/// <summary>
/// A user image laid on a wall face, floor, ceiling or section of the plan. BelongCategory names
/// the surface kind ("floor", "celling", "bodaxianfenqu", "yaoxianfenqu", …) and WallGUID the
/// surface; State 1 is deleted.
/// </summary>
public class HouseUsedCustomImage
{
    public HouseUsedCustomImage()
    {
    }

    public string id { get; set; }
    public string gUID { get; set; }
    public string HouseLayoutGUID { get; set; }
    public string ImageGUID { get; set; }
    public string WallGUID { get; set; }
    public string WallMeshName { get; set; }
    public string BelongCategory { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public double UVRotate { get; set; }
    public CustomImageType ShowType { get; set; }
    public int State { get; set; }
    public string coordinate { get; set; }
    public MyTextureDto MyTex { get; set; }

    /// <summary>
    /// A copy with its own MyTex.
    /// </summary>
    public HouseUsedCustomImage Clone()
    {
        HouseUsedCustomImage re = (HouseUsedCustomImage)this.MemberwiseClone();
        if (MyTex != null)
        {
            re.MyTex = MyTex.Clone();
        }
        return re;
    }
}
