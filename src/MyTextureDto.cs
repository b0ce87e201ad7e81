/// <summary>
/// The texture laid on a wall face, floor, ceiling or moulding: the texture product, its URL and
/// its layout ("w_h" size, "x_y" offset, angle in degrees). TexColor holds a paint colour name.
/// </summary>
public class MyTextureDto
{
    public MyTextureDto()
    {
    }

    public string GUID { get; set; }
    public string ParentGUID { get; set; }
    public string ProductID { get; set; }
    public string ProductTexURL { get; set; }
    public string TexColor { get; set; }
    public string TexSize { get; set; }
    public string TexOffset { get; set; }
    public double TexAngle { get; set; }
    public string AroundCornerURL { get; set; }
    public int AroundCornerResourceSize { get; set; }

    public MyTextureDto Clone()
    {
        return (MyTextureDto)this.MemberwiseClone();
    }
}
