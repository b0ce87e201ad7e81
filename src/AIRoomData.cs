/*
 * Plain data holders for AI room results: AIRoomData holds AIRoomS entries, each with product
 * strings, images and room attributes.
 */
using System.Collections.Generic;

public class AIRoomData
{
    /// <summary>
    /// Starts as an empty list, not null.
    /// </summary>
    public List<AIRoomS> AIRoomS = new List<AIRoomS>();
}

public class AIRoomImage
{
    public string downLoadUrl { get; set; }
    public string SmallImageUrl { get; set; }
    public string isMainPhoto { get; set; }
}
public class AIRoomS
{
    public List<string> Products = new List<string>();

    public List<AIRoomImage> Images = new List<AIRoomImage>();

    public string ProRelationJson { get; set; }
    public int StyleID { get; set; }
    public string RoomType { get; set; }
    public string GUID { get; set; }
}
