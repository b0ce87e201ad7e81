/// <summary>
/// How a price option detail is shown.
/// </summary>
public enum ProductPriceOptionDetailDtoDisplayType
{
    ProductPriceOptionDisplayTypeText
}
