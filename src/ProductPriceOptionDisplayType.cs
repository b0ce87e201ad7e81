/// <summary>
/// How a price option is shown.
/// </summary>
public enum ProductPriceOptionDisplayType
{
    ProductPriceOptionDisplayTypeText
}
