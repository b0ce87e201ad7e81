/// <summary>
/// What a price option detail is bound to.
/// </summary>
public enum ProductPriceOptionDetailDtoBindType
{
    ProductPriceOptionDetailDtoNone,
    ProductPriceOptionDetailDtoSpecification
}
