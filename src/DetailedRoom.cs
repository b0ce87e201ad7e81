using System.Collections.Generic;

/// <summary>
/// One room of the DetailedList: its areas (m²), the material of its floor and ceiling, and its walls.
/// </summary>
public class DetailedRoom
{
    public DetailedRoom()
    {
    }

    public string RoomTypeCode { get; set; }
    public double WallArea { get; set; }
    public double FloorArea { get; set; }
    public double CeilArea { get; set; }
    public DetailedListWallData FloorData = new DetailedListWallData();
    public DetailedListWallData CeilData = new DetailedListWallData();
    public List<DetailedListWallData> WallDataList = new List<DetailedListWallData>();
}
