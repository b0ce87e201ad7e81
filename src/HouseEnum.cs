/// <summary>
/// Values of FurnitureInfo3D.myType used when products are created.
/// </summary>
public static class HouseEnum
{
    public const int EnumTypeProduceFurniture = FurnitureType.Product;
}
