/// <summary>
/// A window, door or hole of a DetailedList wall: its product, size ("l_w_h") and its distances
/// to the wall's top, bottom, left and right.
/// </summary>
public class DetailedListDoorWinHole
{
    public DetailedListDoorWinHole()
    {
    }

    public string ProductID { get; set; }
    public string CategoryName { get; set; }
    public string Specification { get; set; }
    public int Count { get; set; }
    public double Up { get; set; }
    public double Down { get; set; }
    public double Left { get; set; }
    public double Right { get; set; }
}
