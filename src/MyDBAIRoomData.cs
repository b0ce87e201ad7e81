/// <summary>
/// An AI room design as the local database keeps it: its style, room type, the comma list of its
/// product IDs, the URL of its design JSON and its images.
/// </summary>
public class MyDBAIRoomData
{
    public MyDBAIRoomData()
    {
    }

    public string GUID { get; set; }
    public int StyleID { get; set; }
    public int RoomType { get; set; }
    public string ProductIDs { get; set; }
    public string AIHouseJsonURL { get; set; }
    public string ImageFilePath { get; set; }
    public string SmallImageFilePath { get; set; }
}
