/// <summary>
/// A line of the plan's product and material list (quotation): count pieces or area mm² at price.
/// isWucai 1 marks a material laid by area; wallpaintRGB the colour of a paint.
/// </summary>
public class ProductDtos
{
    public ProductDtos()
    {
    }

    public int productID { get; set; }
    public string productPriceID { get; set; }
    public string RoomGUID { get; set; }
    public string name { get; set; }
    public string imagepath { get; set; }
    public int isWucai { get; set; }
    public string wallpaintRGB { get; set; }
    public int count { get; set; }
    public double area { get; set; }
    public double AreaSizeSquareMeters { get; set; }
    public double price { get; set; }
    public double CrossedPrice { get; set; }
    public double amount { get; set; }
    public bool IfShowPrice { get; set; }
}
