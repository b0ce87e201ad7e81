/// <summary>
/// Kinds of object a hint is shown for; dotType values match FurnitureInfo3D.myType.
/// </summary>
public class HintType
{
    public enum dotType
    {
        include_Prodect = 0,
        doorType = 1,
        windowType = 2,
        holeType = 3
    }
}
