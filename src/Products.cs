using System.Collections.Generic;

/// <summary>
/// A catalogue product as the local database returns it (CDataBaseLocal.fnGetReleaseData), with
/// its models and their textures. proSort is looked up from its category. Sizes are in mm.
/// </summary>
public class Products
{
    public Products()
    {
    }

    public string ID { get; set; }
    public string Name { get; set; }
    public int CategoryID { get; set; }
    public string categoryName { get; set; }
    public ProduceSortList proSort { get; set; }
    public int ProductCompanyID { get; set; }
    public string SmallImageURL { get; set; }
    public string ButtonImageUrl { get; set; }
    public string Unit { get; set; }
    public bool CanSell { get; set; }
    public int CanUseIn3D { get; set; }
    public bool IsMaterial { get; set; }
    public bool isMiniVersion { get; set; }
    public bool RenderCanPassLight { get; set; }
    public int DefaultPriceID { get; set; }
    public double DefaultFinallyPrice { get; set; }
    public double DefaultCrossedPrice { get; set; }
    public double AreaSizeSquareMeters { get; set; }
    public int ModelLength { get; set; }
    public int ModelWidth { get; set; }
    public int ModelHeight { get; set; }
    public string FloorTexturedownloadURL { get; set; }
    public int FloorTextureResourceSize { get; set; }
    public string AroundCornerURL { get; set; }
    public int AroundCornerResourceSize { get; set; }
    public List<ProductModels> ModelList = new List<ProductModels>();
}
