/// <summary>
/// Request for one page of the account's own mini products.
/// </summary>
public class GetCustomerMiniProductsRequestData
{
    public GetCustomerMiniProductsRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
}
