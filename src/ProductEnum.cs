/// <summary>
/// Door and window category IDs of the catalogue data.
/// </summary>
public enum ProductEnum
{
    SkylightWindow = 6020,
    HandleInDoor = 7305,
    DoubleDoor = 7310,
    FloorWindow = 7320,
    Window = 7325,
    PiaoChuang = 7342
}
