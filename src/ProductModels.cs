using System.Collections.Generic;

/// <summary>
/// A model of a product: its asset bundle, its plan image and its sizes in mm. Length, Weight
/// (the width) and Height are the model's own size; ProductLength, ProductWeight and ProductHeight
/// the product's real size.
/// </summary>
public class ProductModels
{
    public ProductModels()
    {
    }

    public string ID { get; set; }
    public string U3DFileUrl { get; set; }
    public int U3DFileResourceSize { get; set; }
    public string PlanformUrl { get; set; }
    public float Length { get; set; }
    public float Weight { get; set; }
    public float Height { get; set; }
    public double ProductLength { get; set; }
    public double ProductWeight { get; set; }
    public double ProductHeight { get; set; }
    public List<ProductModelTextures> ModelMakeUPList = new List<ProductModelTextures>();
}
