/// <summary>
/// 2D draw depth (UIWidget.depth) of products by category.
/// </summary>
public enum ProductDepthList
{
    ProductDepth_3D = 11,
    YingSiDepth_3D = 12,
    KongTiaoDepth = 13,
    WindowDepth = 14,
    DoorDepth = 15
}
