/// <summary>
/// A product of the room under a double click, with its catalogue data.
/// </summary>
public class DoubleClickRoomProData
{
    public DoubleClickRoomProData()
    {
    }

    public string RoomProGUID { get; set; }
    public Products proData { get; set; }
}
