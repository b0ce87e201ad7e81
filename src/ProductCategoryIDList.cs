/// <summary>
/// Product category IDs of the catalogue data that get their own 2D draw depth.
/// </summary>
public enum ProductCategoryIDList
{
    Category_BED = 1010,
    Category_DOOR = 7305,
    Category_WINDOW = 7325,
    Category_YINGSI = 3200,
    Category_KongTiao = 7390
}
