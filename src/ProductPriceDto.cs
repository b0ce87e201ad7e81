using System.Collections.Generic;

/// <summary>
/// A price (variant) of a product; detailsTitleStr is its details' titles joined with "_".
/// </summary>
public class ProductPriceDto
{
    public ProductPriceDto()
    {
    }

    public int ID { get; set; }
    public int productID { get; set; }
    public double FinallyPrice { get; set; }
    public string detailsTitleStr { get; set; }
    public List<ProductPriceDetailDto> details = new List<ProductPriceDetailDto>();
}
