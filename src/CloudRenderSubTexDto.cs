/// <summary>
/// Describes one sub-object's material for the render payload, collected in
/// CloudRenderResult.subTexDtos. It holds identifiers that link it to a room product, product,
/// model and makeup, along with original and real sizes stored as strings and texture tiling and
/// offset stored as doubles. Every member is an auto-property.
/// </summary>
public class CloudRenderSubTexDto
{
    public CloudRenderSubTexDto()
    {
    }

    public string gUID { get; set; }

    public string subName { get; set; }

    public string roomProductGUID { get; set; }

    public int myLayer { get; set; }

    public string productID { get; set; }

    public int categoryID { get; set; }

    public string originalSize { get; set; }

    public string realSize { get; set; }

    public string ModelID { get; set; }

    public string MakeupID { get; set; }

    public double TexTilingX { get; set; }

    public double TexTilingY { get; set; }

    public double TexOffsetX { get; set; }

    public double TexOffsetY { get; set; }

    public string ChangeColorGUID { get; set; }

    public bool isPuMan { set; get; }
    public int GuiZaoNiSuCaiType { set; get; }
}
