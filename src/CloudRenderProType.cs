/// <summary>
/// Kind of product sent to the cloud render: furniture, a beam or a column.
/// </summary>
public enum CloudRenderProType
{
    Furniture,
    Liang,
    ZhuZi
}
