using System.Collections.Generic;

/// <summary>
/// The recoloured textures of a solution, by room.
/// </summary>
public class ReturnTextureChangeColorsData
{
    public ReturnTextureChangeColorsData()
    {
    }

    public string solutionGUID { get; set; }
    public List<ReturnTextureChangeColorsRoomData> rooms = new List<ReturnTextureChangeColorsRoomData>();
}
