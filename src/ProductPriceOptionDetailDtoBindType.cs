/// <summary>
/// What a price option detail is bound to (BindType: 0 nothing, 3 a size "l*w*h" in its Title).
/// </summary>
public enum ProductPriceOptionDetailDtoBindType
{
    ProductPriceOptionDetailDtoNone,
    ProductPriceOptionDetailDtoSpecification = 3
}
