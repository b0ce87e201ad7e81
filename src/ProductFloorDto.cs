/// <summary>
/// The texture product laid on a product's own region (a floor area, a plaster line or a
/// partition), with its layout: "w_h" size, "x_y" offset and angle.
/// </summary>
public class ProductFloorDto
{
    public ProductFloorDto()
    {
    }

    public string ProductID { get; set; }
    public string ProductTexURL { get; set; }
    public string TexSize { get; set; }
    public string TexOffset { get; set; }
    public double TexAngle { get; set; }
}
