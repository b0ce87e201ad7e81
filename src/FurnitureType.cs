/// <summary>
/// Values of FurnitureInfo3D.myType: a product, or a door, window or hole in a wall.
/// </summary>
public static class FurnitureType
{
    public const int Product = 0;
    public const int WallDoor = 1;
    public const int WallWindow = 2;
    public const int WallHole = 3;
}
