/// <summary>
/// Reply that carries only the success flag and the error text.
/// </summary>
public class ProductModelQCTestSuccessResponseData : defaultData
{
    public ProductModelQCTestSuccessResponseData()
    {
    }
}
