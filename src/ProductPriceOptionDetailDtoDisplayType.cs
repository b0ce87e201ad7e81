/// <summary>
/// Values of a price option detail's DisplayType: 1 shows the detail as text.
/// </summary>
public static class ProductPriceOptionDetailDtoDisplayType
{
    public const int ProductPriceOptionDisplayTypeText = 1;
}
