/// <summary>
/// FurnitureInfo3D.myType of the wall openings (0 is a product).
/// </summary>
public enum RoomDotDtoTypeScript
{
    Door = 1,
    Window = 2,
    FlueHole = 3
}
