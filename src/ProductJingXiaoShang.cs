/// <summary>
/// A dealer's store that sells a product, listed with the products to buy.
/// </summary>
public class ProductJingXiaoShang
{
    public ProductJingXiaoShang()
    {
    }

    public int ProductID { get; set; }
    public string Name { get; set; }
    public string Address { get; set; }
    public string PhoneNumber { get; set; }
}
