/// <summary>
/// The product the user double-clicked, handed to the product panels as JSON. Type: 0 a plain
/// product, 1 along a wall, 2 a chair around a table (AroundRadian its angle). isGroup 1 when it
/// belongs to a group (FlipStatus is then the group's); isFavoriteGroup "1" for a saved group.
/// </summary>
public class DoubleClickProduct
{
    public DoubleClickProduct()
    {
    }

    public string HouseLayoutSolutionGuid { get; set; }
    public RoomProductDto RoomProduct { get; set; }
    public int Type { get; set; }
    public double AroundRadian { get; set; }
    public int isGroup { get; set; }
    public string FlipStatus { get; set; }
    public string isFavoriteGroup { get; set; }
    public string FavoriteGroupGUID { get; set; }
    public int canDelete { get; set; }
}
