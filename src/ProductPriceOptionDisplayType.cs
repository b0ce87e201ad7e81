/// <summary>
/// Values of a price option's DisplayType: 1 shows the option as text.
/// </summary>
public static class ProductPriceOptionDisplayType
{
    public const int ProductPriceOptionDisplayTypeText = 1;
}
