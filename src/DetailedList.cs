using System.Collections.Generic;

/// <summary>
/// The plan's bill of surfaces: per room its wall, floor and ceiling areas (m²) and materials,
/// with the totals and the plan's main image.
/// </summary>
public class DetailedList
{
    public DetailedList()
    {
    }

    public string MainImage { get; set; }
    public string MainImageName { get; set; }
    public double AllWallArea { get; set; }
    public double AllFloorArea { get; set; }
    public double AllCeilArea { get; set; }
    public List<DetailedRoom> Rooms = new List<DetailedRoom>();
}
