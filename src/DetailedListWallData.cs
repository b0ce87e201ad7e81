using System.Collections.Generic;

/// <summary>
/// One surface of the DetailedList: its material product and tile size ("w_h"), its net area (m²),
/// the number of tiles, and the windows, doors and holes in it.
/// </summary>
public class DetailedListWallData
{
    public DetailedListWallData()
    {
    }

    public int ProductID { get; set; }
    public string CategoryName { get; set; }
    public string Specification { get; set; }
    public double Area { get; set; }
    public int Count { get; set; }
    public List<DetailedListDoorWinHole> WindowsList = new List<DetailedListDoorWinHole>();
    public List<DetailedListDoorWinHole> DoorsList = new List<DetailedListDoorWinHole>();
    public List<DetailedListDoorWinHole> HolesList = new List<DetailedListDoorWinHole>();
}
